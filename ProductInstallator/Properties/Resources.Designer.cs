namespace ProductInstallator.Properties {
    using System;
    
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически с помощью такого средства, как ResGen
    // или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, используемый этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new ProductInstallator.Helpers.SingleAssemblyComponentResourceManager("ProductInstallator.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AcceptLicense {
            get {
                return ResourceManager.GetString("AcceptLicense", resourceCulture);
            }
        }
        
        public static string AccessFunctionRecordingActions {
            get {
                return ResourceManager.GetString("AccessFunctionRecordingActions", resourceCulture);
            }
        }
        
        public static string AccessFunctionRecordingDescription {
            get {
                return ResourceManager.GetString("AccessFunctionRecordingDescription", resourceCulture);
            }
        }
        
        public static string AccessFunctionRecordingScreen {
            get {
                return ResourceManager.GetString("AccessFunctionRecordingScreen", resourceCulture);
            }
        }
        
        public static string AdobeLink {
            get {
                return ResourceManager.GetString("AdobeLink", resourceCulture);
            }
        }
        
        public static string AllreadyInstalled {
            get {
                return ResourceManager.GetString("AllreadyInstalled", resourceCulture);
            }
        }
        
        public static string AlreadyInstalledCurrentVersion {
            get {
                return ResourceManager.GetString("AlreadyInstalledCurrentVersion", resourceCulture);
            }
        }
        
        public static string APCVersion4 {
            get {
                return ResourceManager.GetString("APCVersion4", resourceCulture);
            }
        }
        
        public static string APCVersion5 {
            get {
                return ResourceManager.GetString("APCVersion5", resourceCulture);
            }
        }
        
        public static string APCVersionAdditional {
            get {
                return ResourceManager.GetString("APCVersionAdditional", resourceCulture);
            }
        }
        
        public static string APCVersionHeader {
            get {
                return ResourceManager.GetString("APCVersionHeader", resourceCulture);
            }
        }
        
        public static string APCVersionOAIAddr {
            get {
                return ResourceManager.GetString("APCVersionOAIAddr", resourceCulture);
            }
        }
        
        public static string APCVersionText {
            get {
                return ResourceManager.GetString("APCVersionText", resourceCulture);
            }
        }
        
        public static string ArmAdminInstall {
            get {
                return ResourceManager.GetString("ArmAdminInstall", resourceCulture);
            }
        }
        
        public static string ArmModeChoice {
            get {
                return ResourceManager.GetString("ArmModeChoice", resourceCulture);
            }
        }
        
        public static string ArmModeChoiceAdditional {
            get {
                return ResourceManager.GetString("ArmModeChoiceAdditional", resourceCulture);
            }
        }
        
        public static string ArmText {
            get {
                return ResourceManager.GetString("ArmText", resourceCulture);
            }
        }
        
        public static string ArmUserInstall {
            get {
                return ResourceManager.GetString("ArmUserInstall", resourceCulture);
            }
        }
        
        public static string BackButton {
            get {
                return ResourceManager.GetString("BackButton", resourceCulture);
            }
        }
        
        public static string BusConnectionHelpInfo {
            get {
                return ResourceManager.GetString("BusConnectionHelpInfo", resourceCulture);
            }
        }
        
        public static string CancelButton {
            get {
                return ResourceManager.GetString("CancelButton", resourceCulture);
            }
        }
        
        public static string CheckAll {
            get {
                return ResourceManager.GetString("CheckAll", resourceCulture);
            }
        }
        
        public static string ChooseButton {
            get {
                return ResourceManager.GetString("ChooseButton", resourceCulture);
            }
        }
        
        public static string ChoosingAdditional {
            get {
                return ResourceManager.GetString("ChoosingAdditional", resourceCulture);
            }
        }
        
        public static string ChoosingDataSource {
            get {
                return ResourceManager.GetString("ChoosingDataSource", resourceCulture);
            }
        }
        
        public static string ChoosingFTPTracker {
            get {
                return ResourceManager.GetString("ChoosingFTPTracker", resourceCulture);
            }
        }
        
        public static string ChoosingLanClientTracker {
            get {
                return ResourceManager.GetString("ChoosingLanClientTracker", resourceCulture);
            }
        }
        
        public static string ChoosingNetSocketTracker {
            get {
                return ResourceManager.GetString("ChoosingNetSocketTracker", resourceCulture);
            }
        }
        
        public static string ChoosingRs232Tracker {
            get {
                return ResourceManager.GetString("ChoosingRs232Tracker", resourceCulture);
            }
        }
        
        public static string ChoosingTitle {
            get {
                return ResourceManager.GetString("ChoosingTitle", resourceCulture);
            }
        }
        
        public static string ClickOncePathDescription {
            get {
                return ResourceManager.GetString("ClickOncePathDescription", resourceCulture);
            }
        }
        
        public static string ClickOnceStorage {
            get {
                return ResourceManager.GetString("ClickOnceStorage", resourceCulture);
            }
        }
        
        public static string ClientClickOnceConfig1 {
            get {
                return ResourceManager.GetString("ClientClickOnceConfig1", resourceCulture);
            }
        }
        
        public static string ClientClickOnceConfig2 {
            get {
                return ResourceManager.GetString("ClientClickOnceConfig2", resourceCulture);
            }
        }
        
        public static string ClientClickOnceConfig3 {
            get {
                return ResourceManager.GetString("ClientClickOnceConfig3", resourceCulture);
            }
        }
        
        public static string ClientClickOnceConfig4 {
            get {
                return ResourceManager.GetString("ClientClickOnceConfig4", resourceCulture);
            }
        }
        
        public static string ClientClickOnceConfigDescription {
            get {
                return ResourceManager.GetString("ClientClickOnceConfigDescription", resourceCulture);
            }
        }
        
        public static string ClientClickOnceConnectionType {
            get {
                return ResourceManager.GetString("ClientClickOnceConnectionType", resourceCulture);
            }
        }
        
        public static string ClientClickOnceConnectionType1 {
            get {
                return ResourceManager.GetString("ClientClickOnceConnectionType1", resourceCulture);
            }
        }
        
        public static string ClientClickOnceConnectionType2 {
            get {
                return ResourceManager.GetString("ClientClickOnceConnectionType2", resourceCulture);
            }
        }
        
        public static string ClientClickOnceConnectionType3 {
            get {
                return ResourceManager.GetString("ClientClickOnceConnectionType3", resourceCulture);
            }
        }
        
        public static string ClientClickOnceDataservice {
            get {
                return ResourceManager.GetString("ClientClickOnceDataservice", resourceCulture);
            }
        }
        
        public static string ClientClickOnceLongDescription {
            get {
                return ResourceManager.GetString("ClientClickOnceLongDescription", resourceCulture);
            }
        }
        
        public static string CloseLabel {
            get {
                return ResourceManager.GetString("CloseLabel", resourceCulture);
            }
        }
        
        public static string ClustererLocation {
            get {
                return ResourceManager.GetString("ClustererLocation", resourceCulture);
            }
        }
        
        public static string ClustererLocationDescription {
            get {
                return ResourceManager.GetString("ClustererLocationDescription", resourceCulture);
            }
        }
        
        public static string ClustererLocationHostDescription {
            get {
                return ResourceManager.GetString("ClustererLocationHostDescription", resourceCulture);
            }
        }
        
        public static string ClustererParam {
            get {
                return ResourceManager.GetString("ClustererParam", resourceCulture);
            }
        }
        
        public static string ClustererParamAdditionalParam {
            get {
                return ResourceManager.GetString("ClustererParamAdditionalParam", resourceCulture);
            }
        }
        
        public static string ClustererParamDesc {
            get {
                return ResourceManager.GetString("ClustererParamDesc", resourceCulture);
            }
        }
        
        public static string ClustererParamPoolSize {
            get {
                return ResourceManager.GetString("ClustererParamPoolSize", resourceCulture);
            }
        }
        
        public static string ClustererParamRmiDesc {
            get {
                return ResourceManager.GetString("ClustererParamRmiDesc", resourceCulture);
            }
        }
        
        public static string ClustererParamServiceDescription {
            get {
                return ResourceManager.GetString("ClustererParamServiceDescription", resourceCulture);
            }
        }
        
        public static string ClustererParamServiceDisplayName {
            get {
                return ResourceManager.GetString("ClustererParamServiceDisplayName", resourceCulture);
            }
        }
        
        public static string ComponentDescription {
            get {
                return ResourceManager.GetString("ComponentDescription", resourceCulture);
            }
        }
        
        public static string ConfirmationTitle {
            get {
                return ResourceManager.GetString("ConfirmationTitle", resourceCulture);
            }
        }
        
        public static string ControllerChoice {
            get {
                return ResourceManager.GetString("ControllerChoice", resourceCulture);
            }
        }
        
        public static string ControllerChoice_CtiOSController {
            get {
                return ResourceManager.GetString("ControllerChoice_CtiOSController", resourceCulture);
            }
        }
        
        public static string ControllerChoice_InformerController {
            get {
                return ResourceManager.GetString("ControllerChoice_InformerController", resourceCulture);
            }
        }
        
        public static string ControllerChoiceAdditional {
            get {
                return ResourceManager.GetString("ControllerChoiceAdditional", resourceCulture);
            }
        }
        
        public static string ControllerChoiceText {
            get {
                return ResourceManager.GetString("ControllerChoiceText", resourceCulture);
            }
        }
        
        public static string ControlNotFound {
            get {
                return ResourceManager.GetString("ControlNotFound", resourceCulture);
            }
        }
        
        public static string CreateButton {
            get {
                return ResourceManager.GetString("CreateButton", resourceCulture);
            }
        }
        
        public static string CtiFeature0 {
            get {
                return ResourceManager.GetString("CtiFeature0", resourceCulture);
            }
        }
        
        public static string CtiFeature1 {
            get {
                return ResourceManager.GetString("CtiFeature1", resourceCulture);
            }
        }
        
        public static string CtiFeature10 {
            get {
                return ResourceManager.GetString("CtiFeature10", resourceCulture);
            }
        }
        
        public static string CtiFeature2 {
            get {
                return ResourceManager.GetString("CtiFeature2", resourceCulture);
            }
        }
        
        public static string CtiFeature3 {
            get {
                return ResourceManager.GetString("CtiFeature3", resourceCulture);
            }
        }
        
        public static string CtiFeature4 {
            get {
                return ResourceManager.GetString("CtiFeature4", resourceCulture);
            }
        }
        
        public static string CtiFeature5 {
            get {
                return ResourceManager.GetString("CtiFeature5", resourceCulture);
            }
        }
        
        public static string CtiFeature9 {
            get {
                return ResourceManager.GetString("CtiFeature9", resourceCulture);
            }
        }
        
        public static string CtiHeader {
            get {
                return ResourceManager.GetString("CtiHeader", resourceCulture);
            }
        }
        
        public static string CtiHeaderAdditional {
            get {
                return ResourceManager.GetString("CtiHeaderAdditional", resourceCulture);
            }
        }
        
        public static string CtiText {
            get {
                return ResourceManager.GetString("CtiText", resourceCulture);
            }
        }
        
        public static string CurrentAllreadyInstalled {
            get {
                return ResourceManager.GetString("CurrentAllreadyInstalled", resourceCulture);
            }
        }
        
        public static string DatFileNotExist {
            get {
                return ResourceManager.GetString("DatFileNotExist", resourceCulture);
            }
        }
        
        public static string DefaultProcess {
            get {
                return ResourceManager.GetString("DefaultProcess", resourceCulture);
            }
        }
        
        public static string DiskButton {
            get {
                return ResourceManager.GetString("DiskButton", resourceCulture);
            }
        }
        
        public static string DISMError {
            get {
                return ResourceManager.GetString("DISMError", resourceCulture);
            }
        }
        
        public static string E1Mode_ISDNPRI {
            get {
                return ResourceManager.GetString("E1Mode_ISDNPRI", resourceCulture);
            }
        }
        
        public static string E1Mode_R2 {
            get {
                return ResourceManager.GetString("E1Mode_R2", resourceCulture);
            }
        }
        
        public static string E1ModeChoice {
            get {
                return ResourceManager.GetString("E1ModeChoice", resourceCulture);
            }
        }
        
        public static string E1ModeChoiceAdditional {
            get {
                return ResourceManager.GetString("E1ModeChoiceAdditional", resourceCulture);
            }
        }
        
        public static string E1ModeText {
            get {
                return ResourceManager.GetString("E1ModeText", resourceCulture);
            }
        }
        
        public static string EndHeader {
            get {
                return ResourceManager.GetString("EndHeader", resourceCulture);
            }
        }
        
        public static string EndParagraphFirstCancel {
            get {
                return ResourceManager.GetString("EndParagraphFirstCancel", resourceCulture);
            }
        }
        
        public static string EndParagraphFirstFailure {
            get {
                return ResourceManager.GetString("EndParagraphFirstFailure", resourceCulture);
            }
        }
        
        public static string EndParagraphFirstRemove {
            get {
                return ResourceManager.GetString("EndParagraphFirstRemove", resourceCulture);
            }
        }
        
        public static string EndParagraphFirstSuccess {
            get {
                return ResourceManager.GetString("EndParagraphFirstSuccess", resourceCulture);
            }
        }
        
        public static string EndParagraphNeedReset {
            get {
                return ResourceManager.GetString("EndParagraphNeedReset", resourceCulture);
            }
        }
        
        public static string EndReset {
            get {
                return ResourceManager.GetString("EndReset", resourceCulture);
            }
        }
        
        public static string EndResetDescription {
            get {
                return ResourceManager.GetString("EndResetDescription", resourceCulture);
            }
        }
        
        public static string EnterData {
            get {
                return ResourceManager.GetString("EnterData", resourceCulture);
            }
        }
        
        public static string ErrorLicense {
            get {
                return ResourceManager.GetString("ErrorLicense", resourceCulture);
            }
        }
        
        public static string ErrorPlan {
            get {
                return ResourceManager.GetString("ErrorPlan", resourceCulture);
            }
        }
        
        public static string ExitButton {
            get {
                return ResourceManager.GetString("ExitButton", resourceCulture);
            }
        }
        
        public static string ExitQuestion {
            get {
                return ResourceManager.GetString("ExitQuestion", resourceCulture);
            }
        }
        
        public static string ExitQuestionUninstall {
            get {
                return ResourceManager.GetString("ExitQuestionUninstall", resourceCulture);
            }
        }
        
        public static string FinishButton {
            get {
                return ResourceManager.GetString("FinishButton", resourceCulture);
            }
        }
        
        public static string FirstParagraphCommon {
            get {
                return ResourceManager.GetString("FirstParagraphCommon", resourceCulture);
            }
        }
        
        public static string ForbidDataServiceChoice {
            get {
                return ResourceManager.GetString("ForbidDataServiceChoice", resourceCulture);
            }
        }
        
        public static string FormSharedFolder {
            get {
                return ResourceManager.GetString("FormSharedFolder", resourceCulture);
            }
        }
        
        public static string FormSharedFolderNewFolder {
            get {
                return ResourceManager.GetString("FormSharedFolderNewFolder", resourceCulture);
            }
        }
        
        public static string GetNetworkSharedFolderPath_Description {
            get {
                return ResourceManager.GetString("GetNetworkSharedFolderPath_Description", resourceCulture);
            }
        }
        
        public static string GetNetworkSharedFolderPath_InvalidFolder {
            get {
                return ResourceManager.GetString("GetNetworkSharedFolderPath_InvalidFolder", resourceCulture);
            }
        }
        
        public static string HaspServer {
            get {
                return ResourceManager.GetString("HaspServer", resourceCulture);
            }
        }
        
        public static string Host {
            get {
                return ResourceManager.GetString("Host", resourceCulture);
            }
        }
        
        public static string HostExample {
            get {
                return ResourceManager.GetString("HostExample", resourceCulture);
            }
        }
        
        public static string HostSelection {
            get {
                return ResourceManager.GetString("HostSelection", resourceCulture);
            }
        }
        
        public static string HostSelectionAdditional {
            get {
                return ResourceManager.GetString("HostSelectionAdditional", resourceCulture);
            }
        }
        
        public static string HostSelectionDescription {
            get {
                return ResourceManager.GetString("HostSelectionDescription", resourceCulture);
            }
        }
        
        public static string HostSelectionSendCompnameFlag {
            get {
                return ResourceManager.GetString("HostSelectionSendCompnameFlag", resourceCulture);
            }
        }
        
        public static string Install {
            get {
                return ResourceManager.GetString("Install", resourceCulture);
            }
        }
        
        public static string Installation {
            get {
                return ResourceManager.GetString("Installation", resourceCulture);
            }
        }
        
        public static string InstallationProcess {
            get {
                return ResourceManager.GetString("InstallationProcess", resourceCulture);
            }
        }
        
        public static string InstallCompleted {
            get {
                return ResourceManager.GetString("InstallCompleted", resourceCulture);
            }
        }
        
        public static string InstallNewerSqlQuestion {
            get {
                return ResourceManager.GetString("InstallNewerSqlQuestion", resourceCulture);
            }
        }
        
        public static string JDKChoice_x64 {
            get {
                return ResourceManager.GetString("JDKChoice_x64", resourceCulture);
            }
        }
        
        public static string JDKChoice_x86 {
            get {
                return ResourceManager.GetString("JDKChoice_x86", resourceCulture);
            }
        }
        
        public static string JDKChoiceChoice {
            get {
                return ResourceManager.GetString("JDKChoiceChoice", resourceCulture);
            }
        }
        
        public static string JDKChoiceChoiceAdditional {
            get {
                return ResourceManager.GetString("JDKChoiceChoiceAdditional", resourceCulture);
            }
        }
        
        public static string JDKChoiceExplanation {
            get {
                return ResourceManager.GetString("JDKChoiceExplanation", resourceCulture);
            }
        }
        
        public static string JDKChoiceText {
            get {
                return ResourceManager.GetString("JDKChoiceText", resourceCulture);
            }
        }
        
        public static string LabelAdditionalChoice {
            get {
                return ResourceManager.GetString("LabelAdditionalChoice", resourceCulture);
            }
        }
        
        public static string LabelAdditionalChoiceRemove {
            get {
                return ResourceManager.GetString("LabelAdditionalChoiceRemove", resourceCulture);
            }
        }
        
        public static string LabelMainChoice {
            get {
                return ResourceManager.GetString("LabelMainChoice", resourceCulture);
            }
        }
        
        public static string LabelMainChoiceRemove {
            get {
                return ResourceManager.GetString("LabelMainChoiceRemove", resourceCulture);
            }
        }
        
        public static string Language {
            get {
                return ResourceManager.GetString("Language", resourceCulture);
            }
        }
        
        public static string LanguageChoice {
            get {
                return ResourceManager.GetString("LanguageChoice", resourceCulture);
            }
        }
        
        public static string License {
            get {
                return ResourceManager.GetString("License", resourceCulture);
            }
        }
        
        public static string LicenseInfo {
            get {
                return ResourceManager.GetString("LicenseInfo", resourceCulture);
            }
        }
        
        public static string LicenseMainHeader {
            get {
                return ResourceManager.GetString("LicenseMainHeader", resourceCulture);
            }
        }
        
        public static string LocalPath {
            get {
                return ResourceManager.GetString("LocalPath", resourceCulture);
            }
        }
        
        public static string LocalPathData {
            get {
                return ResourceManager.GetString("LocalPathData", resourceCulture);
            }
        }
        
        public static string LocalStorage {
            get {
                return ResourceManager.GetString("LocalStorage", resourceCulture);
            }
        }
        
        public static string LocalStorageInfo {
            get {
                return ResourceManager.GetString("LocalStorageInfo", resourceCulture);
            }
        }
        
        public static string LoginLabel {
            get {
                return ResourceManager.GetString("LoginLabel", resourceCulture);
            }
        }
        
        public static string LogOnApplyError {
            get {
                return ResourceManager.GetString("LogOnApplyError", resourceCulture);
            }
        }
        
        public static string LogOnError {
            get {
                return ResourceManager.GetString("LogOnError", resourceCulture);
            }
        }
        
        public static string MessageBox_Error_Title {
            get {
                return ResourceManager.GetString("MessageBox_Error_Title", resourceCulture);
            }
        }
        
        public static string MessageCreateNewShareFolder {
            get {
                return ResourceManager.GetString("MessageCreateNewShareFolder", resourceCulture);
            }
        }
        
        public static string MessageErrorAccessDeniedToFolder {
            get {
                return ResourceManager.GetString("MessageErrorAccessDeniedToFolder", resourceCulture);
            }
        }
        
        public static string MessageErrorCreateNewShareFolder {
            get {
                return ResourceManager.GetString("MessageErrorCreateNewShareFolder", resourceCulture);
            }
        }
        
        public static string MessageInvalidCharacterSetNameNewShareFolder {
            get {
                return ResourceManager.GetString("MessageInvalidCharacterSetNameNewShareFolder", resourceCulture);
            }
        }
        
        public static string MessageMistakeSetNameNewShareFolder {
            get {
                return ResourceManager.GetString("MessageMistakeSetNameNewShareFolder", resourceCulture);
            }
        }
        
        public static string MessageSuccessCreateNewShareFolder {
            get {
                return ResourceManager.GetString("MessageSuccessCreateNewShareFolder", resourceCulture);
            }
        }
        
        public static string ModeChoice {
            get {
                return ResourceManager.GetString("ModeChoice", resourceCulture);
            }
        }
        
        public static string ModeChoiceAdditional {
            get {
                return ResourceManager.GetString("ModeChoiceAdditional", resourceCulture);
            }
        }
        
        public static string Modify {
            get {
                return ResourceManager.GetString("Modify", resourceCulture);
            }
        }
        
        public static string Modifying {
            get {
                return ResourceManager.GetString("Modifying", resourceCulture);
            }
        }
        
        public static string ModifyProcess {
            get {
                return ResourceManager.GetString("ModifyProcess", resourceCulture);
            }
        }
        
        public static string ModifyText {
            get {
                return ResourceManager.GetString("ModifyText", resourceCulture);
            }
        }
        
        public static string MrcpServerAsrEnginesCount {
            get {
                return ResourceManager.GetString("MrcpServerAsrEnginesCount", resourceCulture);
            }
        }
        
        public static string MrcpServerDefaultProfileChoice {
            get {
                return ResourceManager.GetString("MrcpServerDefaultProfileChoice", resourceCulture);
            }
        }
        
        public static string MrcpServerEnginesCount {
            get {
                return ResourceManager.GetString("MrcpServerEnginesCount", resourceCulture);
            }
        }
        
        public static string MrcpServerHeader {
            get {
                return ResourceManager.GetString("MrcpServerHeader", resourceCulture);
            }
        }
        
        public static string MrcpServerHeaderAdditional {
            get {
                return ResourceManager.GetString("MrcpServerHeaderAdditional", resourceCulture);
            }
        }
        
        public static string MrcpServerInstallAsr {
            get {
                return ResourceManager.GetString("MrcpServerInstallAsr", resourceCulture);
            }
        }
        
        public static string MrcpServerInstallEnglishTts {
            get {
                return ResourceManager.GetString("MrcpServerInstallEnglishTts", resourceCulture);
            }
        }
        
        public static string MrcpServerInstallRussianTts {
            get {
                return ResourceManager.GetString("MrcpServerInstallRussianTts", resourceCulture);
            }
        }
        
        public static string MrcpServerInstallTts {
            get {
                return ResourceManager.GetString("MrcpServerInstallTts", resourceCulture);
            }
        }
        
        public static string MrcpServerProfileEng {
            get {
                return ResourceManager.GetString("MrcpServerProfileEng", resourceCulture);
            }
        }
        
        public static string MrcpServerProfileRus {
            get {
                return ResourceManager.GetString("MrcpServerProfileRus", resourceCulture);
            }
        }
        
        public static string MsiBusy {
            get {
                return ResourceManager.GetString("MsiBusy", resourceCulture);
            }
        }
        
        public static string MssqlAccountHeader {
            get {
                return ResourceManager.GetString("MssqlAccountHeader", resourceCulture);
            }
        }
        
        public static string MssqlAccountLabel {
            get {
                return ResourceManager.GetString("MssqlAccountLabel", resourceCulture);
            }
        }
        
        public static string MssqlAccountText {
            get {
                return ResourceManager.GetString("MssqlAccountText", resourceCulture);
            }
        }
        
        public static string MssqlButtonText {
            get {
                return ResourceManager.GetString("MssqlButtonText", resourceCulture);
            }
        }
        
        public static string MsSqlExitCode {
            get {
                return ResourceManager.GetString("MsSqlExitCode", resourceCulture);
            }
        }
        
        public static string MssqlInstalled {
            get {
                return ResourceManager.GetString("MssqlInstalled", resourceCulture);
            }
        }
        
        public static string MssqlLabel {
            get {
                return ResourceManager.GetString("MssqlLabel", resourceCulture);
            }
        }
        
        public static string MssqlLabelAdditional {
            get {
                return ResourceManager.GetString("MssqlLabelAdditional", resourceCulture);
            }
        }
        
        public static string MssqlManuals {
            get {
                return ResourceManager.GetString("MssqlManuals", resourceCulture);
            }
        }
        
        public static string MssqlNotInstalled {
            get {
                return ResourceManager.GetString("MssqlNotInstalled", resourceCulture);
            }
        }
        
        public static string MssqlPassword {
            get {
                return ResourceManager.GetString("MssqlPassword", resourceCulture);
            }
        }
        
        public static string MssqlPasswordDoNotMatch {
            get {
                return ResourceManager.GetString("MssqlPasswordDoNotMatch", resourceCulture);
            }
        }
        
        public static string MssqlPasswordIsEmpty {
            get {
                return ResourceManager.GetString("MssqlPasswordIsEmpty", resourceCulture);
            }
        }
        
        public static string MssqlPasswordValidation {
            get {
                return ResourceManager.GetString("MssqlPasswordValidation", resourceCulture);
            }
        }
        
        public static string MssqlRetypePassword {
            get {
                return ResourceManager.GetString("MssqlRetypePassword", resourceCulture);
            }
        }
        
        public static string MssqlText {
            get {
                return ResourceManager.GetString("MssqlText", resourceCulture);
            }
        }
        
        public static string NameOfNewShareFolder {
            get {
                return ResourceManager.GetString("NameOfNewShareFolder", resourceCulture);
            }
        }
        
        public static string NextButton {
            get {
                return ResourceManager.GetString("NextButton", resourceCulture);
            }
        }
        
        public static string NoMssqlDistrMessage {
            get {
                return ResourceManager.GetString("NoMssqlDistrMessage", resourceCulture);
            }
        }
        
        public static string NoPrivileged {
            get {
                return ResourceManager.GetString("NoPrivileged", resourceCulture);
            }
        }
        
        public static string OKButton {
            get {
                return ResourceManager.GetString("OKButton", resourceCulture);
            }
        }
        
        public static string OlderVersionSqlInstalled {
            get {
                return ResourceManager.GetString("OlderVersionSqlInstalled", resourceCulture);
            }
        }
        
        public static string OperationInstall {
            get {
                return ResourceManager.GetString("OperationInstall", resourceCulture);
            }
        }
        
        public static string OperationModify {
            get {
                return ResourceManager.GetString("OperationModify", resourceCulture);
            }
        }
        
        public static string OperationRepair {
            get {
                return ResourceManager.GetString("OperationRepair", resourceCulture);
            }
        }
        
        public static string OperationUninstall {
            get {
                return ResourceManager.GetString("OperationUninstall", resourceCulture);
            }
        }
        
        public static string OperationUpgrate {
            get {
                return ResourceManager.GetString("OperationUpgrate", resourceCulture);
            }
        }
        
        public static string OperatorProbeAdditionalDesc {
            get {
                return ResourceManager.GetString("OperatorProbeAdditionalDesc", resourceCulture);
            }
        }
        
        public static string OperatorProbeDescription {
            get {
                return ResourceManager.GetString("OperatorProbeDescription", resourceCulture);
            }
        }
        
        public static string OperatorProbeServerHost {
            get {
                return ResourceManager.GetString("OperatorProbeServerHost", resourceCulture);
            }
        }
        
        public static string OperatorProbeServerPort {
            get {
                return ResourceManager.GetString("OperatorProbeServerPort", resourceCulture);
            }
        }
        
        public static string OutOfDiskSpaceMessage {
            get {
                return ResourceManager.GetString("OutOfDiskSpaceMessage", resourceCulture);
            }
        }
        
        public static string PasswordLabel {
            get {
                return ResourceManager.GetString("PasswordLabel", resourceCulture);
            }
        }
        
        public static string PatchingProcess {
            get {
                return ResourceManager.GetString("PatchingProcess", resourceCulture);
            }
        }
        
        public static string Path {
            get {
                return ResourceManager.GetString("Path", resourceCulture);
            }
        }
        
        public static string PathError {
            get {
                return ResourceManager.GetString("PathError", resourceCulture);
            }
        }
        
        public static string PathShared {
            get {
                return ResourceManager.GetString("PathShared", resourceCulture);
            }
        }
        
        public static string PathValidation {
            get {
                return ResourceManager.GetString("PathValidation", resourceCulture);
            }
        }
        
        public static string PostProcessorServerAdditionalDesc {
            get {
                return ResourceManager.GetString("PostProcessorServerAdditionalDesc", resourceCulture);
            }
        }
        
        public static string Processing {
            get {
                return ResourceManager.GetString("Processing", resourceCulture);
            }
        }
        
        public static string Protocol {
            get {
                return ResourceManager.GetString("Protocol", resourceCulture);
            }
        }
        
        public static string RebootHeader {
            get {
                return ResourceManager.GetString("RebootHeader", resourceCulture);
            }
        }
        
        public static string Registration {
            get {
                return ResourceManager.GetString("Registration", resourceCulture);
            }
        }
        
        public static string RegistrationInfo {
            get {
                return ResourceManager.GetString("RegistrationInfo", resourceCulture);
            }
        }
        
        public static string RejectLicense {
            get {
                return ResourceManager.GetString("RejectLicense", resourceCulture);
            }
        }
        
        public static string RemotePath {
            get {
                return ResourceManager.GetString("RemotePath", resourceCulture);
            }
        }
        
        public static string RemotePathData {
            get {
                return ResourceManager.GetString("RemotePathData", resourceCulture);
            }
        }
        
        public static string RemoteStorage {
            get {
                return ResourceManager.GetString("RemoteStorage", resourceCulture);
            }
        }
        
        public static string RemoteStorageInfo {
            get {
                return ResourceManager.GetString("RemoteStorageInfo", resourceCulture);
            }
        }
        
        public static string Remove {
            get {
                return ResourceManager.GetString("Remove", resourceCulture);
            }
        }
        
        public static string RemoveQuestion {
            get {
                return ResourceManager.GetString("RemoveQuestion", resourceCulture);
            }
        }
        
        public static string RemoveText {
            get {
                return ResourceManager.GetString("RemoveText", resourceCulture);
            }
        }
        
        public static string Repair {
            get {
                return ResourceManager.GetString("Repair", resourceCulture);
            }
        }
        
        public static string RepairText {
            get {
                return ResourceManager.GetString("RepairText", resourceCulture);
            }
        }
        
        public static string ReportingServiceUrl {
            get {
                return ResourceManager.GetString("ReportingServiceUrl", resourceCulture);
            }
        }
        
        public static string ReportingServiceUrlExample {
            get {
                return ResourceManager.GetString("ReportingServiceUrlExample", resourceCulture);
            }
        }
        
        public static string ResetButton {
            get {
                return ResourceManager.GetString("ResetButton", resourceCulture);
            }
        }
        
        public static string ResetLaterButton {
            get {
                return ResourceManager.GetString("ResetLaterButton", resourceCulture);
            }
        }
        
        public static string ResetNowButton {
            get {
                return ResourceManager.GetString("ResetNowButton", resourceCulture);
            }
        }
        
        public static string ScoreCardsWarning {
            get {
                return ResourceManager.GetString("ScoreCardsWarning", resourceCulture);
            }
        }
        
        public static string Security {
            get {
                return ResourceManager.GetString("Security", resourceCulture);
            }
        }
        
        public static string SecurityInfo {
            get {
                return ResourceManager.GetString("SecurityInfo", resourceCulture);
            }
        }
        
        public static string Select {
            get {
                return ResourceManager.GetString("Select", resourceCulture);
            }
        }
        
        public static string StartHeader {
            get {
                return ResourceManager.GetString("StartHeader", resourceCulture);
            }
        }
        
        public static string StartParagraphFirst {
            get {
                return ResourceManager.GetString("StartParagraphFirst", resourceCulture);
            }
        }
        
        public static string StartParagraphFirstRemove {
            get {
                return ResourceManager.GetString("StartParagraphFirstRemove", resourceCulture);
            }
        }
        
        public static string StartParagraphFirstUpgrate {
            get {
                return ResourceManager.GetString("StartParagraphFirstUpgrate", resourceCulture);
            }
        }
        
        public static string StartParagraphSecond {
            get {
                return ResourceManager.GetString("StartParagraphSecond", resourceCulture);
            }
        }
        
        public static string StatusMonitorAdditionalDiscription {
            get {
                return ResourceManager.GetString("StatusMonitorAdditionalDiscription", resourceCulture);
            }
        }
        
        public static string StatusMonitorHeader {
            get {
                return ResourceManager.GetString("StatusMonitorHeader", resourceCulture);
            }
        }
        
        public static string StatusMonitorLabel {
            get {
                return ResourceManager.GetString("StatusMonitorLabel", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap RalmefenLogo {
            get {
                object obj = ResourceManager.GetObject("RalmefenLogo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string String {
            get {
                return ResourceManager.GetString("String", resourceCulture);
            }
        }
        
        public static string SystemLoginLabel {
            get {
                return ResourceManager.GetString("SystemLoginLabel", resourceCulture);
            }
        }
        
        public static string TAPIType1 {
            get {
                return ResourceManager.GetString("TAPIType1", resourceCulture);
            }
        }
        
        public static string TAPIType2 {
            get {
                return ResourceManager.GetString("TAPIType2", resourceCulture);
            }
        }
        
        public static string TAPITypeHeader {
            get {
                return ResourceManager.GetString("TAPITypeHeader", resourceCulture);
            }
        }
        
        public static string TAPITypeHeaderAdditional {
            get {
                return ResourceManager.GetString("TAPITypeHeaderAdditional", resourceCulture);
            }
        }
        
        public static string TAPITypeOfficeServLinkWarning {
            get {
                return ResourceManager.GetString("TAPITypeOfficeServLinkWarning", resourceCulture);
            }
        }
        
        public static string TAPITypeText {
            get {
                return ResourceManager.GetString("TAPITypeText", resourceCulture);
            }
        }
        
        public static string Uninstall {
            get {
                return ResourceManager.GetString("Uninstall", resourceCulture);
            }
        }
        
        public static string UninstallProcess {
            get {
                return ResourceManager.GetString("UninstallProcess", resourceCulture);
            }
        }
        
        public static string Upgrate {
            get {
                return ResourceManager.GetString("Upgrate", resourceCulture);
            }
        }
        
        public static string UseLocalMssql {
            get {
                return ResourceManager.GetString("UseLocalMssql", resourceCulture);
            }
        }
        
        public static string UseNetHasp {
            get {
                return ResourceManager.GetString("UseNetHasp", resourceCulture);
            }
        }
        
        public static string UserLabel {
            get {
                return ResourceManager.GetString("UserLabel", resourceCulture);
            }
        }
        
        public static string WarnAboutBackup {
            get {
                return ResourceManager.GetString("WarnAboutBackup", resourceCulture);
            }
        }
        
        public static string WebClientConfiguration {
            get {
                return ResourceManager.GetString("WebClientConfiguration", resourceCulture);
            }
        }
    }
}
