/*
 * Runs a training session on the collected documents. Start writes the texts of the file category
 * and of the mail accounts into one UTF-8 temporary file, then shows LearningWindow modally, which
 * runs StartAsync on a thread-pool thread. StartAsync builds a theme from that file plus the user
 * words with ThemeBuilder and reports progress through the captured SynchronizationContext.
 * Closing the window while the builder is live asks it to stop. A successful build creates a
 * notify file in NewThemesPath and makes Start shut the application down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using AsrThemeStudyUi.Documents;
using DictationUtils;
using DictationUtils.CustomExceptions;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using log4net;
using AsrThemeStudy;


namespace AsrThemeStudyUi
{
    public class LearningManager : ObservableObject
    {
        static readonly ILog Log = LogManager.GetLogger(typeof (LearningManager));
        private static LearningManager _instance ;
        private ThemeBuilder _themeBuilder ;
        private int _progress ;
        /// <summary>
        /// Written on the worker thread in StartAsync and read on the UI thread after ShowDialog
        /// returns.
        /// </summary>
        private volatile bool _needsShutdown;
        /// <summary>
        /// Captured when the singleton is constructed. TextProcessedAction uses it to run the
        /// Progress setter on that context instead of on the worker thread.
        /// </summary>
        readonly SynchronizationContext _context = SynchronizationContext.Current;
        private bool _isCancelled;

        static LearningManager()
        {
            // The command is enabled only while some category has at least one document.
            // DataManager triggers a re-check whenever its category list changes.
            StartCommand = new RelayCommand(Instance.Start, () => App.DataManager.Documents.Any(c => c.Items.Any()));
        }

        private LearningManager()
        {
        }

        public static LearningManager Instance
        {
            get { return _instance ?? (_instance = new LearningManager()); }
        }

        public int Progress
        {
            get { return _progress; }
            set
            {
                Set(() => Progress, ref _progress, value);
            }
        }

        public bool IsCancelled
        {
            get { return _isCancelled; }
            private set { Set(() => IsCancelled, ref _isCancelled, value); }
        }

        /// <summary>
        /// Progress callback given to ThemeBuilder. Send blocks the worker until the context has
        /// applied the value, and the method always returns true.
        /// </summary>
        bool TextProcessedAction(string str,int progress)
        {
            _context.Send(_ => Progress = progress, null);
            return true;
        }

        public static RelayCommand StartCommand { get; private set; }

        internal AsrSettings AsrSettings { get; set; }

        /// <summary>
        /// Runs on the worker thread started by LearningWindow. It needs either a word character in
        /// the temp file or at least one user word before it builds anything.
        /// </summary>
        internal void StartAsync(string tempTextFilePath)
        {
            if(AsrSettings == null) return;
            var words = App.DataManager.GetWords().ToList();
            if(!DoesFileContainText(tempTextFilePath)&&!words.Any())
            {
                MessageBox.Show("Нет данных для обучения.");
                return;
            }
            try
            {
                // The builder is stored in the field so OnCancelling can reach it, and the using
                // block disposes it. After disposal, IsDisposed tells OnCancelling that the work
                // is over.
                var themeBuilder = _themeBuilder = new ThemeBuilder(AsrSettings.Profile, TextProcessedAction, TempPath);
                using (themeBuilder)
                {
                    _themeBuilder.BuildTheme(AsrSettings.Theme, tempTextFilePath,
                                            words,
                                             NewThemesPath);
                }
                // Only when the build was not broken is an empty notify file created. The flag
                // then makes Start shut the application down after the window closes.
                if (!_themeBuilder.IsBroken)
                {
                    var file = File.Create(Path.Combine(NewThemesPath, HardcodedSettings.NOTIFY_FILE_NAME));
                    file.Dispose();
                    _needsShutdown = true;
                }
            }
            catch (NotEnoughDiskSpaceException e)
            {
                BugReporter.Instance.JustReport(e);
                // Shows the message through the dispatcher, with the main window as owner.
                Application.Current.Dispatcher.Invoke(() => MessageBox.Show(Application.Current.MainWindow, 
                    "Недостаточно места на диске C:\\\nДля проведения обучения необходимо не менее 2Гб.", "Недостаточно места на диске", MessageBoxButton.OK, MessageBoxImage.Error));
            }
            catch (Exception e)
            {
                BugReporter.Instance.JustReport(e);
                var error = String.Format("Ошибка.\nВозможно закончилось место на диске.\n\nТекст ошибки:\n{0}", e.Message);
                MessageBox.Show(error, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // The temp file is removed after success and after failure alike, if the setting
                // allows it.
                if (HardcodedSettings.Instance.DeleteTempTextFiles)
                    File.Delete(tempTextFilePath);
            }
        }

        public void Start()
        {
            var tempFile = Path.GetTempFileName();
            File.Delete(tempFile); // пустой файл .tmp нужен только ради имени
            // A temp name X.tmp becomes X.tmp.txt, which Extract then creates.
            var path = tempFile + ".txt";
            // Extract returns false when an extractor window's Extract returns false. The partly
            // written file is then deleted if the setting allows it.
            if (!Extract(path))
            {
                if (HardcodedSettings.Instance.DeleteTempTextFiles)
                    File.Delete(path);
                return;
            }

            var learningWindow = new LearningWindow(StartAsync, path);
            learningWindow.Owner = Application.Current.MainWindow;
            learningWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // The handler is attached only while the dialog is open, so close attempts are
            // intercepted during training.
            learningWindow.Closing += OnCancelling;
            learningWindow.ShowDialog();
            learningWindow.Closing -= OnCancelling;
            // Reset after the dialog so the next session starts as not cancelled.
            IsCancelled = false;
            if (_needsShutdown)
                Application.Current.Shutdown();
  
        }

        internal string TempPath { get; set; }

        internal string NewThemesPath { get; set; }

        private bool DoesFileContainText(string path)
        {
            // Reads the file line by line as UTF-8 and returns true at the first line containing a
            // letter, digit or underscore. A file holding only blank lines and "--" returns false.
            var regex = new System.Text.RegularExpressions.Regex(@"\w");
            using (var fs = File.OpenRead(path))
            using (var reader = new StreamReader(fs, System.Text.Encoding.UTF8))
            {
                string str;
                while ((str = reader.ReadLine()) != null)
                {
                    if (regex.IsMatch(str))
                        return true;
                }
            }
            return false;
        }

        bool Extract(string path)
        {
                // FileMode.Create truncates an existing file. File texts come before mail texts,
                // and the using block closes the stream on the early returns too.
                using (var fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    Log.DebugFormat("Created temporary file '{0}'", path);

                    if (!ExtractFromFiles(fs))
                        return false;
                    if (!ExtractFromEmails(fs))
                        return false;

                    fs.Flush();
                }
            return true;
        }
        private bool ExtractFromFiles(Stream stream)
        {
            // Only the first file category is read, since DataManager keeps just one. Without it
            // there is nothing to add, and extraction continues with mail.
            var category = App.DataManager.Documents.OfType<FileCategory>().FirstOrDefault();
            if (category == null)
                return true;

            var files = category.Items.Select(n => n.Header).ToList();
            IEnumerable<string> texts;

                if (!LocalTextExtractorWindow.Extract(out texts, files))
                    return false;

                Write(stream, texts);
            return true;
        }
        private bool ExtractFromEmails(Stream stream)
        {
            foreach (var category in App.DataManager.Documents.OfType<EmailCategory>())
            {
                var cfg = category.Config;
                if(cfg == null) continue;
                // Mail documents' headers are mailbox names. Accounts without any are skipped
                // without opening the extractor.
                var ids = category.Items.Select(n => n.Header).ToList();
                    if (ids.Any())
                    {
                        IEnumerable<string> texts;
                        if (!MailTextExtractorWindow.Extract(out texts, cfg.Item1, cfg.Item2, cfg.Item3, ids))
                            return false;

                        Write(stream, texts);
                    
                }
            }
            return true;
        }

        /// <summary>
        /// Writes each text as its UTF-8 bytes followed by CR LF, without a byte order mark.
        /// </summary>
        private static void Write(Stream stream, IEnumerable<string> texts)
        {
            var NEWLINE = new byte[] { 13, 10 };
            var bytes = texts.Select(text => Encoding.UTF8.GetBytes(text));
            foreach (var bytStr in bytes)
            {
                stream.Write(bytStr, 0, bytStr.Length);
                stream.Write(NEWLINE, 0, NEWLINE.Length);
            }
        }
        private void OnCancelling(object sender, CancelEventArgs e)
        {
            // While the builder exists and is not disposed, the close is cancelled and the builder
            // is told to stop. When the background action returns, LearningWindow calls Close
            // again, and IsDisposed lets that close through.
            if (_themeBuilder != null && !_themeBuilder.IsDisposed)
            {
                IsCancelled = true;
                _themeBuilder.Break();
                e.Cancel = true;
            }
        }
    }
}
