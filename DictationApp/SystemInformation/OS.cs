/*
 * Reads the OS caption from WMI Win32_OperatingSystem and adds the bitness. It falls back to
 * Environment.OSVersion when the query throws, returns no rows or gives a null caption. It also
 * records the installed UI culture for the report.
 */
namespace DictationApp.SystemInformation
{
	using log4net;
	using System.Text;
	using System.CodeDom.Compiler;
	using System.Linq;
	using System.Management;
	using System.Globalization;

	internal class OSInformation : ComponentInformation
	{
		private string Version { get; set; }
		private CultureInfo Culture { get; set; }

		internal override void LoadInfo()
		{
			using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem"))
			using (var objects = searcher.Get())
			try
			{
				var info =
					from ManagementObject mo in objects
					select mo.GetPropertyValue("Caption");
				var os = info.FirstOrDefault();
				Version = os != null ? os.ToString() : System.Environment.OSVersion.VersionString;
			}
			catch (System.Exception)
			{
				Version = System.Environment.OSVersion.VersionString;
			}
			// Bitness is appended on every path, so the result is, for example, the caption
			// followed by " 64 bit".
			Version += System.Environment.Is64BitOperatingSystem ? " 64 bit" : " 32 bit";
			Culture = CultureInfo.InstalledUICulture;
		}
		internal override void BuildStringInfo(StringBuilder sb)
		{
			sb.AppendLine("Операционная система: " + Version);
			sb.AppendLine("Локализация: " + Culture);
		}
	}
}
