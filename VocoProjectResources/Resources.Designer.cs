namespace VocoProjectResources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("VocoProjectResources.Resources", typeof(Resources).Assembly);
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
        
        public static string InternalProductName {
            get {
                return ResourceManager.GetString("InternalProductName", resourceCulture);
            }
        }
        
        public static string LearningAppInternalName {
            get {
                return ResourceManager.GetString("LearningAppInternalName", resourceCulture);
            }
        }
        
        public static string AppIsAlreadyStarted {
            get {
                return ResourceManager.GetString("AppIsAlreadyStarted", resourceCulture);
            }
        }
        
        public static string AppStoppedByError {
            get {
                return ResourceManager.GetString("AppStoppedByError", resourceCulture);
            }
        }
        
        public static string CannotAssignHotkey {
            get {
                return ResourceManager.GetString("CannotAssignHotkey", resourceCulture);
            }
        }
        
        public static string CannotConnectToServer {
            get {
                return ResourceManager.GetString("CannotConnectToServer", resourceCulture);
            }
        }
        
        public static string CannotRecordToFile {
            get {
                return ResourceManager.GetString("CannotRecordToFile", resourceCulture);
            }
        }
        
        public static string CannotSendBugreport {
            get {
                return ResourceManager.GetString("CannotSendBugreport", resourceCulture);
            }
        }
        
        public static string HotKeyRegistered {
            get {
                return ResourceManager.GetString("HotKeyRegistered", resourceCulture);
            }
        }
        
        public static string MikeDisconnectedMessage {
            get {
                return ResourceManager.GetString("MikeDisconnectedMessage", resourceCulture);
            }
        }
        
        public static string NewThemeIsBuilt {
            get {
                return ResourceManager.GetString("NewThemeIsBuilt", resourceCulture);
            }
        }
        
        public static string NoFreeLicense {
            get {
                return ResourceManager.GetString("NoFreeLicense", resourceCulture);
            }
        }
        
        public static string NoHotkey {
            get {
                return ResourceManager.GetString("NoHotkey", resourceCulture);
            }
        }
        
        public static string NoLearningAppExe {
            get {
                return ResourceManager.GetString("NoLearningAppExe", resourceCulture);
            }
        }
        
        public static string NoMikeMessage {
            get {
                return ResourceManager.GetString("NoMikeMessage", resourceCulture);
            }
        }
        
        public static string ServerIsDisconnected {
            get {
                return ResourceManager.GetString("ServerIsDisconnected", resourceCulture);
            }
        }
        
        public static string AttentionTitle {
            get {
                return ResourceManager.GetString("AttentionTitle", resourceCulture);
            }
        }
        
        public static string ErrorTitle {
            get {
                return ResourceManager.GetString("ErrorTitle", resourceCulture);
            }
        }
        
        public static string MikeDisconnectedTitle {
            get {
                return ResourceManager.GetString("MikeDisconnectedTitle", resourceCulture);
            }
        }
        
        public static string NoMikeTitle {
            get {
                return ResourceManager.GetString("NoMikeTitle", resourceCulture);
            }
        }
        
        public static string NotificationTitle {
            get {
                return ResourceManager.GetString("NotificationTitle", resourceCulture);
            }
        }
        
        public static string NoCpuResources {
            get {
                return ResourceManager.GetString("NoCpuResources", resourceCulture);
            }
        }
        
        public static string LicenseNotFound {
            get {
                return ResourceManager.GetString("LicenseNotFound", resourceCulture);
            }
        }
        
        public static string ServerIsStopping {
            get {
                return ResourceManager.GetString("ServerIsStopping", resourceCulture);
            }
        }
        
        public static string AnotherAppTookLicense {
            get {
                return ResourceManager.GetString("AnotherAppTookLicense", resourceCulture);
            }
        }
        
        public static string ServerNoFreeLicense {
            get {
                return ResourceManager.GetString("ServerNoFreeLicense", resourceCulture);
            }
        }
        
        public static string ServerWrongLicenseNumber {
            get {
                return ResourceManager.GetString("ServerWrongLicenseNumber", resourceCulture);
            }
        }
        
        public static string StartFromVoco {
            get {
                return ResourceManager.GetString("StartFromVoco", resourceCulture);
            }
        }
    }
}
