/*
 * Docks a message window at the bottom-right of the work area and slides it in or out with a
 * vertical translate animation. When loaded, it copies SignalLevel from SignalLevelManager's
 * shared instance and subscribes to its change event, then unsubscribes when unloaded. A faint
 * message is added to the container once and removed as soon as it loads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Obtano.Service.Components.Messages.Views;
using Obtano.Service.Helpers;
using Obtano.Service.Managers;

namespace Obtano.Service.Components.Monitor
{
    internal partial class MonitorWindow
    {
        private AnimationTimeline _showAnimation;
        private AnimationTimeline _hideAnimation;

        public static readonly DependencyProperty SignalLevelProperty = DependencyProperty.Register(
            "SignalLevel", typeof(double), typeof(MonitorWindow), new PropertyMetadata(0.0));
        
        public MonitorWindow()
        {
            InitializeComponent();
            InitializeAnimations();

            // This runs on every layout pass, so the bottom edge stays on the work-area bottom
            // when messages change the window's height.
            LayoutUpdated += (sender, args) =>
            {
                Top = SystemParameters.WorkArea.Bottom - ActualHeight;
                Left = SystemParameters.WorkArea.Right - ActualWidth;
            };
            // SourceInitialized is raised once the window has its native handle.
            SourceInitialized += (sender, args) => UiHelper.MakeWindowInactive(this);
            Loaded += (sender, args) =>
            {
                SendFakeMessage();
                
                SignalLevel = SignalLevelManager.Instance.SignalLevel;
                SignalLevelManager.Instance.SignalLevelChanged += OnSignalLevelChanged;
            };
            Unloaded += (o, args) => SignalLevelManager.Instance.SignalLevelChanged -= OnSignalLevelChanged;
        }

        public double SignalLevel
        {
            get { return (double)GetValue(SignalLevelProperty); }
            set { SetValue(SignalLevelProperty, value); }
        }

        public void DisplayAnimation(bool isVisible)
        {
            // Showing starts the slide only if the window is not already visible. Hiding does not
            // change Visibility here, because the hide animation's Completed handler does that.
            if (isVisible)
            {
                if (Visibility != Visibility.Visible)
                {
                    Visibility = Visibility.Visible;
                    LayoutTranslateTransform.BeginAnimation(TranslateTransform.YProperty, _showAnimation);
                }
            }
            else
            {
                if (Visibility == Visibility.Visible)
                    LayoutTranslateTransform.BeginAnimation(TranslateTransform.YProperty, _hideAnimation);
            }
        }

        private void OnSignalLevelChanged(object sender, EventArgs e)
        {
            // Changes smaller than 1 are ignored: 40 to 40.6 does nothing, while 40 to 41 animates
            // over AnimationDuration.
            if (Math.Abs(SignalLevel - SignalLevelManager.Instance.SignalLevel) >= 1)
            {
                double newDoubleValue = Convert.ToDouble(SignalLevelManager.Instance.SignalLevel);
                // With no From value, the animation starts at the current value, so a running
                // animation continues from where it is.
                var animation = new DoubleAnimation(newDoubleValue, SignalLevelManager.Instance.AnimationDuration);
                BeginAnimation(SignalLevelProperty, animation);
            }
        }

        private void SendFakeMessage()
        {
            RoutedEventHandler emptyMessageLoadedHandler = null;
            // The variable is declared first so the lambda can detach itself before removing its
            // control.
            emptyMessageLoadedHandler = (o, eventArgs) =>
            {
                var control = o as Control;
                if (control == null) return;
                control.Loaded -= emptyMessageLoadedHandler;
                MessageContainer.Children.Remove(control);
            };
            
            var emptyMessage = new MessageUserControl(new ServiceMessage("MyMessage")) {Opacity = .1};
            emptyMessage.Loaded += emptyMessageLoadedHandler;

            MessageContainer.Children.Add(emptyMessage);
        }

        private void InitializeAnimations()
        {
            _showAnimation = new DoubleAnimation(0, TimeSpan.FromMilliseconds(200)) { EasingFunction = new ElasticEase { EasingMode = EasingMode.EaseOut, Springiness = 4, Oscillations = 1 } };
            _hideAnimation = new DoubleAnimation(100, TimeSpan.FromMilliseconds(200)) { EasingFunction = new CircleEase { EasingMode = EasingMode.EaseOut } };
            // The window collapses only if Y ended above 99, so a show that interrupts the hide
            // keeps it visible.
            _hideAnimation.Completed += (sender, args) => Visibility = LayoutTranslateTransform.Y > 99 ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
