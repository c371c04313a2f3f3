/*
 * Reports total physical memory from the Visual Basic ComputerInfo class in gigabytes to one
 * decimal, so 8589934592 bytes prints as 8.0.
 */
namespace DictationApp.SystemInformation
{
	using log4net;
	using System.Text;
	using System.CodeDom.Compiler;
	using Microsoft.VisualBasic.Devices;

	internal class RamInformation : ComponentInformation
	{
		private ulong Size { get; set; }
		internal override void LoadInfo()
		{
			var ram = new ComputerInfo();
			Size = ram.TotalPhysicalMemory;
		}

		internal override void BuildStringInfo(StringBuilder sb)
		{
			sb.AppendLine("Оперативная память: " + (1.0 * Size / 1024 / 1024 / 1024).ToString("F1") + " Гб");
		}
	}
}
