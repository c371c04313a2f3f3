/*
 * Base for the system-info parts: LoadInfo gathers data into fields, BuildStringInfo appends lines
 * to a shared StringBuilder, and StringInfo wraps that for a single part.
 */
namespace DictationApp.SystemInformation
{
	using log4net;
	using System.Text;
	using System.CodeDom.Compiler;
	using System.Management;

	abstract internal class ComponentInformation
	{
		protected ILog logger = LogManager.GetLogger(typeof(ComponentInformation));
		abstract internal void LoadInfo();

		abstract internal void BuildStringInfo(StringBuilder sb);

		internal string StringInfo()
		{
			var sb = new StringBuilder("");
			BuildStringInfo(sb);
			return sb.ToString();
		}
	}
}
