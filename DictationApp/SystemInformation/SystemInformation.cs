/*
 * Builds a plain-text system summary from four parts in fixed order: OS, CPU, drives, RAM. The
 * constructor loads each part at once, logging and skipping any whose LoadInfo throws. GetInfo
 * concatenates their lines, so a failed part still prints its heading with whatever it held.
 */
namespace DictationApp.SystemInformation
{
	using System.Collections.Generic;
	using log4net;
	using DictationApp.SystemInformation.ComponentInfo;
	using System.Text;

	public class SystemInformation
	{
		internal List<ComponentInformation> ComponentInfos { get; set; }

		private ILog _logger = LogManager.GetLogger(typeof(SystemInformation));
		public SystemInformation()
		{
			ComponentInfos = new List<ComponentInformation>
			{
				new OSInformation(),
				new CPUInformation(),
				new HDDInformation(),
				new RamInformation(),
			};
			LoadInfo();
		}

		internal void LoadInfo()
		{
			foreach (var info in ComponentInfos)
			{
				try
				{
					info.LoadInfo();
				}
				catch (System.Exception exc)
				{
					_logger.Warn("can't get info " + info.GetType(), exc);
				}
			}
		}

		public string GetInfo()
		{
			var sb = new StringBuilder("");
			foreach (var info in ComponentInfos)
			{
				info.BuildStringInfo(sb);
			}
			return sb.ToString();
		}
	}
}
