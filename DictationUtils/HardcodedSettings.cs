/*
 * A singleton that returns fixed application settings. The base folder is built once, in the
 * private constructor, from the user's LocalApplicationData folder. Folder and cache paths are
 * then joined onto it with backslashes each time they are read. Every other property returns a
 * constant: feature flags, service endpoints, size limits, a port range and empty input and output
 * file names. So nothing here changes at runtime except through the public static
 * APP_USER_MODEL_ID field.
 */
using System.IO;

namespace DictationUtils
{
    public sealed class HardcodedSettings
    {
        /// <summary>
        /// Computed once in the constructor; the path getters below build on it.
        /// </summary>
        private readonly string baseAppFolder;

        public string InstallerLogFolder
        {
            get;
            private set;
        }

        // Singleton 
        private static readonly HardcodedSettings instance = new HardcodedSettings();

        public static HardcodedSettings Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Provides hardcoded application settings.
        /// </summary>
        private HardcodedSettings()
        {
			// Joined with a backslash rather than Path.Combine, so the layout assumes Windows path
			// separators.
			baseAppFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\Sample Vendor\DictationApp";
            InstallerLogFolder = Path.GetTempPath();
        }

		public bool IsTestingMode { get { return false; } }

        /// <summary>Базовый каталог с настройками приложения.</summary>
		public string BaseAppFolder { get { return this.baseAppFolder; } }

        /// <summary>Переопределение стандартных тем\слов пользователем.</summary>
		public string UserThemesFolder { get { return this.BaseAppFolder + @"\CustomizedThemes"; } }

        /// <summary>Папка с cache-файлами настроек приложения.</summary>
		public string SettingsFolder { get { return this.BaseAppFolder + @"\Settings"; } }

        /// <summary>Cache-файл с темами.</summary>
		public string UserThemesCache { get { return this.UserThemesFolder + @"\ThemesCache"; } }

        /// <summary>Cache-файл со словами.</summary>
		public string UserWordsCache { get { return this.UserThemesFolder + @"\WordsCache"; } }

		/// <summary>
		/// BugReporter's constructor reads this; because it is false, the certificate callback
		/// there is never added.
		/// </summary>
		public bool IsNotSignedSslCertificateAllowed { get { return false; } }

        private static readonly string DEFAULT_BUY_ONLINE_URL = " http://www.vendor.example/product/transcription/voco";

        private static readonly string DEFAULT_BUG_REPORTER_URL = "https://bugreport.vendor.example/DictationServlets/DoBugReport";
        private static readonly string DEFAULT_FILE_SENDER_URL = "https://asrdata.vendor.example/DictationServlets/DoSendFiles";

        public static readonly string VOCO_VERSIONS_URL = "https://vocoautoupdate.vendor.example/autoupdate/release/voco.versions";

        public string BugReporterUrl { get { return DEFAULT_BUG_REPORTER_URL; } }

        public string FileSenderUrl { get { return DEFAULT_FILE_SENDER_URL; } }

        private static readonly string VOCO_SUPPORT_HELP = "http://www.vendor.example/voco_support_form";
        public string VocoSupportHelp { get { return VOCO_SUPPORT_HELP; } }

        /// <summary>
        /// Stored as int, so any limit here must stay below int.MaxValue (2147483647); 2100000000
        /// on the next line fits with little room to spare.
        /// </summary>
        private static readonly int MAX_SOUND_FILE_SIZE = 180000000; 

        private static readonly int MIN_AVAIL_DISK_SPACE_STUDY = 2100000000; /// (2000000000 + 100000000)

        private static readonly int MIN_TEXT_FILE_SIZE = 5;

		public int MaxWaveSize { get { return MAX_SOUND_FILE_SIZE; } }
		public int MinTextSize { get { return MIN_TEXT_FILE_SIZE; } }

		/// <summary>
		/// Both return an empty string.
		/// </summary>
		public string InputFile { get { return ""; } }
		public string OutputFile { get { return ""; } }

		public bool IsControllerInDebugMode { get { return false; } }
		public bool RemoteServerMode { get { return false; } }

        /// <summary>
        /// The bounds are exposed through PortRangeFrom and PortRangeUntil.
        /// </summary>
        private static readonly int DEFAULT_PORT_RANGE_FROM = 34000;
        private static readonly int DEFAULT_PORT_RANGE_UNTIL = 35000;
		
		public int PortRangeFrom { get { return DEFAULT_PORT_RANGE_FROM; } }

		public int PortRangeUntil { get { return DEFAULT_PORT_RANGE_UNTIL; } }

		public bool DeleteTempTextFiles { get { return true; } }

        public static readonly int DEFAULT_SAMPLE_RATE = 16000;

        /// <summary>
        /// Declared long, unlike the int limits above.
        /// </summary>
        public static readonly long MAX_ASR_LOG_SIZE = 20971520;
        
        public string BuyOnlineURL { get { return DEFAULT_BUY_ONLINE_URL; } }

        public static readonly string NOTIFY_FILE_NAME = @"notify.bin";

        public int MinAvailDiskSpaceForStudy { get{ return MIN_AVAIL_DISK_SPACE_STUDY; } }
    
        /// <summary>
        /// Public static and not readonly, so any code can reassign it.
        /// </summary>
        public static string APP_USER_MODEL_ID = @"VOCO D923CB46-FBF0-465C-94AC-A72020147C30";
        
    }
}
