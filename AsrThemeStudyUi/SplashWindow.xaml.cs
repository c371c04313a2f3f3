/*
 * A modal progress dialog that runs a supplied action on its own background thread as soon as it
 * loads, then calls the success or error callback and closes itself. Callers use the static
 * DoAction, which blocks in ShowDialog until the window closes. IsCompleted separates this
 * self-close from a user close. A user close cancels the token, and when CanAborted is set it also
 * aborts the worker thread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;

namespace AsrThemeStudyUi
{
    /// <summary>
    /// Логика взаимодействия для SplashWindow.xaml
    /// </summary>
    public partial class SplashWindow
    {
        /// <summary>
        /// The constructor always sets Header and Description, so these defaults are replaced even
        /// when a null argument is passed.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof (string), typeof (SplashWindow), new PropertyMetadata("Повышение точности распознавания"));
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof (string), typeof (SplashWindow), new PropertyMetadata("Идет построение языковой модели. Процесс может занять до 20 минут в зависимости от конфигурации вашего компьютера."));
        public static readonly DependencyProperty ProgressProperty = DependencyProperty.Register("Progress", typeof (int), typeof (SplashWindow), new PropertyMetadata(0));
        /// <summary>
        /// The read-only keys are private, so only the constructor can set the action and its
        /// callbacks.
        /// </summary>
        private static readonly DependencyPropertyKey ActionPropertyKey = DependencyProperty.RegisterReadOnly("Action", typeof (Action<CancellationToken>), typeof (SplashWindow), new PropertyMetadata(default(Action<CancellationToken>)));
        public static readonly DependencyProperty ActionProperty = ActionPropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey SuccessCallbackPropertyKey = DependencyProperty.RegisterReadOnly("SuccessCallback", typeof (Action), typeof (SplashWindow), new PropertyMetadata(default(Action)));
        public static readonly DependencyProperty SuccessCallbackProperty = SuccessCallbackPropertyKey.DependencyProperty;
        private static readonly DependencyPropertyKey ErrorCallbackPropertyKey = DependencyProperty.RegisterReadOnly("ErrorCallback", typeof (Action<Exception>), typeof (SplashWindow), new PropertyMetadata(default(Action<Exception>)));
        public static readonly DependencyProperty ErrorCallbackProperty = ErrorCallbackPropertyKey.DependencyProperty;
        public static readonly DependencyProperty CanAbortedProperty = DependencyProperty.Register("CanAborted", typeof (bool), typeof (SplashWindow), new PropertyMetadata(false));

        private CancellationTokenSource _cancellationTokenSource;

        private Thread _actionThread;

        private SplashWindow(string title, string description, Action<CancellationToken> action, Action successCallback = null, Action<Exception> errorCallback = null)
        {
            // The current main window becomes the owner, so ShowDialog blocks that window.
            Owner = Application.Current.MainWindow;

            Header = title;
            Description = description;

            SetValue(ActionPropertyKey, action);
            SetValue(SuccessCallbackPropertyKey, successCallback);
            SetValue(ErrorCallbackPropertyKey, errorCallback);

            // CancelCommand raises no change notification, so it is assigned before the XAML is
            // loaded.
            InitializeCommands();

            InitializeComponent();

            Loaded += OnLoaded;
            Closing += OnClosing;
        }

        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public int Progress
        {
            get { return (int)GetValue(ProgressProperty); }
            set { SetValue(ProgressProperty, value); }
        }

        public Action<CancellationToken> Action { get { return (Action<CancellationToken>)GetValue(ActionProperty); } }
        public Action SuccessCallback { get { return (Action)GetValue(SuccessCallbackProperty); } }
        public Action<Exception> ErrorCallback { get { return (Action<Exception>)GetValue(ErrorCallbackProperty); } }

        public bool CanAborted
        {
            get { return (bool)GetValue(CanAbortedProperty); }
            set { SetValue(CanAbortedProperty, value); }
        }

        /// <summary>
        /// ShowDialog returns only after the window closes, so the caller gets the finished window
        /// back, for example to read IsCompleted.
        /// </summary>
        public static void DoAction(out SplashWindow splashWindow, string title, string description, Action<CancellationToken> action, Action successCallback = null, Action<Exception> errorCallback = null, bool canAborted = false)
        {
            splashWindow = new SplashWindow(title, description, action, successCallback, errorCallback) { CanAborted = canAborted };
            splashWindow.ShowDialog();
        }

        public static void DoAction(string title, string description, Action<CancellationToken> action, Action successCallback = null, Action<Exception> errorCallback = null, bool canAborted = false)
        {
            SplashWindow dummy;
            DoAction(out dummy, title, description, action, successCallback, errorCallback, canAborted);
        }

        public bool IsCompleted { get; set; }

        public ICommand CancelCommand { get; private set; }
        private void InitializeCommands()
        {
            // Cancel only closes the window; the actual cancellation happens in OnClosing.
            CancelCommand = new RelayCommand(Close);
        }

        /// <summary>
        /// Because this handler is async void, code after the await resumes on the UI thread, so
        /// the callbacks and Close run there.
        /// </summary>
        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            _cancellationTokenSource = new CancellationTokenSource();
            var action = Action;

            try
            {
                // LongRunning asks for a dedicated thread. The thread is recorded so that
                // OnClosing can abort it. If the token is already cancelled, the task never runs
                // and the await throws.
                await Task.Factory.StartNew(() =>
                {
                    _actionThread = Thread.CurrentThread;
                    action(_cancellationTokenSource.Token);
                    // A cancellation requested while the action ran becomes an exception here, so
                    // the success callback is skipped.
                    _cancellationTokenSource.Token.ThrowIfCancellationRequested();
                }, _cancellationTokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.Default);

                if (SuccessCallback != null)
                {
                    // This call is inside the try, so an exception thrown by the success callback
                    // goes to the error callback.
                    SuccessCallback();
                }
            }
            catch (OperationCanceledException ex)
            {
                if (ErrorCallback != null)
                {
                    // The error callback receives cancellation as well as failures; the caller
                    // tells them apart by the exception type.
                    ErrorCallback(ex);
                }
            }
            catch (Exception ex)
            {
                if (ErrorCallback != null)
                {
                    ErrorCallback(ex);
                }
            }
            finally
            {
                // IsCompleted is set before Close, so OnClosing does not treat this close as a
                // user cancel.
                IsCompleted = true;
                Close();
            }
        }

        private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // This runs only when the user closes the window, by CancelCommand or otherwise, while
            // the action is still running.
            if (!IsCompleted)
            {
                if (_cancellationTokenSource != null && !_cancellationTokenSource.IsCancellationRequested)
                {
                    _cancellationTokenSource.Cancel();
                }
                // Without CanAborted, the action stops only if it checks the token itself.
                if (CanAborted && _actionThread != null && _actionThread.IsAlive)
                {
                    _actionThread.Abort();
                }
            }
        }
    }
}
