/*
 * Lists every ready drive from DriveInfo.GetDrives with the free space available to the current
 * user, printed in gigabytes to one decimal. Drives that are not ready, such as empty optical
 * drives, are left out.
 */
namespace DictationApp.SystemInformation.ComponentInfo
{
	using log4net;
	using System.Text;
	using System.CodeDom.Compiler;
	using System.Linq;
	using System.IO;
	using System.Collections.Generic;

	internal class HDDUnitInformation
	{
		internal string Name { get; set; }
		internal long FreeSpace { get; set; }
	}

	internal class HDDInformation : ComponentInformation
	{
		List<HDDUnitInformation> Units = new List<HDDUnitInformation>();
		internal override void LoadInfo()
		{
			Units = (from DriveInfo di in DriveInfo.GetDrives()
					 where di.IsReady
					 select new HDDUnitInformation
					 {
						 Name = di.Name,
						 FreeSpace = di.AvailableFreeSpace,
					 }).ToList();
		}

		internal override void BuildStringInfo(StringBuilder sb)
		{
			sb.AppendLine("Жесткие диски:");
			foreach (var unit in Units)
			{
				// Bytes are divided by 1024 three times, so 53687091200 bytes prints as 50.0 with
				// the current culture's decimal separator.
				sb.AppendLine("\t" + unit.Name + " " + (1.0 * unit.FreeSpace / 1024 / 1024 / 1024).ToString("F1") + " Гб");
			}
		}
	}
}
