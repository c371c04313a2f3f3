/*
 * Hosts the settings dialog around a SettingsViewModel built from the given SoundSettingsModel,
 * and places the window near the bottom-right corner of the screen work area. While the window is
 * loaded, a 24 ms dispatcher timer refreshes the view model's gain and re-queries whether the
 * learning-app command can run. The Close and Save commands both set IsSaved, call Cancel or Save
 * on the view model, and close the window. Closing stops the timer and disposes the view model.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Threading;
using DictationApp.Helpers;
using DictationApp.Options.ViewModels;

namespace DictationApp.Options.Views
{
    internal partial class SettingsWindow : Window
    {
        public static readonly DependencyProperty SelectedPageIndexProperty;
        static SettingsWindow()
        {
            SelectedPageIndexProperty = DependencyProperty.Register("SelectedPageIndex", typeof(int), typeof(SettingsWindow), new FrameworkPropertyMetadata(0));
        }

        public int SelectedPageIndex {
            get { return (int)GetValue(SelectedPageIndexProperty); }
            set { SetValue(SelectedPageIndexProperty, value); }
        }

        /// <summary>
        /// A read-only key, so only this class can assign Settings, which it does once in the
        /// constructor.
        /// </summary>
        private static readonly DependencyPropertyKey SettingsPropertyKey = DependencyProperty.RegisterReadOnly(
            "Settings", typeof (SettingsViewModel), typeof (SettingsWindow), new FrameworkPropertyMetadata(null));

        private DispatcherTimer _timer;

        public static DependencyProperty SettingsProperty = SettingsPropertyKey.DependencyProperty;

        public SettingsWindow(SoundSettingsModel model)
        {                      
            // Set before InitializeComponent so XAML bindings to Settings resolve against a ready
            // view model.
            SetValue(SettingsPropertyKey, new SettingsViewModel(model));
            InitializeComponent();
            InitializeView();
            InitializeCommands();
            AboutDataHelper.ResetUpdatesInfo();

            // The timer lives only between Loaded and Closing, so no ticks run for a hidden or
            // closed window.
            Loaded += (sender, args) => AttachTimer();
            Closing += (sender, args) => DetachTimer();
        }

        public SettingsViewModel Settings
        {
            get { return (SettingsViewModel) GetValue(SettingsProperty); }                        
        }

        /// <summary>
        /// Always Visible; it does not depend on any setting.
        /// </summary>
        public Visibility SendSoundVisibility
        {
            get { 
                return Visibility.Visible; 
            }
        }

        /// <summary>
        /// Both commands set this to true, so it records that the window was closed through a
        /// command rather than which command it was.
        /// </summary>
        public bool IsSaved { get; set; }


        private void InitializeCommands() {
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, (sender, args) =>
            {
                IsSaved = true;
                if(Settings!=null)
                  Settings.Cancel();
                Close();
            }));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Save, (sender, args) =>
            {
                IsSaved = true;
                if (Settings != null)
                    Settings.Save();
                Close();
            }));    
        }

        private void InitializeView()
        {
            WindowStartupLocation = WindowStartupLocation.Manual;
            var rect = SystemParameters.WorkArea;
            // Relies on Width and Height already set by InitializeComponent; with a work area
            // right edge of 1920 and Width 600, Left = 1920 - 100 - 600 = 1220.
            Left = rect.Right - 100 - Width;
            Top = rect.Bottom - 100 - Height;
        }

        private void AttachTimer()
        {
            // Guards against a second Loaded event leaving an older timer still ticking.
            if (_timer != null)
            {
                DetachTimer();
            }
            // 24 ms gives about 41 ticks per second, fast enough for a smooth gain display.
            _timer = new DispatcherTimer {Interval = TimeSpan.FromMilliseconds(24)};
            _timer.Tick += TimerOnTick;
            _timer.Start();            
        }

        private void DetachTimer()
        {
            // The view model is disposed even when no timer was ever attached, because this runs
            // on every Closing.
            if (Settings != null)
            {
                Settings.Dispose();
            }
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Tick -= TimerOnTick;
                _timer = null;
            }
        }       

        private void TimerOnTick(object sender, EventArgs eventArgs)
        {
            if (Settings != null)
                Settings.UpdateGain();
            DictationCommands.StartLearningAppCommand.RaiseCanExecuteChanged();
        }

        public void Hyperlink_OnRequestNavigate(object sender, RequestNavigateEventArgs e){
            
            // Opens the link's absolute URI through the shell; setting Handled stops WPF's own
            // navigation.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
         }
    }
}
