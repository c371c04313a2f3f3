namespace AsrServer
{
    using System.Configuration;

    using DictationUtils;

    /// <summary>
    /// ASR-server and user settings reader\manager
    /// </summary>
    public sealed class ServerSettings : ConfigurationSection
    {
        /// <summary>
        /// Get server config
        /// </summary>
        /// <returns></returns>
        public static ServerSettings GetConfig()
        {
            // If there is no "serverConfig" section, a bare instance is returned, and its
            // properties fall back to their attribute defaults.
            return (ServerSettings)ConfigurationManager.GetSection("serverConfig") ?? new ServerSettings();
        }

        /// <summary>
        /// CTOR
        /// </summary>
        public ServerSettings()
        {
            // UserTheme is not a configuration property. It starts empty rather than null and is
            // only set at runtime.
            this.UserTheme = string.Empty;
        }

        /// <summary>
        /// ASR listening IP
        /// </summary>
        [ConfigurationProperty(
            "ip",
            DefaultValue = "0.0.0.0",
            IsRequired = false
            )]
        public string Ip
        {
            get
            {
                // The "as" cast yields null instead of throwing if the stored value is not a
                // string.
                return this["ip"] as string;
            }
        }

        /// <summary>
        /// ASR listening TCP port
        /// </summary>
        [ConfigurationProperty(
            "port",
            DefaultValue = "34000",
            IsRequired = false
            )]
        public int Port
        {
            get
            {
                // The configuration system converts the attribute text, for example "34000", to
                // int because the property type is int. This cast only unboxes it.
                return (int)this["port"];
            }
        }

        /// <summary>
        /// ASR engine's count
        /// </summary>
        [ConfigurationProperty(
            "engineCount",
            DefaultValue = "1",
            IsRequired = false
            )]
        public int EngineCount
        {
            get
            {
                return (int)this["engineCount"];
            }
        }

        /// <summary>
        /// Speech profile. See "dictationUtils" solution -> "HardcodedSettings.cs"
        /// </summary>
        [ConfigurationProperty(
            "profile",
            IsRequired = true
            )]
        public string Profile
        {
            get
            {
                // Profile is required, so a section without "profile" fails to load when it is
                // read.
                return this["profile"] as string;
            }
        }

        /// <summary>
        /// Speech commands theme. See "dictationUtils" solution -> "HardcodedSettings.cs"
        /// </summary>
        [ConfigurationProperty(
            "theme",
            IsRequired = true
            )]
        public string Theme
        {
            get
            {
                // Theme is required as well. Loading fails if the attribute is missing.
                return this["theme"] as string;
            }
        }

        /// <summary>
        /// Speech commands theme. See "dictationUtils" solution -> "HardcodedSettings.cs"
        /// If the Grammar Ingestion Tool was used, this will be set to the name of the tool's output directory.
        /// </summary>
        public string UserTheme { get; set; }

        /// <summary>
        /// Whether the speech commands theme is loaded on startup.
        /// </summary>
        [ConfigurationProperty(
            "loadThemeOnStartup",
            DefaultValue = "true",
            IsRequired = false
            )]
        public bool LoadThemeOnStartup
        {
            get
            {
                return (bool)this["loadThemeOnStartup"];
            }
        }

        /// <summary>
        /// Determines the method by which themes are loaded into the engine.
        /// </summary>
        [ConfigurationProperty(
            "themeDynamicAllocation",
            DefaultValue = "false",
            IsRequired = false
            )]
        public bool ThemeDynamicAllocation
        {
            get
            {
                return (bool)this["themeDynamicAllocation"];
            }
        }

        /// <summary>
        /// Enables creation of new engine instances on-demand.
        /// This works in concert with the 'themeDynamicAllocation' option,
        /// which determines the method by which themes are loaded into the
        /// engine, and the 'engineCount' option which determines the maximum
        /// number of engines supported.
        /// </summary>
        [ConfigurationProperty(
            "useDynamicEnginePool",
            DefaultValue = "false",
            IsRequired = false
            )]
        public bool UseDynamicEnginePool
        {
            get
            {
                return (bool)this["useDynamicEnginePool"];
            }
        }

        /// <summary>
        /// Data folder
        /// </summary>
        [ConfigurationProperty(
            "dataPath",
            DefaultValue ="default",
            IsRequired = false
            )]
        public string DataPath
        {
            get
            {
                // The value comes from the attribute or from the "default" DefaultValue.
                string path = this["dataPath"] as string;

                // The match ignores case, so "Default" and "DEFAULT" also select the built-in
                // folder. Any other value is returned exactly as written, with relative paths left
                // unresolved.
                if (path.ToLower().Equals("default"))
                {
                    // The built-in location is the "data" subfolder of BaseAppFolder, joined with
                    // a backslash.
                    path = HardcodedSettings.Instance.BaseAppFolder + @"\data";
                }

                return path;
            }
        }

        /// <summary>
        /// Quiet threshold level
        /// </summary>
        [ConfigurationProperty(
            "dBQuietThreshold",
            DefaultValue = "-25",
            IsRequired = false
            )]
        public float DBQuietThreshold
        {
            get
            {
                // Thresholds are in dB and negative. The quiet default of -25 sits 20 dB below the
                // loud default of -5.
                return (float)this["dBQuietThreshold"];
            }
        }

        /// <summary>
        /// Loud threshold level
        /// </summary>
        [ConfigurationProperty(
            "dBLoudThreshold",
            DefaultValue = "-5",
            IsRequired = false
            )]
        public float DBLoudThreshold
        {
            get
            {
                return (float)this["dBLoudThreshold"];
            }
        }

        /// <summary>
        /// Mik level gets higher slowly
        /// </summary>
        [ConfigurationProperty(
            "inertiaToUp",
            DefaultValue = "0.01",
            IsRequired = false
            )]
        public float InertiaToUp
        {
            get
            {
                // With the defaults, rising inertia 0.01 is 500 times falling inertia 0.00002
                // (0.01 / 0.00002 = 500).
                return (float)this["inertiaToUp"];
            }
        }

        /// <summary>
        /// Mik level gets lower slowly
        /// </summary>
        [ConfigurationProperty(
            "inertiaToDown",
            DefaultValue = "0.00002",
            IsRequired = false
            )]
        public float InertiaToDown
        {
            get
            {
                return (float)this["inertiaToDown"];
            }
        }
    }
}
