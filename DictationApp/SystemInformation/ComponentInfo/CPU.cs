/*
 * Collects each processor's model name through the WMI Win32_Processor class and writes them as an
 * indented list under a heading. A failed query is logged as a warning and leaves the previous
 * list, which is empty on first load.
 */
namespace DictationApp.SystemInformation.ComponentInfo
{
	using log4net;
	using System.Text;
	using System.CodeDom.Compiler;
	using System.Linq;
	using System.Management;
	using System.Collections.Generic;

	internal class CPUUnitInformation
	{
		internal string ModelName { get; set; }
	}

	internal class CPUInformation : ComponentInformation
	{
		List<CPUUnitInformation> Units = new List<CPUUnitInformation>();

		internal override void LoadInfo()
		{

			try
			{
				Units = (from ManagementObject mo in new ManagementClass("Win32_Processor").GetInstances()
						 select new CPUUnitInformation
						 {
							 // A null Name value throws here inside ToList, and the catch turns
							 // that into a warning.
							 ModelName = mo.Properties["Name"].Value.ToString(),
						 }).ToList();
			}
			catch (System.Exception exc)
			{
				logger.Warn("Can't access cpu info", exc);
			}
		}

		internal override void BuildStringInfo(StringBuilder sb)
		{
			sb.AppendLine("Процессоры:");
			foreach (var unit in Units)
			{
				sb.AppendLine("\t" + unit.ModelName);
			}
		}
	}
}
