/*
 * A WPF dialog that shows an error message and sends a report through a delegate the caller
 * supplies. A send starts when the user clicks Send, or on Loaded when AutoReportMode is true. The
 * delegate runs on a long-running task with a cancellation token. Meanwhile Progress is animated
 * so that the bar is visible for at least 1.5 seconds. The delegate's bool becomes DialogResult
 * and the window closes. If the window is closed while a send is running, the token is cancelled.
 * The close button sets IsCancelled instead of sending.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using VocoProjectResources;

namespace DictationUtils
{
    public partial class BugReporterWindow : Window
    {
        /// <summary>
        /// Created by each send; the Closing handler cancels it.
        /// </summary>
        private CancellationTokenSource _tokenSource;

        /// <summary>
        /// False while a send is in progress. It becomes true in the finally block, so closing
        /// after that point no longer cancels anything.
        /// </summary>
        private bool _canClose;

        public BugReporterWindow(string message, bool autoReportMode, Func<CancellationToken, bool> sendAction)
        {
            this.Message = message;
            AutoReportMode = autoReportMode;
            SendAction = sendAction;
            InitializeComponent();

            // Waiting for Loaded means an automatic send starts only after the window is shown.
            this.Loaded += (sender, args) =>
                {
                    if (AutoReportMode)
                    {
                        this.OnSend_Click(this, new RoutedEventArgs());
                    }
                };

            Closing += (sender, args) =>
                {
                    // Before the first send _tokenSource is null, so closing simply closes the
                    // window.
                    if (_tokenSource != null
                        && !_canClose)
                    {
                        _tokenSource.Cancel();
                    }
                };
        }

        /// <summary>
        /// Dependency properties so that XAML can bind to them. The defaults are an empty message,
        /// no auto mode, not sending, message shown and progress 0.
        /// </summary>
        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(BugReporterWindow), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty AutoReportModeProperty =
            DependencyProperty.Register("AutoReportMode", typeof(bool), typeof(BugReporterWindow), new PropertyMetadata(false));

        public static readonly DependencyProperty IsSendingProperty =
            DependencyProperty.Register("IsSending", typeof(bool), typeof(BugReporterWindow), new PropertyMetadata(false));

        /// <summary>
        /// Starts true; a send sets it to false.
        /// </summary>
        public static readonly DependencyProperty IsMessageDisplayProperty =
            DependencyProperty.Register("IsMessageDisplay", typeof(bool), typeof(BugReporterWindow), new PropertyMetadata(true));

        /// <summary>
        /// Animated from 0 to 50 while the delegate runs and then to 100.
        /// </summary>
        public static readonly DependencyProperty ProgressProperty =
            DependencyProperty.Register("Progress", typeof(int), typeof(BugReporterWindow), new PropertyMetadata(0));

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public bool AutoReportMode
        {
            get { return (bool)GetValue(AutoReportModeProperty); }
            set { SetValue(AutoReportModeProperty, value); }
        }

        public bool IsSending
        {
            get { return (bool)GetValue(IsSendingProperty); }
            set { SetValue(IsSendingProperty, value); }
        }

        public bool IsMessageDisplay
        {
            get { return (bool)GetValue(IsMessageDisplayProperty); }
            set { SetValue(IsMessageDisplayProperty, value); }
        }

        public int Progress
        {
            get { return (int)GetValue(ProgressProperty); }
            set { SetValue(ProgressProperty, value); }
        }

        /// <summary>
        /// Receives the cancellation token; the bool it returns becomes DialogResult.
        /// </summary>
        public Func<CancellationToken, bool> SendAction { get; private set; }

        /// <summary>
        /// Set only by the close button, which lets callers tell a user dismissal apart from a
        /// failed send.
        /// </summary>
        public bool IsCancelled { get; private set; }

        public static ImageSource ApplicationIcon
        {
            get
                {
                Uri iconUri;

                // The Ceasar and LVCSR products share one icon; every other product gets the
                // default icon.
                switch (ResourceHelper.ProductName)
                {
                    case ProductNames.Ceasar:
                    case ProductNames.LVCSR:
                        iconUri = new Uri("pack://application:,,,/DictationUtils;component/Ceasar.ico", UriKind.Absolute);
                        break;
                    default: //остальные с иконкой VOCO
                        iconUri = new Uri("pack://application:,,,/DictationUtils;component/VOCO-Icon.ico", UriKind.Absolute);
                        break;
                }

                var decoder = BitmapDecoder.Create(iconUri, BitmapCreateOptions.DelayCreation, BitmapCacheOption.Default);
                // Picks the frame whose width is within 4 of 16 (12 to 20). SingleOrDefault throws
                // if more than one frame matches. With no match, the narrowest frame is used, and
                // First throws if the icon has no frames.
                var iconResource = decoder.Frames.SingleOrDefault(f => Math.Abs(f.Width - 16) <= 4)
                                    ?? decoder.Frames.OrderBy(f => f.Width).First();

                return iconResource;
            }
        }

        private async void OnSend_Click(object sender, RoutedEventArgs e)
        {
            IsMessageDisplay = false;
            IsSending = true;
            _canClose = false;
            // With no delegate the window closes at once and DialogResult stays unset.
            if (SendAction == null)
            {
                Close();
                return;
            }

            _tokenSource = new CancellationTokenSource();
            var factory = new TaskFactory<bool>();
            Stopwatch stopwatch = new Stopwatch();
            TimeSpan sendDelay = TimeSpan.FromSeconds(1.5);

            try
            {
                stopwatch.Start();
                BeginAnimation(ProgressProperty, new Int32Animation(50, new Duration(TimeSpan.FromSeconds(0.75)))
                                                     {
                                                         EasingFunction = new QuadraticEase { EasingMode = EasingMode.EaseOut }
                                                     });
                // LongRunning gives the delegate its own thread, so the UI stays responsive. If
                // the token is cancelled before the task starts, the await throws and the empty
                // catch absorbs it.
                bool result = await factory.StartNew(() => SendAction.Invoke(_tokenSource.Token), _tokenSource.Token, TaskCreationOptions.LongRunning, TaskScheduler.Current);
                stopwatch.Stop();
                // Example: a send that takes 0.4 s animates to 100 over the remaining 1.1 s and
                // waits that long. A send of 2 s skips this, and the window closes at once.
                if (stopwatch.Elapsed < sendDelay)
                {
                    BeginAnimation(ProgressProperty, new Int32Animation(100, new Duration(sendDelay - stopwatch.Elapsed))
                                                         {
                                                             EasingFunction = new QuadraticEase { EasingMode = EasingMode.EaseIn }
                                                         });
                    await Task.Delay(sendDelay - stopwatch.Elapsed);
                }

                // On a window shown with ShowDialog this assignment already closes it. Since
                // _canClose is still false at that moment, the Closing handler cancels the
                // finished token. On a non-modal window WPF throws here, and the empty catch
                // swallows it.
                DialogResult = result;
            }
            catch
            {
            }
            finally
            {
                stopwatch.Stop();
                // Marks the send as finished so that a later close does not trigger cancellation.
                _canClose = true;
            }
            
            Close();
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Skips sending entirely; DialogResult is left unset.
            IsCancelled = true;
            Close();
        }
    }
}
