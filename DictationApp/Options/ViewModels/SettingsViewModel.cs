/*
 * Backs the settings window: it exposes hotkey, sound, punctuation, auto-start and window-change
 * options for binding, and writes them out when Save is called. Gain and SelectedDevice read and
 * write the SoundSettingsModel directly, so edits take effect at once; the constructor snapshots
 * both so Cancel can put them back. The other sound options live in fields until Save copies them
 * into the model, while the hotkey, punctuator and window-change options go to application
 * settings and the controller. The model's property changes are relayed through a weak event
 * listener, so bound values such as CurrentLevel refresh.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using DictationApp.Properties;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.Win32;
using System.Collections.ObjectModel;
using DictationApp.Converters;
using VocoProjectResources;
using DictationApp.Helpers;
using MikeRecorder;
using WsClient;
using System.Windows.Controls;
using Helper = DictationApp.Helpers.AppHelper;

namespace DictationApp.Options.ViewModels
{
    internal sealed class SettingsViewModel : ObservableObject, IDisposable, IWeakEventListener
    {
        private Hotkey _selectedHotKey;
        private bool _isAutoStart;
        private readonly SoundSettingsModel _soundSettingsModel;
        private string _selectedHotKeyText;
        private bool _usePunctuator;
        private bool _isFollowMikeChanges;
        private bool _autoReportMode;
        private int _gain;
        private WaveInDevice _selectedDevice;
        private bool _isTrackMikeChanges;
        private bool _sendingMode;
        private bool _isStopByWindowChange;
        private readonly IValueConverter _hotKeyConverter = new HotKeyToStringConverter();
        
        public SettingsViewModel(SoundSettingsModel soundSettingsModel)
        {
            InitializeHotKeys();
            
            _soundSettingsModel = soundSettingsModel;
            // Starting gain, restored by Cancel because Gain edits go straight into the model.
            _gain = _soundSettingsModel.Gain;
            AutoReportMode = _soundSettingsModel.AutoReportMode;

            // Starting device, restored by Cancel for the same reason.
            _selectedDevice = _soundSettingsModel.SelectedDevice;
            IsTrackMikeChanges = _soundSettingsModel.IsTrackMikeChanges;
            SendingMode = _soundSettingsModel.SendingMode;
            // An empty property name subscribes to every property change of the model, and the
            // weak event manager means the model does not keep this view model alive.
            PropertyChangedEventManager.AddListener(_soundSettingsModel, this, String.Empty);

            // Auto-start is on when the current user's Run key holds a value named after the
            // product; a missing key leaves it false.
            using (RegistryKey registry = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true))
            {
                if (registry != null)
                    IsAutoStart = registry.GetValue(VocoProjectResources.Resources.InternalProductName) != null;
            }

            // The stored hotkey is an integer and is cast back to the enum.
            SelectedHotKey = (Hotkey)Settings.Default.Hotkey;
            UsePunctuator = Settings.Default.UsePunctuator;
            IsStopByWindowChange = Settings.Default.IsStopByWindowChange;
            CommandsData = new CommandsPageData();
        }

        public Array HotKeys { get; private set; }

        public Hotkey SelectedHotKey
        {
            get { return _selectedHotKey; }
            set
            {
                // Each assignment also refreshes the display text through the hotkey converter,
                // even when the value is unchanged.
                Set(() => SelectedHotKey, ref _selectedHotKey, value);
                SelectedHotKeyText = _hotKeyConverter.Convert(value, typeof(Hotkey), null, System.Globalization.CultureInfo.CurrentUICulture) as string;
            }
        }

        public string SelectedHotKeyText
        {
            get { return _selectedHotKeyText; }

            private set { Set(() => SelectedHotKeyText, ref _selectedHotKeyText, value); }
        }

        public IValueConverter HotKeyConverter { get; private set; }

        public bool IsAutoStart
        {
            get { return _isAutoStart; }
            set { Set(() => IsAutoStart, ref _isAutoStart, value); }
        }

        public bool AutoReportMode
        {
            get
            {
                return _autoReportMode;
            }
            set
            {
                if (_autoReportMode != value)
                {
                    _autoReportMode = value;
                    RaisePropertyChanged(() => AutoReportMode);
                }
            }
        }

        /// <summary>
        /// Reads and writes the model directly, so a gain chosen here is live before Save; Cancel
        /// restores the constructor's snapshot.
        /// </summary>
        public int Gain
        {
            get { return _soundSettingsModel.Gain; }
            set
            {
                if (_soundSettingsModel.Gain != value)
                {
                    _soundSettingsModel.Gain = value;
                    RaisePropertyChanged(() => Gain);
                }
            }
        }

        /// <summary>
        /// Read-only; its change notifications come from the model through ReceiveWeakEvent.
        /// </summary>
        public int CurrentLevel
        {
            get { return _soundSettingsModel.CurrentLevel; }
        }

        public ObservableCollection<WaveInDevice> CaptureDevices
        {
            get { return _soundSettingsModel.CaptureDevices; }
        }

        public WaveInDevice SelectedDevice
        {
            get { return _soundSettingsModel.SelectedDevice; }
            set
            {
                if (_soundSettingsModel.SelectedDevice != value)
                {
                    _soundSettingsModel.SelectedDevice = value;
                    RaisePropertyChanged(() => SelectedDevice);
                }
            }
        }

        public bool IsTrackMikeChanges
        {
            get
            {
                return _isTrackMikeChanges;
            }
            // Raises a change notification on every assignment, even when the value is the same.
            set
            {
                _isTrackMikeChanges = value;
                RaisePropertyChanged(() => IsTrackMikeChanges);
            }
        }

        public bool SendingMode
        {
            get { return _sendingMode; }
            set
            {
                if (_sendingMode != value)
                {
                    _sendingMode = value;
                    RaisePropertyChanged(() => SendingMode);
                }
            }
        }

        public CommandsPageData CommandsData { get; private set; }
        public DataTemplate HotKeyTemplate { get; private set; }

        public bool UsePunctuator
        {
            get { return _usePunctuator; }
            set { Set(() => UsePunctuator, ref _usePunctuator, value); }
        }

        public bool IsStopByWindowChange
        {
            get { return _isStopByWindowChange; }
            set { Set(() => IsStopByWindowChange, ref _isStopByWindowChange, value); }
        }

        public void Save()
        {
            // Without a controller nothing is saved, including auto-start and the application
            // settings.
            if (!AppHelper.IsControllerCreated) return;

            // The hotkey is stored only when it differs from the controller's, and it is stored as
            // the value the controller then reports.
            if (AppHelper.GetController().Hotkey != SelectedHotKey)
            {
                AppHelper.GetController().Hotkey = SelectedHotKey;
                Settings.Default.Hotkey = (int)AppHelper.GetController().Hotkey;
            }
            
            // Copies the view model's sound options into the model; AutoReportMode,
            // IsTrackMikeChanges and SendingMode reach the model only here.
            _soundSettingsModel.Gain = Gain;
            _soundSettingsModel.AutoReportMode = AutoReportMode;
            
            _soundSettingsModel.SelectedDevice = SelectedDevice;
            _soundSettingsModel.IsTrackMikeChanges = IsTrackMikeChanges;
            _soundSettingsModel.SendingMode = SendingMode;


            Settings.Default.UsePunctuator = UsePunctuator;
            AppHelper.GetController().UsePunctuator = UsePunctuator;
            Settings.Default.IsStopByWindowChange = IsStopByWindowChange;
            AppHelper.GetController().IsStopByWindowChange = IsStopByWindowChange;
            // Application settings are persisted once, after all of them are set; the Run key is
            // updated last.
            Settings.Default.Save();
            UpdateAutoStartState();
        }

        /// <summary>
        /// Lets bindings re-read the model's gain after it changed outside this view model.
        /// </summary>
        public void UpdateGain()
        {
            RaisePropertyChanged(() => Gain);
        }

        public ICommand StartLearningAppCommand
        {
            get { return DictationCommands.StartLearningAppCommand; }
        }

        private void InitializeHotKeys()
        {
            // Builds a template in code that shows each hotkey as a TextBlock whose text comes
            // from the hotkey converter; HotKeys lists every Hotkey value.
            var template = new DataTemplate();
            var fec = new FrameworkElementFactory(typeof (TextBlock));
            fec.SetBinding(TextBlock.TextProperty, new Binding {Converter = new HotKeyToStringConverter()});
            template.VisualTree = fec;
            HotKeyTemplate = template;
            HotKeys = Enum.GetValues(typeof (Hotkey));
            HotKeyConverter = new HotKeyToStringConverter();
        }

        private void UpdateAutoStartState()
        {
            // When auto-start is enabled, writes the executable path under the product name;
            // otherwise removes that value. DeleteValue with false doesn't throw if the value is
            // absent.
            if (IsAutoStart)
            {
                using (RegistryKey registry = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true))
                {
                    if (registry != null)
                        registry.SetValue(VocoProjectResources.Resources.InternalProductName, AppHelper.FindExecutablePath());
                }
            }
            else
            {
                using (RegistryKey registry = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true))
                {
                    if (registry != null)
                        registry.DeleteValue(VocoProjectResources.Resources.InternalProductName, false);
                }
            }
        }

        public void Dispose()
        {
        }

        #region IWeakEventListener Members

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Forwards the model's change under the same property name, so bindings on the
            // pass-through properties update; other event managers are reported as not handled.
            if (managerType == typeof(PropertyChangedEventManager))
            {
                var ea = e as PropertyChangedEventArgs;
                RaisePropertyChanged(ea.PropertyName);
            }
            else
            {
                return false;
            }
            return true;
        }

        #endregion

        public void Cancel()
        {
            // Reverts only the two settings that were written live; the other fields were never
            // pushed to the model.
            _soundSettingsModel.SelectedDevice = _selectedDevice;
            _soundSettingsModel.Gain = _gain;
        }

    }
}
