/*
 * Holds the license and update state shown in the about view as one lazily created observable
 * object, and runs license reminders, activation, the update check and the system-info export.
 * UpdateProtectionData loads two protection records: the license properties read _data, while the
 * update label and expiry flag read _updateData. ResetUpdatesInfo reloads both records and
 * recomputes IsUpdateExpired, and CheckUpdates relies on that flag to skip the server query.
 * TryActivate restarts the app when activation leaves RequiresRestart set. TryNotify and Notify
 * set NeedsShutdown when activation is declined or no license seat is free; this class only
 * records that flag.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using DictationApp.Activation;
using System.IO;
using System.Threading;
using DictationApp.SystemInformation;


using DictationUtils;
using Obtano.Service;

using log4net;
using FenvoTix;
using WsCommands;
using WsClient;
using WsServer;
using Ionic.Zip;
using Enumerable = System.Linq.Enumerable;
using Microsoft.Win32;
using Hardcodet.Wpf.TaskbarNotification;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using VocoProjectResources;

namespace DictationApp.Helpers
{
    public class AboutDataHelper : ObservableObject
    {
        /// <summary>
        /// Reminder kinds passed to Notify; the two expiry kinds are also recorded in
        /// _notifyHistory so each is shown only once.
        /// </summary>
        private enum NotificationType
        {
            NoFreeLicense,
            SoonExpire,
            TrialSoonExpire
        }

        private bool _isUpdateExpired;
        private static readonly ILog _logger = LogManager.GetLogger(typeof(AboutDataHelper));

        private static AboutDataHelper _instance;

        /// <summary>
        /// _data describes the product license and _updateData the free-updates entitlement; both
        /// stay null until UpdateProtectionData runs.
        /// </summary>
        private ProtectionData _data;
        private ProtectionData _updateData;

        /// <summary>
        /// The two static commands wrap static methods and are created once per process;
        /// GetSystemInfoCommand is built in the instance constructor because GetSystemInfo is an
        /// instance method.
        /// </summary>
        static AboutDataHelper()
        {
            ActivateCommand = new RelayCommand(Activate);
            CheckUpdatesCommand = new RelayCommand(CheckUpdates);
        }

        private AboutDataHelper()
        {
            GetSystemInfoCommand = new RelayCommand(GetSystemInfo);
        }

        public static AboutDataHelper Instance
        {
            get
            {
                return _instance ?? (_instance = new AboutDataHelper());
            }
        }

        public string Version
        {
            get
            {
                // Four-part version of the assembly found by FindExecutableAssembly, or null when
                // no such assembly is found.
                var asm = AppHelper.FindExecutableAssembly();
                return asm == null ? null : asm.GetName().Version.ToString();
            }
        }

        public bool IsTrialExpired
        {
            get
            {
                // True only for a trial with no days left, e.g. DaysLeft 0 or -3; every license
                // flag reports false before data is loaded and while RequiresRestart is set.
                return _data == null ? false : (!RequiresRestart && IsTrial && !(_data.m_DaysLeft > 0));
            }
        }

        public bool IsTrialNotExpired
        {
            get
            {
                return _data == null ? false : (!RequiresRestart && IsTrial && _data.m_DaysLeft > 0);
            }
        }

        public bool IsTrial
        {
            get
            {
                return _data == null ? false : !RequiresRestart && (_data.m_LicenseType == ProtectionData.ProtectionLicenseType.PLT_TRIAL);
            }
        }

        public bool IsHome
        {
            get
            {
                return _data == null ? false : !RequiresRestart && (_data.m_LicenseType == ProtectionData.ProtectionLicenseType.PLT_EXPIRATION);
            }
        }

        public bool IsPerpetual
        {
            get
            {
                return _data == null ? false : (!RequiresRestart && _data.m_LicenseType == ProtectionData.ProtectionLicenseType.PLT_PERPETUAL);
            }
        }

        public int DaysLeft
        {
            get
            {
                return _data == null ? 0 : _data.m_DaysLeft;
            }
        }

        public string LicenseType
        {
            get
            {
                if (_data == null)
                {
                    return null;
                }

                // Maps the license kind to its display text; any other kind falls through to the
                // final text.
                switch (_data.m_LicenseType)
                {
                    case ProtectionData.ProtectionLicenseType.PLT_PERPETUAL:
                        return "постоянная";

                    case ProtectionData.ProtectionLicenseType.PLT_TRIAL:
                        return "пробная";

                    case ProtectionData.ProtectionLicenseType.PLT_EXPIRATION:
                        return "домашняя";
                }

                return "нет";
            }
        }

        public string ActivationCount
        {
            get
            {
                // Shown as captured/total, e.g. 2 of 5 licenses captured gives "2/5".
                return _data == null ? null : String.Format("{0}/{1}", _data.m_CountOfCapturedLicenses, _data.m_CountOfLicenses);
            }
        }

        private bool _requiresRestart;

        /// <summary>
        /// Not set in this class; TryActivate reads it after the activation dialog closes, and
        /// every license flag reports false while it is true.
        /// </summary>
        public bool RequiresRestart
        {
            get
            {
                return _requiresRestart;
            }
            set
            {
                Set(() => RequiresRestart, ref _requiresRestart, value);
            }
        }

        /// <summary>
        /// Set when TryNotify's activation dialog is not confirmed or Notify reports no free
        /// license; this class never clears it.
        /// </summary>
        public bool NeedsShutdown
        {
            get;
            private set;
        }

        public bool IsUpdateExpired
        {
            get
            {
                return _isUpdateExpired;
            }
            private set
            {
                Set(() => IsUpdateExpired, ref _isUpdateExpired, value);
                UpdateButtonLabel = _updateButtonLabel;
            }
        }

        private string _updateButtonLabel = "Проверить наличие обновлений";

        public string UpdateButtonLabel
        {
            get
            {
                // Perpetual update rights show the plain label; otherwise zero or negative days
                // show the unavailable text, and positive days append the count, e.g. 30 gives the
                // label followed by "(Осталось:30 дней)". Needs _updateData loaded first.
                if (_updateData.m_LicenseType == ProtectionData.ProtectionLicenseType.PLT_PERPETUAL)
                {
                    return _updateButtonLabel;
                }
                return _updateData.m_DaysLeft <= 0 ? "Бесплатные обновления недоступны" : String.Format("{0} (Осталось:{1} дней)", _updateButtonLabel, _updateData.m_DaysLeft);
            }
            set
            {
                Set(() => UpdateButtonLabel, ref _updateButtonLabel, value);
            }
        }

        private bool? _canUpdate;

        /// <summary>
        /// Null means not checked or update rights expired, false means the server answered with no
        /// newer version, and true means UpdateUrl and UpdateVersion hold a newer release.
        /// </summary>
        public bool? CanUpdate
        {
            get
            {
                return _canUpdate;
            }
            set
            {
                Set(() => CanUpdate, ref _canUpdate, value);
            }
        }

        private bool _checkUpdatesError;

        /// <summary>
        /// True while a check runs; it stays true when the server returns no version info.
        /// </summary>
        public bool CheckUpdatesError
        {
            get
            {
                return _checkUpdatesError;
            }
            set
            {
                Set(() => CheckUpdatesError, ref _checkUpdatesError, value);
            }
        }

        private string _updateUrl;

        public string UpdateUrl
        {
            get
            {
                return _updateUrl;
            }
            set
            {
                Set(() => UpdateUrl, ref _updateUrl, value);
            }
        }

        private string _updateVersion;

        public string UpdateVersion
        {
            get
            {
                return _updateVersion;
            }
            set
            {
                Set(() => UpdateVersion, ref _updateVersion, value);
            }
        }

        private Cursor _curCursor;
        /// <summary>
        /// Bound cursor; SaveSystemInfo swaps in a busy cursor and restores the previous one when
        /// its worker thread ends.
        /// </summary>
        public Cursor CurCursor
        {
            get
            {
                return _curCursor;
            }
            set
            {
                Set(() => CurCursor, ref _curCursor, value);
            }
        }

        public static void UpdateProtectionData()
        {
            // Both records must be loaded before TryNotify, LicenseInfo or UpdateButtonLabel run,
            // because those members read the fields without a null check.
            Instance._data = DictationServerStarter.GetProtectionData();
            Instance._updateData = DictationServerStarter.GetUpdateProtectionData();
        }

        /// <summary>
        /// Expiry reminders already shown by this instance; NoFreeLicense is never added, so it
        /// fires on every TryNotify call that reaches it.
        /// </summary>
        private readonly List<NotificationType> _notifyHistory = new List<NotificationType>();

        public void TryNotify()
        {
            // Any non-perpetual license goes through the activation dialog first; unless the
            // dialog returns true, NeedsShutdown is set and no reminder follows.
            if (_data.m_LicenseType != ProtectionData.ProtectionLicenseType.PLT_PERPETUAL)
            {
                bool? result = TryActivate();
                if (result != true)
                {
                    Instance.NeedsShutdown = true;
                    return;
                }
            }

            // No free seat once captured licenses reach the total, e.g. 5 of 5 gives 0; this check
            // takes precedence over the expiry reminders.
            if (_data.m_CountOfLicenses - _data.m_CountOfCapturedLicenses <= 0)
            {
                Notify(NotificationType.NoFreeLicense);
                return;
            }
            // A home license with 0 to 4 days left, e.g. 3, gets one balloon per instance
            // lifetime; 5 days or a negative count gets none.
            if (_data.m_LicenseType == ProtectionData.ProtectionLicenseType.PLT_EXPIRATION && _data.m_DaysLeft >= 0 && _data.m_DaysLeft <= 4)
            {
                if (!_notifyHistory.Exists(t => t == NotificationType.SoonExpire))
                {
                    Notify(NotificationType.SoonExpire);
                    _notifyHistory.Add(NotificationType.SoonExpire);
                }
                return;
            }
            // Trials get the shorter window of 0 to 2 days, so 2 days shows the reminder and 3
            // does not.
            if (_data.m_LicenseType == ProtectionData.ProtectionLicenseType.PLT_TRIAL && _data.m_DaysLeft >= 0 && _data.m_DaysLeft <= 2)
            {
                if (!_notifyHistory.Exists(t => t == NotificationType.TrialSoonExpire))
                {
                    Notify(NotificationType.TrialSoonExpire);
                    _notifyHistory.Add(NotificationType.TrialSoonExpire);
                }
                return;
            }
        }

        public static void ResetUpdatesInfo()
        {
            // Clears the previous check result before reloading, so a skipped check leaves
            // CanUpdate null.
            Instance.CanUpdate = null;
            Instance.UpdateUrl = null;
            Instance.UpdateVersion = null;
            Instance.CheckUpdatesError = false;

            UpdateProtectionData();

            // && binds tighter than ||: updates count as expired when there is no last-update
            // timestamp, or when non-perpetual update rights have no days left. For example, the
            // expiration type with DaysLeft 0 is expired, while perpetual rights with a timestamp
            // are not.
            Instance.IsUpdateExpired = !Instance._updateData.m_LastUpdateTimestamp.HasValue || Instance._updateData.m_LicenseType != ProtectionData.ProtectionLicenseType.PLT_PERPETUAL && !(Instance._updateData.m_DaysLeft > 0);
        }

        public static string LicenseInfo
        {
            get
            {
                return Instance._data.ToString();
            }
        }

        public static void CheckUpdates()
        {
            // Reload first so IsUpdateExpired reflects the current update rights before the server
            // is contacted.
            ResetUpdatesInfo();

            if (Instance.IsUpdateExpired)
            {
                return;
            }

            // Assume failure until a version arrives; a null answer from CheckForNewVersion leaves
            // the error flag set and CanUpdate null.
            Instance.CheckUpdatesError = true;

            var um = new UpdateManager();
            var resultVersion = um.CheckForNewVersion();

            if (resultVersion != null)
            {
                Instance.CanUpdate = false;
                Instance.CheckUpdatesError = false;
                var curVersion = new Version(
                    AppUserData.instance.AppVersion.Major,
                    AppUserData.instance.AppVersion.Minor,
                    AppUserData.instance.AppVersion.Build);
                var newVersion = new Version(
                    resultVersion.version.Major,
                    resultVersion.version.Minor,
                    resultVersion.version.Build);
                if (newVersion.CompareTo(curVersion) > 0)
                {
                    Instance.CanUpdate = true;
                    Instance.UpdateUrl = resultVersion.url;
                    Instance.UpdateVersion = resultVersion.version.ToString();
                }
            }
        }

        public static void Activate()
        {
            TryActivate();
        }

        public static ICommand ActivateCommand { get; private set; }
        public static Visibility ActivateButtonVisiblity { get { return Visibility.Visible; } }

        /// <summary>
        /// Shows the activation window modally and returns its dialog result (true, false or null);
        /// if activation set RequiresRestart, the user is told and RestartApp is called before the
        /// value is returned.
        /// </summary>
        public static bool? TryActivate()
        {
            bool? val = new ActivationWindow().ShowDialog();

            if (Instance.RequiresRestart)
            {
                MessageBox.Show("Приложение будет перезапущено автоматически. \nНажмите OK для продолжения.", "Требуется перезапуск приложения", MessageBoxButton.OK, MessageBoxImage.Information);
                Restart();
            }

            return val;
        }

        private static void Restart()
        {
            _logger.Info("Restart executed...");
            AppHelper.GetApplication().RestartApp();
        }

        public static ICommand CheckUpdatesCommand { get; private set; }

        public ICommand GetSystemInfoCommand { get; private set; }

        private void Notify(NotificationType type)
        {
            // The tray icon comes from the application resource "NotifyIcon"; balloons appear only
            // for the expiry kinds, and only when their resource text is non-empty.
            var trayicon = (TaskbarIcon)AppHelper.GetApplication().FindResource("NotifyIcon");
            if (trayicon == null)
            {
                return;
            }

            string message = null;
            switch (type)
            {
                // A missing free license shows no balloon; it logs a warning and sets
                // NeedsShutdown.
                case NotificationType.NoFreeLicense:
                    message = VocoProjectResources.Resources.NoFreeLicense;
                    _logger.Warn(message);
                    NeedsShutdown = true;
                    break;

                case NotificationType.SoonExpire:
                    message = VocoProjectResources.ResourcesForVersions.LicenseSoonExpire;
                    if (!string.IsNullOrEmpty(message))
                    {
                        trayicon.ShowBalloonTip(VocoProjectResources.Resources.AttentionTitle, message, BalloonIcon.Info);
                    }
                    break;

                case NotificationType.TrialSoonExpire:
                    message = VocoProjectResources.ResourcesForVersions.LicenseTrialSoonExpire;
                    if (!string.IsNullOrEmpty(message))
                    {
                        trayicon.ShowBalloonTip(VocoProjectResources.Resources.AttentionTitle, message, BalloonIcon.Info);
                    }
                    break;
            }
        }

        private void GetSystemInfo()
        {
            string zipFilePath = "";

            var dialog = new SaveFileDialog();
            dialog.FileName = "Информация о системе"; // Default file name
            dialog.DefaultExt = ".zip"; // Default file extension
            dialog.Filter = "Архив (.zip)|*.zip"; // Filter files by extension

            // Show save file dialog box
            bool? result = dialog.ShowDialog();
            // Cancel returns false and a closed dialog may give null; both end here without
            // writing anything.
            if (!result.GetValueOrDefault())
            {
                // - no selection
                return;
            }

            zipFilePath = dialog.FileName;
            SaveSystemInfo(zipFilePath);
        }

        public void SaveSystemInfo(string zipFilePath)
        {
            // Captured before switching to the busy cursor so the finally block can restore it.
            var prevCursor = Instance.CurCursor;
            Instance.CurCursor = Cursors.AppStarting;

            // The system info text is written to the settings folder first and then added to the
            // archive.
            string filePath = HardcodedSettings.Instance.SettingsFolder + "\\SystemInfo.txt";

            // The work runs on a new thread so the UI stays responsive; UI updates go back through
            // DispatcherHelper.Invoke.
            var task = new Thread(() =>
            {
                try
                {
                    // Removes any existing archive at the chosen path so the new one replaces it.
                    if (File.Exists(zipFilePath))
                        File.Delete(zipFilePath);

                    File.WriteAllText(filePath, new SystemInformation.SystemInformation().GetInfo());

                    using (ZipFile zip = new ZipFile())
                    {
                        // Entry names are always written with code page 866 as the alternate
                        // encoding rather than the library default.
                        zip.AlternateEncodingUsage = ZipOption.Always;
                        zip.AlternateEncoding = System.Text.Encoding.GetEncoding(866); // cp866

                        string folder = HardcodedSettings.Instance.BaseAppFolder + "\\log";
                        var files = ReportSender.GetAppLogFiles(folder);
                        foreach (string file in files)
                        {
                            // Each app log keeps its subfolder under the log folder: a file in
                            // <log>\sub gets the entry folder \log\app\ followed by \sub, and a
                            // file directly in <log> lands in \log\app\.
                            zip.AddFile(file, @"\log\app\" + Path.GetDirectoryName(file).Substring(folder.Length));
                        }

                        folder = HardcodedSettings.Instance.InstallerLogFolder;
                        files = ReportSender.GetInstallerLogFiles(folder);
                        foreach (string file in files)
                        {
                            // Installer logs are flattened into a single entry folder.
                            zip.AddFile(file, @"\log\installer\");
                        }

                        zip.AddFile(filePath, @"\SystemInformation\");
                        zip.Save(zipFilePath);
                    }

                    // Explorer is opened from the UI thread only after the archive has been saved.
                    DispatcherHelper.Invoke(() =>
                    {
                        // показать файл в папке с файлом выбранным
                        ProcessHelper.OpenInExplorer(zipFilePath);
                    });
                }
                catch (Exception ex)
                {
                    // Any failure, from deleting the old archive to saving the new one, is logged
                    // and reported, and Explorer is not opened.
                    _logger.Error("SaveSystemInfo ", ex);
                    MessageBox.Show("Произошла ошибка при сохранении архива с информацией о системе.", "Ошибка.", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                finally
                {
                    // Runs on success and failure alike, restoring the cursor on the UI thread.
                    DispatcherHelper.Invoke(() =>
                    {
                        Instance.CurCursor = prevCursor;
                    });
                }
            });
            task.Start();
        }
    }
}
