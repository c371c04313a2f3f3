namespace AsrServer.Protection.Resources {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class AppProtectionInfo {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppProtectionInfo() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((object.ReferenceEquals(resourceMan, null))) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("AsrServer.Protection.Resources.Release.AppProtectionInfo", typeof(AppProtectionInfo).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string ActivateAppId {
            get {
                return ResourceManager.GetString("ActivateAppId", resourceCulture);
            }
        }
        
        public static string ActivateFeatureId {
            get {
                return ResourceManager.GetString("ActivateFeatureId", resourceCulture);
            }
        }
        
        public static string UpdateAppId {
            get {
                return ResourceManager.GetString("UpdateAppId", resourceCulture);
            }
        }
        
        public static string UpdateFeatureId {
            get {
                return ResourceManager.GetString("UpdateFeatureId", resourceCulture);
            }
        }
    }
}
