/*
 * Installs handlers for unhandled exceptions and turns them into bug reports. CreateInstance
 * builds the single reporter; its constructor works out the report path from the log4net
 * rolling-file folder and subscribes to the WinForms thread-exception event and the AppDomain
 * unhandled-exception event. Every report builds an ErrorMessage from AppUserData and writes it to
 * disk as JSON. A fatal report then may show a dialog, raises ClosingApplication and kills the
 * process. JustReport only writes the file and lets the process run on.
 */
using System.Net;
using System.Net.Security;

namespace DictationUtils
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;
    using log4net;
    using VocoProjectResources;
    using Application = System.Windows.Forms.Application;
    using MessageBox = System.Windows.MessageBox;

    /// <summary>
    /// Generates a file on disk with stack trace of exception and other system info
    /// </summary>
    public sealed class BugReporter
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(BugReporter));
        private static readonly string EXTENSION = ".err";

        // Singleton
        private static BugReporter instance;

        /// <summary>
        /// Событие генерируемое при закрытии окна.
        /// </summary>
        public event Action ClosingApplication;

        /// <summary>
        /// Empty when no RollingFileAppender is configured; WriteToDisk then writes nothing.
        /// </summary>
        public readonly string path;

        private readonly string appName;

        private readonly string displayAppName;

        private readonly bool isServiceMode;
        /// <summary>
        /// Volatile because it can be set on one thread and read on whichever thread reports an
        /// error.
        /// </summary>
        private volatile bool isClosing;

        /// <summary>
        /// Each call builds a new reporter, whose constructor subscribes its own handlers; Instance
        /// returns the most recent one.
        /// </summary>
        public static void CreateInstance(bool isServiceMode, string appName, string displayAppName = null)
        {
            instance = new BugReporter(isServiceMode, appName, displayAppName);
        }

        public static BugReporter Instance
        {
            // Null until CreateInstance has been called.
            get { return instance; }
        }

        private BugReporter(bool isServiceMode, string appName, string displayAppName = null)
        {
            this.isServiceMode = isServiceMode;

            this.appName = appName;
            this.displayAppName = displayAppName ?? appName;

            string dir = LogPathResolver.GetRollerAppenderPath();
            if (!string.IsNullOrEmpty(dir))
            {
                // For example, a log folder of C:\Logs and appName "Voco" give C:\Logs\Voco.err.
                path = Path.Combine(dir, appName + EXTENSION);
                log.DebugFormat("Bug report's path = '{0}'", path);
            }
            else
            {
                path = string.Empty;
                log.Warn("Cannot find bug report's path");
            }
            // IsNotSignedSslCertificateAllowed always returns false, so this block never runs. If
            // it did, the callback would be added to the process-wide ServicePointManager.
            if(HardcodedSettings.Instance.IsNotSignedSslCertificateAllowed)
            {
                // see http://stackoverflow.com/questions/777607/the-remote-certificate-is-invalid-according-to-the-validation-procedure/777616#777616

                ServicePointManager.ServerCertificateValidationCallback +=
                    (sender, cert, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
                log.Info("Untrusted SSL certificates are allowed. Should be turned off in release!");
            }

            Application.ThreadException += Application_ThreadException;
            // CatchException sends UI-thread exceptions to ThreadException instead of the default
            // WinForms dialog. WinForms allows this setting only before the first form is created.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            log.ErrorFormat("Application_ThreadException: Unexpected error {0}", e);
            // Goes through the static Instance rather than this, so the latest reporter handles
            // the error.
            Instance.Terminate(e.Exception);
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            log.ErrorFormat("CurrentDomain_UnhandledException: Unexpected error {0}", e.ExceptionObject);
            // ExceptionObject need not derive from Exception; the string overload covers that
            // case.
            if (e.ExceptionObject is Exception)
            {
                Instance.Terminate((Exception)e.ExceptionObject);
            }
            else
            {
                Instance.Terminate(e.ExceptionObject.ToString());
            }
        }

        public void Terminate(Exception ex)
        {
            log.Fatal("Terminated", ex);

            Report(ex.ToString(), false);
        }

        public void JustReport(Exception ex)
        {
            log.Error("JustReport", ex);

            // Writes the report but skips the dialog, the event and the kill.
            Report(ex.ToString(), true);
        }

        public void Terminate(string ex)
        {
            log.FatalFormat("Terminated by {0}", ex);

            Report(ex, false);

        }

        /// <summary>
        /// Set-only. When true, a fatal report skips the dialog because the application is already
        /// shutting down.
        /// </summary>
        public bool IsClosing
        {
            set { isClosing = value; }
        }

        /// <summary>
        /// Сообачает суть проблемы
        /// </summary>
        private void Report(string msg, bool justReport)
        {
            // The finally block makes the termination steps run even if building the ErrorMessage
            // or writing the file throws.
            try
            {
                var erMsg = new ErrorMessage(msg, appName);

                WriteToDisk(erMsg);
            }
            finally
            {
                try
                {
                    if (!justReport)
                    {
                        // The dialog appears only in interactive mode and only if shutdown has not
                        // already begun.
                        if (!isClosing && !isServiceMode)
                        {
                            ShowStoppedByError();
                        }

                        // Subscribers run on the reporting thread, before the kill, so they get a
                        // chance to clean up.
                        if (ClosingApplication != null)
                        {
                            ClosingApplication();
                        }

                        Process.GetCurrentProcess().Kill();
                    }
                }
                catch (Exception)
                {
                    // If the dialog or a ClosingApplication subscriber throws, the process is
                    // still killed.
                    Process.GetCurrentProcess().Kill();
                }
            }
        }

        /// <summary>
        /// Окно WPF в своём методе: Report работает и там, где WPF нет (Mono)
        /// </summary>
        private static void ShowStoppedByError()
        {
            MessageBoxHelper.Show(string.Format(VocoProjectResources.Resources.AppStoppedByError, VocoProjectResources.ResourcesForVersions.Title), VocoProjectResources.Resources.ErrorTitle, System.Windows.MessageBoxButton.OK,
                   System.Windows.MessageBoxImage.Hand);
        }

        /// <summary>
        /// Записывает файл на диск
        /// </summary>
        /// <param name="errorMessage"></param>
        private void WriteToDisk(ErrorMessage errorMessage)
        {
            // With no path, the method does nothing and the user sees no message.
            if (!string.IsNullOrEmpty(this.path))
            {
                // Пишем ошибку на диск
                try
                {
                    string doc = Newtonsoft.Json.JsonConvert.SerializeObject(errorMessage);
                
                    // FileMode.Create overwrites any earlier file, so only the latest report per
                    // appName stays on disk.
                    using (StreamWriter fileWriter = new StreamWriter(File.Open(path, FileMode.Create), System.Text.Encoding.UTF8))
                    {
                        fileWriter.Write(doc);
                    }
                }
                catch (Exception e)
                {
                    string msg = string.Format(VocoProjectResources.Resources.CannotRecordToFile, this.path);
                    
                    log.Error(msg, e);
                    // In service mode a write failure is only logged.
                    if (!isServiceMode)
                    {
                        reportToUser(msg);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the WinForms MessageBox explicitly, because the MessageBox alias in this file
        /// points to WPF.
        /// </summary>
        public static void reportToUser(string text)
        {
            System.Windows.Forms.MessageBox.Show(text, ResourcesForVersions.Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
