/*
 * Drives the first wizard page. It shows the install, removal or upgrade text, the target folder,
 * the license state and the disk-space needs, and it decides whether Next is enabled.
 * CheckNextActivity is the central gate. It runs at construction, on path or license changes, on
 * any ControlsProcessor property change and again when Next is pressed. Each time it recomputes
 * free space, the engine's launch condition and the running programs before setting IsNextEnabled
 * on the shared InstallationViewModel. Most values live in the bootstrapper engine's string
 * variables, chiefly MbaInstallPath, which is read and written directly. When Next succeeds for a
 * fresh install, a usable Word installation is also required if a Transcriber component is
 * included, and failing that can cancel the whole setup.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Microsoft.Win32;
using ProductInstallator.Commands;
using ProductInstallator.Helpers;
using ProductInstallator.Properties;
using ProductInstallator.WorkFlow;
using ProductInstallator.Wnds;
using RALMEFEN.Utils;
using System.Collections.ObjectModel;

namespace ProductInstallator.ViewModel
{
    public class StartViewModel : BaseUCViewModel
    {
        private string m_firstInfo = string.Empty;
        private string m_welcomeInfo = string.Empty;
        /// <summary>
        /// Static, so the accepted state is shared by every StartViewModel and survives if the page
        /// is built again, for example after going Back and returning.
        /// </summary>
        private static bool m_isLicenseAccepted;
        private System.Windows.Visibility m_installCtrlVis;
        private System.Windows.Visibility m_installPathVis;
        private System.Windows.Visibility m_licenseNotAcceptedMessageVisibility;
        /// <summary>
        /// Package and cache sizes are in bytes and are read once in the constructor; every space
        /// check and GB string derives from them.
        /// </summary>
        private Int64 packageSize;
        private Int64 cacheSize;
        private System.Windows.Visibility m_notEnoughSpaceMessageVisibility;
        private System.Windows.Visibility m_notEnoughSpaceOnSystemVolumeMessageVisibility;
        private string m_productVersion;
        private System.Windows.Visibility m_upgradeInfoVisibility = System.Windows.Visibility.Collapsed;
        /// <summary>
        /// Holds the result of the last ProgramsAreRunning call made by CheckNextActivity; DoNext
        /// uses it to show the close-programs hint.
        /// </summary>
        private bool programsAreRunning = false;

        /// <summary>
        /// Filled by ProgramsAreRunning with the names shown to the user; the same instance is
        /// cleared and refilled, so bindings keep pointing at it.
        /// </summary>
        ObservableCollection<string> programsToClose = new ObservableCollection<string>();

        private string m_notEnoughSpaceMessage;
        private bool m_isSpaceEnough;
        private System.Windows.Visibility m_closeProgramsTextVisibility = System.Windows.Visibility.Collapsed;
        private DelegateCommand m_linkCommand;
        private DelegateCommand m_browseFolderCommand;

        /// <summary>
        /// Initializes a new instance of the StartViewModel class.
        /// </summary>
        public StartViewModel()
            : base(null)
        {
            CheckNextActivity();
        }

        public StartViewModel(InstallationViewModel _instVM)
            : base(_instVM)
        {
            // These handlers stay attached until Unsubscribe runs from DoNext or DoBack, so the
            // page reacts to Next and Back only while it is current.
            this.m_InstallationVM.DoNext += this.m_InstallationVM_DoNext;
            this.m_InstallationVM.DoBack += this.m_InstallationVM_DoBack;
            // Any ControlsProcessor property change reruns CheckNextActivity, whatever the
            // property name.
            ControlsProcessor.Instance.PropertyChanged += this.IsUninstall_PropertyChanged;

            // Sizes must be loaded before CheckNextActivity, because CheckAvailableSpace compares
            // them with the free disk space.
            packageSize = BAProcessor.Instance.GetPackageSize();
            cacheSize = BAProcessor.Instance.GetCacheSize();

            CheckNextActivity();

            // Both error messages start hidden and become visible only after a failed Next press.
            LicenseNotAcceptedMessageVisibility = System.Windows.Visibility.Hidden;

            NotEnoughSpaceMessageVisibility = System.Windows.Visibility.Hidden;

            m_productVersion = StringHelper.TrimRevision(BAProcessor.Instance.GetProductVersion());

            if (ControlsProcessor.Instance.InstallAction == ControlsProcessor.Action.Upgrade)
            {
                UpgradeInfoVisibility = System.Windows.Visibility.Visible;

                // For an upgrade, the install folder comes from the existing product path: its
                // parent directory becomes MbaInstallPath, so C:\Apps\Product yields C:\Apps.
                if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaProductInstallPath"))
                {
                    string productPath = BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaProductInstallPath"];
                    DirectoryInfo info = new DirectoryInfo(productPath);
                    BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaInstallPath"] = info.Parent.FullName;
                }
            }
        }

        #region Properties
        /// <summary>
        /// The getter derives visibility from ControlsProcessor on each read; the setter only
        /// raises the notification so bindings re-read it.
        /// </summary>
        public System.Windows.Visibility InstallCtrlVis
        {
            get
            {
                // Path controls are hidden when the product is already installed or being
                // upgraded.
                if ((ControlsProcessor.Instance.IsInstalled) || (ControlsProcessor.Instance.InstallAction == ControlsProcessor.Action.Upgrade))
                    return System.Windows.Visibility.Collapsed;
                return System.Windows.Visibility.Visible;
            }
            set
            {
                m_installCtrlVis = value;
                this.NotifyPropertyChanged("InstallCtrlVis");
            }
        }

        public System.Windows.Visibility InstallPathVis
        {
            get
            {
                // Visible only when the install controls are visible and a path is set;
                // ValidatePath treats a hidden path as valid without checks.
                if ((InstallCtrlVis.Equals(System.Windows.Visibility.Collapsed)) || (string.IsNullOrEmpty(InstallPath)))
                    return System.Windows.Visibility.Collapsed;
                return System.Windows.Visibility.Visible;
            }
            set
            {
                m_installPathVis = value;
                this.NotifyPropertyChanged("InstallPathVis");
            }
        }

        public System.Windows.Visibility WarnAboutBackupVis
        {
            get
            {
                // Shown only for an upgrade and only when WarnAboutBackup produced text.
                if (!string.IsNullOrEmpty(WarnAboutBackup) && ControlsProcessor.Instance.InstallAction == ControlsProcessor.Action.Upgrade)
                    return System.Windows.Visibility.Visible;
                else
                    return System.Windows.Visibility.Collapsed;
            }
            set
            { }
        }

        public string WarnAboutBackup
        {
            get
            {
                // The warning needs both the engine variable MbaWarnAboutBackup to exist and the
                // RalmefenAsrArchive uninstall key to be found.
                if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaWarnAboutBackup")
                    && this.AsrInstalled())
                    return Properties.Resources.WarnAboutBackup;
                else
                    return string.Empty;
            }
            set
            { }
        }

        private bool AsrInstalled()
        {
            // Both registry views are checked so the key is found whether it sits under the 64-bit
            // or the 32-bit view; each key returned is disposed here.
            using (RegistryKey key64 = AsrInstalledView(RegistryView.Registry64))
            using (RegistryKey key32 = AsrInstalledView(RegistryView.Registry32))
                return key64 != null || key32 != null;
        }

        private RegistryKey AsrInstalledView(RegistryView regView)
        {
            // Returns null when the subkey is absent; the returned key is a separate handle that
            // stays open after the base key is disposed, so the caller disposes it.
            using (RegistryKey localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, regView))
                return localMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\RalmefenAsrArchive");
        }
                
        public string First
        {
            get
            {
                string dialogType = string.Empty;
                // Any action other than the three listed falls back to the install paragraph.
                switch (ControlsProcessor.Instance.InstallAction)
                {
                    case ControlsProcessor.Action.Install:
                        dialogType = Properties.Resources.StartParagraphFirst;
                        break;
                    case ControlsProcessor.Action.Remove:
                        dialogType = Properties.Resources.StartParagraphFirstRemove;
                        break;
                    case ControlsProcessor.Action.Upgrade:
                        dialogType = Properties.Resources.StartParagraphFirstUpgrate;
                        break;
                    default:
                        dialogType = Properties.Resources.StartParagraphFirst;
                        break;
                }

                // The common paragraph is always appended after one space; the compound assignment
                // only changes the local.
                return dialogType += (" " + Properties.Resources.FirstParagraphCommon);
            }
            set
            {
                m_firstInfo = value;
                this.NotifyPropertyChanged("First");
            }
        }
        public string Welcome
        {
            get
            {
                return Properties.Resources.StartHeader;
            }
            set
            {
                m_welcomeInfo = value;
                this.NotifyPropertyChanged("Welcome");
            }
        }

        public string InstallPath
        {
            get
            {
                // FormatString expands variable references inside the stored value, so the bound
                // text is the resolved path; an absent variable gives an empty string.
                if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaInstallPath"))
                {
                    return BAProcessor.Instance.Bootstrapper.Engine.FormatString(
                        BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaInstallPath"]);
                }
                return string.Empty;
            }
            set
            {
                // The raw value is stored unexpanded; setting it revalidates Next because the path
                // affects both validity and the free-space check.
                BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaInstallPath"] = value;
                this.NotifyPropertyChanged("InstallPath");
                CheckNextActivity();
            }
        }

        /// <summary>
        /// Changing acceptance rechecks Next and hides the not-accepted warning, which DoNext shows
        /// again if Next is pressed without acceptance.
        /// </summary>
        public bool IsLicenseAccepted { get { return m_isLicenseAccepted; } set { m_isLicenseAccepted = value; this.NotifyPropertyChanged("IsLicenseAccepted"); CheckNextActivity();
            this.LicenseNotAcceptedMessageVisibility = System.Windows.Visibility.Hidden;
            } }

        public System.Windows.Visibility NotEnoughSpaceMessageVisibility
        {
            get { return m_notEnoughSpaceMessageVisibility; }
            set
            {
                m_notEnoughSpaceMessageVisibility = value;
                this.NotifyPropertyChanged("NotEnoughSpaceMessageVisibility");
            }
        }

        public System.Windows.Visibility NotEnoughSpaceOnSystemVolumeMessageVisibility
        {
            get { return m_notEnoughSpaceOnSystemVolumeMessageVisibility; }
            set
            {
                m_notEnoughSpaceOnSystemVolumeMessageVisibility = value;
                this.NotifyPropertyChanged("NotEnoughSpaceOnSystemVolumeMessageVisibility");
            }
        }

        public System.Windows.Visibility LicenseNotAcceptedMessageVisibility
        {
            get { return m_licenseNotAcceptedMessageVisibility; }
            set
            {
                m_licenseNotAcceptedMessageVisibility = value;
                this.NotifyPropertyChanged("LicenseNotAcceptedMessageVisibility");
            }
        }

        public Int64 PackageSize
        {
            get { return packageSize; }
        }

        public string PackageSizeInGB
        {
            get
            {
                // Bytes to GiB with one decimal: 3221225472 bytes gives 3.0; the decimal separator
                // follows the current culture.
                double bytes = (double)PackageSize / 1024 / 1024 / 1024;
                String rounded = bytes.ToString("0.0");
                return rounded;
            }
        }

        public Int64 CacheSize
        {
            get { return cacheSize; }
        }

        public string CacheSizeInGB
        {
            get
            {
                // Cache size is doubled to match the system-drive requirement in
                // CheckAvailableSpace, so a 1 GiB cache shows as 2.0.
                double bytes = (double)CacheSize * 2 / 1024 / 1024 / 1024;
                String rounded = bytes.ToString("0.0");
                return rounded;
            }
        }

        public string WholeSizeInGB
        {
            get
            {
                // Cache plus package, not doubled, matching the check used when installing on the
                // system drive: 1 GiB and 3 GiB give 4.0.
                double bytes = (double)(CacheSize + PackageSize) / 1024 / 1024 / 1024;
                String rounded = bytes.ToString("0.0");
                return rounded;
            }
        }

        /// <summary>
        /// Set only by CheckAvailableSpace; the setter raises no change notification.
        /// </summary>
        public bool IsSpaceEnough
        {
            get { return m_isSpaceEnough; }
            set
            {
                m_isSpaceEnough = value;
            }
        }

        public bool IsInstallingOnSystemVolume
        {
            get
            {
                // Only drive roots are compared, ignoring case: c:\Apps and C:\Windows\system32
                // both have root C:\, so the result is true, while D:\Apps gives false.
                return !string.IsNullOrEmpty(InstallPath) && string.Equals(Path.GetPathRoot(InstallPath),
                    Path.GetPathRoot(Environment.SystemDirectory),
                    StringComparison.OrdinalIgnoreCase);
            }
        }

        public string ProductVersion
        {
            get
            {
                return m_productVersion;
            }
        }

        public System.Windows.Visibility UpgradeInfoVisibility
        {
            get { return m_upgradeInfoVisibility; }
            set { m_upgradeInfoVisibility = value; }
        }

        public ObservableCollection<string> ProgramsToClose { get { return programsToClose; } }

        public System.Windows.Visibility CloseProgramsTextVisibility
        {
            get { return m_closeProgramsTextVisibility; }
            set
            {
                m_closeProgramsTextVisibility = value;
                this.NotifyPropertyChanged("CloseProgramsTextVisibility");
            }
        }
        #endregion

        #region Commands

        public string ProductName
        {
            get { return BAProcessor.Instance.ProductTitle; }
        }

        public System.Windows.Input.ICommand BrowseFolderCommand
        {
            get
            {
                // Created lazily on first read and reused for every later binding.
                if (m_browseFolderCommand == null)
                    m_browseFolderCommand = new DelegateCommand(BrowseFolder);
                return m_browseFolderCommand;
            }
        }

        public string NotEnoughSpaceMessage
        {
            get { return m_notEnoughSpaceMessage; }
            set
            {
                m_notEnoughSpaceMessage = value;
                this.NotifyPropertyChanged("NotEnoughSpaceMessage");
            }
        }

        public ICommand LinkCommand
        {
            get
            {
                if (m_linkCommand == null)
                    m_linkCommand = new DelegateCommand(OpenLicense);
                return m_linkCommand;
            }
        }

        private void OpenLicense()
        {
            // OpenRtfFile reports failure by returning false, which shows an error box instead.
            if (!FileDialogManager.OpenRtfFile(BAProcessor.Instance.License))
            {
                System.Windows.MessageBox.Show(Properties.Resources.ErrorLicense, "",
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }

        private void BrowseFolder()
        {
            string folder = FileDialogManager.GetFolderName(string.Empty);
            // An empty or whitespace result, such as from a cancelled dialog, leaves the path
            // unchanged; otherwise the InstallPath setter revalidates Next.
            if (!string.IsNullOrWhiteSpace(folder))
            {
                this.InstallPath = folder;
            }
        }

        #endregion
     
        /// <summary>
        /// Handles Next: returning true lets the wizard move on and detaches this page, while false
        /// keeps it here.
        /// </summary>
        private bool m_InstallationVM_DoNext()
        {
            
            try
            {
                // For a product not yet installed, the gate is recomputed first so that changes
                // outside the tracked events are picked up.
                if (!ControlsProcessor.Instance.IsInstalled)
                {
                    CheckNextActivity();
                    if (m_InstallationVM.IsNextEnabled)
                    {
                        // Word is checked only after everything else passes; a rejected Word check
                        // cancels the bootstrapper, sets CancelInstall and shuts down the UI
                        // dispatcher.
                        if (!CheckWord())
                        {
                            BAProcessor.Instance.Cancel();
                            ControlsProcessor.Instance.CancelInstall = true;
                            CustomBA.BootstrapperDispatcher.InvokeShutdown();
                            return false;
                        }
                        Log.Instance.Information("StartViewModel.m_InstallationVM_DoNext(): Product install path = '{0}'", this.InstallPath);
                        this.Unsubscribe();
                        return true;
                    }

                    // Next is disabled at this point, so each reason that applies is made visible.
                    if (!IsLicenseAccepted)
                    {
                        LicenseNotAcceptedMessageVisibility = System.Windows.Visibility.Visible;
                    }

                    if (!IsSpaceEnough)
                    {
                        NotEnoughSpaceMessageVisibility = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        NotEnoughSpaceMessageVisibility = System.Windows.Visibility.Hidden;
                    }

                    if (programsAreRunning)
                    {
                        CloseProgramsTextVisibility = System.Windows.Visibility.Visible;
                    }

                    return false;
                }
                else
                {
                    // Already installed: no path, license or space checks are applied on this
                    // branch.
                    Log.Instance.Information("StartViewModel.m_InstallationVM_DoNext(): Product Uninstallation started'");
                    this.Unsubscribe();
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged, and the page stays because of the false returned below.
                Log.Instance.Exception(ex);
            }
            return false;
        }

        private bool ValidatePath(string installPath, bool createDir)
        {
            try
            {
                // A hidden path was not chosen by the user, so it passes without further checks.
                if (this.InstallPathVis.Equals(System.Windows.Visibility.Collapsed))
                {
                    return true;
                }

                // Relative paths such as Apps\Product are rejected.
                if (!Path.IsPathRooted(installPath))
                {
                    return false;
                }

                #region InvalidPathCheck
                // A path with Cyrillic letters or any character outside the listed set, such as
                // the comma in D:\Apps,Test, is rejected only when MbaDisallowCyrrilicPath equals
                // true ignoring case; otherwise it passes.
                if (System.Text.RegularExpressions.Regex.IsMatch(installPath, @"\p{IsCyrillic}") ||
                    System.Text.RegularExpressions.Regex.IsMatch(installPath, @"[^a-zA-Z0-9'~\\.&@:?!()$#\-^ ]"))
                {
                    if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaDisallowCyrrilicPath")
                        && BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaDisallowCyrrilicPath"].ToLower().Equals("true"))
                        return false;
                }
                #endregion

                // When asked, the folder is created and write access is probed with a temp file
                // deleted on close; any failure throws into the catch and yields false.
                // CheckNextActivity passes false, so its checks never write to disk.
                if (createDir)
                {
                    if (!(Directory.Exists(installPath)))
                        Directory.CreateDirectory(installPath);

                    using (File.Create(Path.Combine(installPath, "tempaccess.test"), 1, FileOptions.DeleteOnClose))
                    { }

                }

                // A valid path with enough space clears any earlier space warning.
                if (IsSpaceEnough)
                {
                    NotEnoughSpaceMessageVisibility = System.Windows.Visibility.Hidden;
                }

               
                return true;
            }
            catch(Exception ex)
            {
                // Errors from directory creation or the probe file land here and make the path
                // invalid.
                Log.Instance.Exception(ex).Error("ValidatePath () ");
            }
            return false;
        }

        private void Unsubscribe()
        {
            // Removes every handler the constructor added, so a page that was left no longer
            // reacts to Next, Back or ControlsProcessor changes.
            this.m_InstallationVM.DoNext -= this.m_InstallationVM_DoNext;
            this.m_InstallationVM.DoBack -= this.m_InstallationVM_DoBack;         
            ControlsProcessor.Instance.PropertyChanged -= this.IsUninstall_PropertyChanged;
        }

        /// <summary>
        /// Leaving by Back only detaches; nothing is validated.
        /// </summary>
        private void m_InstallationVM_DoBack()
        {
            Unsubscribe();
        }

        void IsUninstall_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.CheckNextActivity();
        }

        /// <summary>
        /// Central gate for Next: it refreshes disk space, then requires one of four cases before
        /// further checks, and every path through it sets IsNextEnabled.
        /// </summary>
        private void CheckNextActivity()
        {
            CheckAvailableSpace();

            // Passes when the license is accepted and the path is valid, when the product is
            // installed, for an upgrade with an accepted license, or with an accepted license and
            // a hidden path. Installed products bypass the license.
            if (((this.IsLicenseAccepted) && ValidatePath(this.InstallPath, false)) ||
                 ((ControlsProcessor.Instance.IsInstalled) || (ControlsProcessor.Instance.InstallAction == ControlsProcessor.Action.Upgrade && IsLicenseAccepted)) ||
                 IsLicenseAccepted && InstallPathVis.Equals(System.Windows.Visibility.Collapsed)
                )
            {
                // The engine evaluates MbaLaunchCondition; when it is false, a message is shown
                // and Next is disabled before the space and program checks run.
                if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaLaunchCondition"))
                {
                    string launchCondition = BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaLaunchCondition"];
                    if (!BAProcessor.Instance.Bootstrapper.Engine.EvaluateCondition(launchCondition))
                    {
                        string launchConditionMessage = "You have to meet all required conditions. Please check manuals for possible explanation";
                        // The message is chosen by MbaLang: ru and es read their own variables and
                        // any other value reads the En variable; if the matching variable is
                        // missing, the built-in English text stays.
                        switch (BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaLang"])
                        {
                            case "ru":
                                if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaLaunchConditionMessageRu"))
                                    launchConditionMessage = BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaLaunchConditionMessageRu"];
                                break;
                            case "es":
                                if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaLaunchConditionMessageEs"))
                                    launchConditionMessage = BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaLaunchConditionMessageEs"];
                                break;
                            default:
                                if (BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaLaunchConditionMessageEn"))
                                    launchConditionMessage = BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaLaunchConditionMessageEn"];
                                break;
                        }
                        System.Windows.MessageBox.Show(launchConditionMessage, Resources.MessageBox_Error_Title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                        m_InstallationVM.IsNextEnabled = false;
                        return;
                    }
                }

                // Lack of space blocks Next only for install and upgrade; removal ignores it.
                if (!IsSpaceEnough 
                    && (ControlsProcessor.Instance.InstallAction == ControlsProcessor.Action.Install || ControlsProcessor.Instance.InstallAction == ControlsProcessor.Action.Upgrade))
                {
                    m_InstallationVM.IsNextEnabled = false;
                    return;
                }

                // Rechecked on every pass, so closing Word or the app and triggering another check
                // re-enables Next.
                programsAreRunning = ProgramsAreRunning();

                if (programsAreRunning)
                {
                    m_InstallationVM.IsNextEnabled = false;
                    CloseProgramsTextVisibility = System.Windows.Visibility.Visible;
                    return;
                }
                else
                {
                    CloseProgramsTextVisibility = System.Windows.Visibility.Collapsed;
                }

                m_InstallationVM.IsNextEnabled = true;
                return;
            }
            // None of the four cases held.
            m_InstallationVM.IsNextEnabled = false;
        }

        private bool ProgramsAreRunning()
        {
            // The list is rebuilt from scratch on each call; the Contains checks keep a name from
            // being added twice.
            programsToClose.Clear();

            // Word counts only when a Transcriber component is part of the set; a running Word is
            // otherwise ignored.
            if (this.TranscriberIsInComponents() && this.WordIsRunning())
            {
                if (!programsToClose.Contains("Microsoft Word"))
                    programsToClose.Add("Microsoft Word");
            }

            if (this.DictationAppIsRunning())
            {
                // A running DictationApp process is listed under the product title.
                string productName = BAProcessor.Instance.ProductTitle;
                if (!programsToClose.Contains(productName))
                    programsToClose.Add(productName);
            }

            this.NotifyPropertyChanged("ProgramsToClose");
            return programsToClose.Count > 0;
        }

        private bool TranscriberIsInComponents()
        {
            // True when either the 32-bit or the 64-bit Transcriber component is present.
            return ComponentsProcessor.Instance.Contains("Transcriber_x86")
                || ComponentsProcessor.Instance.Contains("Transcriber_x64");
        }

        private bool WordIsRunning()
        {
            // Process names exclude the .exe extension, and any one matching process counts.
            Process[] targetProcess = Process.GetProcessesByName("WINWORD");
            bool result = (targetProcess.Length != 0);
            return result;
        }

        private bool DictationAppIsRunning()
        {
            Process[] targetProcess = Process.GetProcessesByName("DictationApp");
            bool result = (targetProcess.Length != 0);
            return result;
        }

        private bool FoundValidWord()
        {
            // Without the Word interop assembly, no registry lookup runs and the result is false.
            bool wordInteropFound = FoundMicrosoftOfficeInteropWord();
            if (!wordInteropFound)
            {
                Log.Instance.Warning("Word Interop Not Found!");
                return false;
            }

            // Office 14.0, 15.0 and 16.0 are looked up in the 32-bit registry view, and any hit
            // sets MbaWord86 to 1 for the engine. These variables are only ever set to 1 here.
            bool wordVersion14Found = WordIsValid("14.0");
            bool wordVersion15Found = WordIsValid("15.0");
            bool wordVersion16Found = WordIsValid("16.0");

            if (wordVersion14Found || wordVersion15Found || wordVersion16Found)
            {
                BAProcessor.Instance.Bootstrapper.Engine.NumericVariables["MbaWord86"] = 1;
            }

            // The same three versions in the 64-bit view set MbaWord64.
            bool wordVersion14Found64 = WordIsValid("14.0", true);
            bool wordVersion15Found64 = WordIsValid("15.0", true);
            bool wordVersion16Found64 = WordIsValid("16.0", true);

            if (wordVersion14Found64 || wordVersion15Found64 || wordVersion16Found64)
            {
                BAProcessor.Instance.Bootstrapper.Engine.NumericVariables["MbaWord64"] = 1;
            }

            // The overall result is true when any of the six lookups succeeded.
            if (!(wordVersion14Found || wordVersion15Found || wordVersion16Found || wordVersion14Found64 || wordVersion15Found64))
            {
                return (wordVersion16Found64);
            }
            return true;
        }

        private bool FoundMicrosoftOfficeInteropWord()
        {
            // The interop is searched for as GAC folders for versions 14 and 15, plus a load by
            // strong name.
            bool office14Found = Directory.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows),
                @"assembly\GAC_MSIL\Microsoft.Office.Interop.Word\14.0.0.0__71e9bce111e9429c"));

            bool office15Found = Directory.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows),
                @"assembly\GAC_MSIL\Microsoft.Office.Interop.Word\15.0.0.0__71e9bce111e9429c"));

            bool office16Found = false;
            try
            {
                // A failed load throws; the exception is swallowed and the flag stays false.
                Assembly officeAssembly = Assembly.Load("Microsoft.Office.Interop.Word, Version=14.0.0.0, Culture=neutral, PublicKeyToken=71e9bce111e9429c, processorArchitecture=MSIL");
                office16Found = officeAssembly != null;
            }
            catch (Exception)
            {} 

            // True if any of the three checks found the assembly.
            if (!(office14Found || office15Found))
            {
                return (office16Found);
            }
            return true;
        }

        // found valid version of Word for Transcribe
        private bool WordIsValid(string officeRegistryVersion, bool x64 = false)
        {
            // Example: 16.0 with x64 reads SOFTWARE\Microsoft\Office\16.0\Word\InstallRoot in the
            // 64-bit view of HKLM.
            RegistryView regView = x64 ? RegistryView.Registry64 : RegistryView.Registry32;

            RegistryKey localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, regView);
            RegistryKey installRoot = localKey.OpenSubKey(String.Format(@"SOFTWARE\Microsoft\Office\{0}\Word\InstallRoot", officeRegistryVersion));

            string pathWordValue = null;

            // A missing key or a missing Path value means that version is treated as not
            // installed.
            if (installRoot == null)
                return false;

            pathWordValue = (string)installRoot.GetValue("Path");

            if (pathWordValue == null)
                return false;

            // The registry value must also point to a folder that holds WinWord.exe.
            bool fileFound = File.Exists(Path.Combine(pathWordValue, "WinWord.exe"));
            if (!fileFound)
                return false;

            return true;
        }

        private bool CheckWord()
        {
            try
            {
                // Word matters only for Transcriber; without that component the check passes.
                if (!TranscriberIsInComponents())
                {
                    return true;
                }

                bool found = FoundValidWord();
                if (found)
                {
                    return true;
                }
                else
                {
                    // With no usable Word, the modal WndWordIssue decides: only a true
                    // DialogResult lets setup continue, and closing it or answering false gives
                    // false.
                    WndWordIssue wordIssueWnd = new WndWordIssue();

                    wordIssueWnd.ShowDialog();

                    if (wordIssueWnd.DialogResult.HasValue && wordIssueWnd.DialogResult.Value == true)
                        return true;
                }
                return false;
            }
            catch(Exception ex)
            {
                Log.Instance.Exception(ex);
                // Errors during the check are logged and do not stop setup.
                return true;
            }
        }

        private void CheckAvailableSpace()
        {
            // Free space is read from the drive holding the system directory; when installing
            // elsewhere, that drive needs twice CacheSize.
            var systemVolumeAvailableSpace = new DriveInfo(Path.GetPathRoot(Environment.SystemDirectory)).AvailableFreeSpace;
            var cacheVolumeEnoughSpace = CacheSize * 2 < systemVolumeAvailableSpace;

            // Defaults to the maximum so the product-drive check passes when the install root
            // cannot be read.
            var installVolumeAvailableSpace = long.MaxValue;
            try
            {
                installVolumeAvailableSpace = new DriveInfo(Path.GetPathRoot(InstallPath)).AvailableFreeSpace;
            }
            catch (ArgumentException)
            {
                // путь не задан (удаление) или ведёт в сетевую папку: места на его томе не узнать, оно не проверяется
            }
            // Comparisons are strict: free space exactly equal to the need counts as too little.
            var productVolumeEnoughSpace = PackageSize < installVolumeAvailableSpace;

            // On the system drive, package and cache are summed once, not doubled. With a 1 GiB
            // cache and a 3 GiB package, 5 GiB free is enough, but 4 GiB is not, and the message
            // then shows WholeSizeInGB as 4.0.
            if(IsInstallingOnSystemVolume)
            {
                //Installation on the system volume directly
                var enoughSpace = CacheSize + PackageSize < systemVolumeAvailableSpace;

                if(enoughSpace)
                {
                    IsSpaceEnough = true;
                }
                else
                {
                    IsSpaceEnough = false;
                    NotEnoughSpaceMessage = string.Format("Необходимо {0} ГБ свободного пространства на диске C:\\", WholeSizeInGB);
                }

                return;
            }
            
            // Installation on other volume
            if (cacheVolumeEnoughSpace)
            {
                if (productVolumeEnoughSpace)
                {
                    IsSpaceEnough = true;
                    return;
                }
            }

            // Reached when either drive requirement fails; the message names only what is short.
            IsSpaceEnough = false;
            if (cacheVolumeEnoughSpace && !productVolumeEnoughSpace)
            {
                // Only the install drive is short, so the message asks for the package size.
                NotEnoughSpaceMessage = string.Format("Необходимо {0} ГБ свободного пространства на выбранном разделе", PackageSizeInGB);
                return;
            }
            if (!cacheVolumeEnoughSpace)
            {
                if (productVolumeEnoughSpace)
                {
                    // Only the system drive is short, so the message asks for the doubled cache: a
                    // 2 GiB cache against 3 GiB free asks for 4.0.
                    NotEnoughSpaceMessage = string.Format("Необходимо {0} ГБ свободного пространства на диске C:\\", CacheSizeInGB);
                    return;
                }
            }
            // Both drives are short, so the message names both amounts.
            NotEnoughSpaceMessage = string.Format("Необходимо {0} ГБ свободного пространства на выбранном разделе и {1} ГБ на диске C:\\", PackageSizeInGB, CacheSizeInGB);
            return;
        }
    }
}
