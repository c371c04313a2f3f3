using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Xml.Linq;
using RALMEFEN.Utils;

namespace ProductInstallator.Helpers
{
    public static class StringHelper
    {
        /// <summary>"1.2.3.4" → "1.2.3"</summary>
        public static string TrimRevision(string version)
        {
            Version parsed;
            return Version.TryParse(version, out parsed) && parsed.Revision >= 0 ? parsed.ToString(3) : version;
        }
    }

    /// <summary>
    /// Пакеты комплекта из BootstrapperApplicationData.xml, который Burn кладёт рядом с приложением установки.
    /// </summary>
    public sealed class BadReader
    {
        private static BadReader instance;

        public sealed class BadItem
        {
            public string DisplayName;
            public long InstalledSize;
            public long PackageSize;
        }

        public static BadReader Instance
        {
            get { return instance ?? (instance = new BadReader()); }
        }

        public Dictionary<string, BadItem> BadItems { get; private set; }

        private BadReader()
        {
            string file = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "BootstrapperApplicationData.xml");
            XNamespace ns = "http://schemas.microsoft.com/wix/2010/BootstrapperApplicationData";
            BadItems = XDocument.Load(file).Root.Elements(ns + "WixPackageProperties").ToDictionary(
                e => (string)e.Attribute("Package"),
                e => new BadItem
                {
                    DisplayName = (string)e.Attribute("DisplayName") ?? (string)e.Attribute("Package"),
                    InstalledSize = (long?)e.Attribute("InstalledSize") ?? 0,
                    PackageSize = (long?)e.Attribute("PackageSize") ?? 0
                });
        }
    }

    public static class FileDialogManager
    {
        /// <summary>Показывает лицензию (RTF рядом с приложением установки) в окне WndLicense; false, если не удалось.</summary>
        public static bool OpenRtfFile(string path)
        {
            try
            {
                new Wnds.WndLicense(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), path)).ShowDialog();
                return true;
            }
            catch (Exception e)
            {
                Log.Instance.Exception(e).Error("Cannot open {0}", path);
                return false;
            }
        }

        public static string GetFolderName(string selectedPath)
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = selectedPath })
            {
                return dialog.ShowDialog() == DialogResult.OK ? dialog.SelectedPath : string.Empty;
            }
        }

        /// <summary>Папка, доступная по сети: путь \\компьютер\...</summary>
        public static string GetSharedFolderPath(string selectedPath)
        {
            string folder = GetFolderName(selectedPath);
            return folder.StartsWith(@"\\") || folder == string.Empty ? folder : @"\\" + Environment.MachineName + @"\" + folder.Replace(":", "$");
        }

        public static string GetNetworkSharedFolderPath(string selectedPath)
        {
            return GetSharedFolderPath(selectedPath);
        }
    }

    public static class CommandExecute
    {
        /// <summary>Запускает программу; с wait ждёт её и возвращает её вывод.</summary>
        public static string RunCommand(string exe, string args, bool wait)
        {
            var info = new ProcessStartInfo(exe, args) { UseShellExecute = false, CreateNoWindow = true, RedirectStandardOutput = wait };
            using (Process process = Process.Start(info))
            {
                if (!wait)
                {
                    return string.Empty;
                }
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Log.Instance.Debug("RunCommand {0} {1}: {2}", exe, args, process.ExitCode);
                return output;
            }
        }

        /// <summary>Ставит исправления: *.exe из папки Patches рядом с приложением установки, по порядку имён.</summary>
        public static void RunPatches()
        {
            string folder = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Patches");
            if (!Directory.Exists(folder))
            {
                return;
            }
            foreach (string patch in Directory.GetFiles(folder, "*.exe").OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
            {
                RunCommand(patch, "/quiet", true);
            }
        }
    }

    public static class ServiceHelper
    {
        public static void Stop(string serviceName)
        {
            try
            {
                using (var service = new ServiceController(serviceName))
                {
                    if (service.Status != ServiceControllerStatus.Stopped)
                    {
                        service.Stop();
                        service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
                    }
                }
            }
            catch (Exception e)
            {
                Log.Instance.Exception(e).Warning("Cannot stop {0}", serviceName);
            }
        }
    }

    public static class CreateUserAdmin
    {
        /// <summary>Пароль sa годится, если локальный SQL Server принимает его.</summary>
        public static bool ValidateMsSQLPasswordSA(string password)
        {
            try
            {
                using (var connection = new SqlConnection(new SqlConnectionStringBuilder { DataSource = ".", UserID = "sa", Password = password, ConnectTimeout = 10 }.ConnectionString))
                {
                    connection.Open();
                    return true;
                }
            }
            catch (Exception e)
            {
                Log.Instance.Exception(e).Debug("SA login failed");
                return false;
            }
        }
    }

    public static class RebootMachine
    {
        public static void Restart()
        {
            Process.Start(new ProcessStartInfo("shutdown.exe", "/r /t 0") { UseShellExecute = false, CreateNoWindow = true });
        }
    }
}
