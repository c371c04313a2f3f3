namespace ProductInstallator.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Language")]
        public string LangParamName {
            get { return ((string)(this["LangParamName"])); }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SOFTWARE\\RALMEFEN\\Installer")]
        public string SMTLGRegPath {
            get { return ((string)(this["SMTLGRegPath"])); }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ru")]
        public string Languages {
            get { return ((string)(this["Languages"])); }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SYSTEM\\CurrentControlSet\\Control")]
        public string ServicePipeTimeOutPath {
            get { return ((string)(this["ServicePipeTimeOutPath"])); }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("180000")]
        public int ServicePipeTimeOutMs {
            get { return ((int)(this["ServicePipeTimeOutMs"])); }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("hasplms")]
        public string HaspLoaderServiceName {
            get { return ((string)(this["HaspLoaderServiceName"])); }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("%ProgramData%\\RabbitMQ")]
        public string RABBITMQ_BASE {
            get { return ((string)(this["RABBITMQ_BASE"])); }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("RabbitMQ")]
        public string RABBITMQ_SERVICENAME {
            get { return ((string)(this["RABBITMQ_SERVICENAME"])); }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("pack://application:,,,/ProductInstallator;component/Resources/ralmefen.ico")]
        public string AppIco {
            get { return ((string)(this["AppIco"])); }
        }
    }
}
