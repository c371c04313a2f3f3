namespace DictationUtils
{
	using System;
	using System.Collections.Generic;
	using System.Reflection;
    using log4net;
	using Microsoft.VisualBasic.Devices;
	using VocoProjectResources;


    /// <summary>
    /// Данные о пользователе и о ПК 
    /// </summary>
    public sealed class AppUserData
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(AppUserData));

        private static readonly string DEFAULT_TEXT = "not defined";

        /// <summary> Для синглтона </summary>
        public static readonly AppUserData instance = new AppUserData();

        /// <summary> Для синглтона </summary>
        private AppUserData()
        {
            try
            {
                this.AppVersion = Assembly.GetAssembly(typeof(AppUserData)).GetName().Version;
            }
            catch (Exception ex)
            {
                this.AppVersion = new Version("0.0.0.0");
                logger.Error("AppUserData init", ex);
            }

            this.License = DEFAULT_TEXT;
            this.UserId = DEFAULT_TEXT;
            this.UserEmail = DEFAULT_TEXT;
            this.UserName = DEFAULT_TEXT;
            this.ActivationKey = DEFAULT_TEXT;

            this.OSFullName = DEFAULT_TEXT;
            this.TotalPhysicalMemory = 1;
            this.AvailablePhysicalMemory = 1;

            this.InputDevices = new List<string>();
            this.SelectedDevice = DEFAULT_TEXT;
        }

        /// <summary>
        /// AppVersion
        /// </summary>
        public Version AppVersion { get; private set; }

        /// <summary> Для собранной у пользователя статистики </summary>
        public string UserId { get; set; }

        /// <summary>
        /// E-Mail указанный в ЛК
        /// </summary>
        public string UserEmail { get; set; }

        /// <summary>
        /// Имя указанный в ЛК
        /// </summary>
        public string UserName { get; set; }

        /// <summary> Системное имя пользователя ОС </summary>
        public string OsUserName { get; set; }

        /// <summary> Системное имя ПК </summary>
        public string OsMachineName { get; set; }

        /// <summary>
        /// Ключ активации полученный с сервера ASR, для регистрации на FS сервере.
        /// </summary>
        public string ActivationKey { get; set; }

        /// <summary>
        /// Информация о лицензии
        /// </summary>
        public string License { get; set; }

        /// <summary>
        /// Название ОС
        /// </summary>
        public string OSFullName { get; set; }

        /// <summary>
        /// Полный объем физической памяти( в байтах).
        /// </summary>
        public ulong TotalPhysicalMemory { get; set; }

        /// <summary>
        /// Объем свободной физической памяти( в байтах).
        /// </summary>
        public ulong AvailablePhysicalMemory { get; set; }

        /// <summary>
        /// Полный объем виртуальной памяти( в байтах).
        /// </summary>
        public ulong TotalVirtualMemory { get; set; }

        /// <summary>
        /// Объем свободной виртуальной памяти( в байтах).
        /// </summary>
        public ulong AvailableVirtualMemory { get; set; }

        /// <summary>
        /// Список устройств
        /// </summary>
        public List<string> InputDevices { get; set; }

        /// <summary>
        /// Выбранное устройство отображаемое в стате
        /// </summary>
        public string SelectedDevice { get; set; }

        public static void ReadLogVersionAndHardwareInfo()
        {
            try
            {
                Assembly a = Assembly.GetExecutingAssembly();
                instance.AppVersion = a.GetName().Version;
            }
            catch (Exception ex)
            {
                instance.AppVersion = new Version("0.0.0.0");
                logger.Error("AppUserData init", ex);
            }

            try
            {
                ComputerInfo ci = new ComputerInfo();
                instance.TotalPhysicalMemory = ci.TotalPhysicalMemory;
                instance.AvailablePhysicalMemory = ci.AvailablePhysicalMemory;
                instance.TotalVirtualMemory = ci.TotalVirtualMemory;
                instance.AvailableVirtualMemory = ci.AvailableVirtualMemory;
                instance.OSFullName = ci.OSFullName;
            }
            catch (Exception ex)
            {
                logger.Error("ComputerInfo init", ex);
            }

            try
            {
                instance.OsMachineName = Environment.MachineName;
                instance.OsUserName = Environment.UserName;
            }
            catch (Exception)
            {
                instance.OsMachineName = string.Empty;
                instance.OsUserName = string.Empty;
            }

            logger.InfoFormat(
                "Application started on '{0} ({1}) {2}' process '{3}'.\n'{4}' version {5} appId='{6}' .Net {7}",
                Environment.OSVersion.VersionString,
                instance.OSFullName,
                Environment.Is64BitOperatingSystem ? "x64" : "x32",
                Environment.Is64BitProcess ? "x64" : "x32",
                ResourcesForVersions.Title,
                instance.AppVersion,
                instance.UserId,
                Environment.Version);
            logger.InfoFormat("CPU count {0}. RAM {1}/{2}", Environment.ProcessorCount, instance.TotalPhysicalMemory,
                instance.AvailablePhysicalMemory);
            logger.DebugFormat("User '{0}\\{1}'", instance.OsMachineName, instance.OsUserName);
        }
    }
}
