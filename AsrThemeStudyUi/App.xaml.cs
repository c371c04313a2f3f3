/*
 * Starts the WPF application only when it gets exactly three command-line arguments: a user id, an
 * auto-report flag and a themes folder, which is created if it does not exist. With any other
 * count it shows an error and kills the process. It then sets up bug reporting and the
 * single-instance check, and makes the executable's folder the working directory. Next it
 * initializes the document and mail readers and creates the static DataManager and AppContext,
 * both before the main window. On exit it deletes the themes folder if nothing was saved into it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using AsrThemeStudy;
using DictationUtils;
using VocoProjectResources;
using MessageBox = System.Windows.MessageBox;
using AppContext = AsrThemeStudyUi.ViewModels.AppContext;

namespace AsrThemeStudyUi
{
    /// <summary>
    /// Логика взаимодействия для App.xaml
    /// </summary>
    public partial class App
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(App));
        /// <summary>
        /// OnStartup accepts only this exact count; fewer or more arguments end the process.
        /// </summary>
        private static readonly int COMMAND_LINE_ARG_COUNT = 3; // userId, autoReportMode, newThemesPath
        private AppInstanceChecker appInstanceChecker;

        /// <summary>
        /// A static constructor runs before any instance member, so log4net is configured before
        /// the first log call.
        /// </summary>
        static App()
        {
            log4net.Config.XmlConfigurator.Configure();
        }

        public static AppContext AppContext
        {
            get;
            private set;
        }

        public static DataManager DataManager
        {
            get;
            private set;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            Utils.TraySettings();

            // Обработка аргументов командной строки.
            bool autoReportMode = false;
            string newThemesPath = string.Empty;
            if (e.Args.Length == COMMAND_LINE_ARG_COUNT)
            {
                logger.InfoFormat("Command line args: userId='{0}' autoReportMode='{1}' themePath='{2}'", e.Args[0], e.Args[1], e.Args[2]);

                AppUserData.instance.UserId = e.Args[0];
                try
                {
                    // bool.Parse accepts "true" or "false" in any letter case; any other text
                    // throws, is logged, and leaves the flag false.
                    autoReportMode = bool.Parse(e.Args[1]);
                }
                catch (Exception ex)
                {
                    logger.Error("Cannot parse 2nd argument 'autoReportMode'. Set to 'false'.", ex);
                }

                newThemesPath = e.Args[2];
                if (!Directory.Exists(newThemesPath))
                {
                    // The folder always exists after this, which OnExit relies on when it
                    // enumerates it.
                    Directory.CreateDirectory(newThemesPath);
                }
            }
            else
            {
                logger.FatalFormat("Wrong command line arguments number: {0} (must be {1}).", e.Args.Length, COMMAND_LINE_ARG_COUNT);
                MessageBox.Show(string.Format(VocoProjectResources.Resources.StartFromVoco, ResourcesForVersions.Title), VocoProjectResources.Resources.ErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                // Kill ends the process at once, without OnExit, so none of the startup steps
                // below run with bad arguments.
                Process.GetCurrentProcess().Kill();
            }

            try
            {
                AppUserData.ReadLogVersionAndHardwareInfo();
                BugReporter.CreateInstance(true, VocoProjectResources.Resources.LearningAppInternalName, ResourcesForVersions.LearningAppTitle);
            }
            catch (Exception ex)
            {
                logger.Fatal("Exception during start: ", ex);
                // Startup cannot go on without the log, version and hardware data or the bug
                // reporter, so any failure here kills the process.
                Process.GetCurrentProcess().Kill();
            }

            appInstanceChecker = new AppInstanceChecker(VocoProjectResources.Resources.LearningAppInternalName);
            appInstanceChecker.CheckAnotherInstance(VocoProjectResources.Resources.LearningAppInternalName);

            var mydir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            logger.DebugFormat("App path = '{0}", mydir);
            // After this, relative paths resolve against the executable's folder no matter where
            // the app was launched from.
            Directory.SetCurrentDirectory(mydir);

            LocalDocumentReader.Init();
            ImapMailReader.Init();

            DataManager = new DataManager();
            // The AppContext constructor stores newThemesPath in LearningManager.Instance, which
            // is where OnExit reads it back.
            AppContext = new AppContext(AsrSettings.GetConfig(), newThemesPath);

            MainWindow = new MainWindow();
            // A pending bug report is handled after the main window is created but before it is
            // shown.
            SendBugReport(autoReportMode);
            MainWindow.Show();

            base.OnStartup(e);

            logger.Debug("OnStartup done.");
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);

            // Удаление каталога с темами, загруженными из облака, если они там не сохранялись.
            if (!Directory.EnumerateFileSystemEntries(LearningManager.Instance.NewThemesPath).Any())
            {
                Directory.Delete(LearningManager.Instance.NewThemesPath);
            }

            appInstanceChecker.Close();
            logger.Debug("OnExit done.");
        }

        private void SendBugReport(bool autoReportMode)
        {
            var bugReporter = new ReportSender(BugReporter.Instance.path, HardcodedSettings.Instance.BugReporterUrl);
            if (bugReporter.IsReportedFound)
            {
                // Process gets the flag by ref and may change it; a false result tells the user
                // that the report could not be sent.
                if (!bugReporter.Process(ref autoReportMode))
                {
                    BugReporter.reportToUser(VocoProjectResources.Resources.CannotSendBugreport);
                }
            }
        }

        private void OnFileDocumentClick(object sender, MouseButtonEventArgs e)
        {
            // Only double clicks open a document; the clicked element's DataContext is passed to
            // the open command as the document.
            if (e.ClickCount == 2)
            {
                DataManager.OpenFileCommand.Execute(((System.Windows.FrameworkElement)sender).DataContext);
            }
        }
    }
}
