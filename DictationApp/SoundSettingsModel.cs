/*
 * Keeps one shared model of the audio capture devices and stores the chosen device, gain and list
 * of seen devices in DictAppSettings. Construction builds the device list, which may prompt the
 * user with a modal DeviceChooseWindow, and then starts a thread that polls for added or removed
 * devices every 3 s. Any change of selection resolves the device number, stops speech recognition
 * through the controller, and recreates the Mike recorder on the UI dispatcher. Recorded buffers
 * become a level value that is published to CurrentLevel on the dispatcher. When a recorder fails
 * to be created or stops with an error, updateTimer retries after a pause, and Dispose saves the
 * device list and ends the polling.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using DictationApp.Helpers;
using DictationApp.Options.ViewModels;
using DictationApp.Options.Views;
using GalaSoft.MvvmLight;
using log4net;
using MikeRecorder;
using NAudio.Wave;
using WsClient;

namespace DictationApp
{
    public sealed class SoundSettingsModel : ObservableObject, IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (SoundSettingsModel));

        /// <summary>
        /// Filled lazily by Instance or replaced by Init.
        /// </summary>
        private static SoundSettingsModel _instance;

        private ObservableCollection<WaveInDevice> captureDevices = new ObservableCollection<WaveInDevice>();

        private readonly DictAppSettings dictAppSettings;
        /// <summary>
        /// Stays -1 until SelectedMikeChanged resolves a number; StartMike creates nothing while it
        /// is negative.
        /// </summary>
        private int selectedDeviceId = -1;
        private WaveInDevice _selectedDevice;

        private int currentLevel;
        private Mike mike;

        /// <summary>
        /// Read by the polling thread on each pass; once true, that thread leaves its loop.
        /// </summary>
        private bool _isWatchStopped;
        // Микрофон, который не открылся, открывается снова не сразу, а через паузу
        private readonly DispatcherTimer updateTimer = new DispatcherTimer(DispatcherPriority.Normal, Application.Current.Dispatcher) { Interval = TimeSpan.FromSeconds(3) };

        /// <summary>
        /// The updateTimer field initializer uses Application.Current.Dispatcher, so the WPF
        /// Application must exist first. CreateDevices already recreates the recorder through
        /// SelectedDevice, and CreateNewMike then recreates it once more.
        /// </summary>
        private SoundSettingsModel(DictAppSettings dictAppSettings)
        {
            this.dictAppSettings = dictAppSettings;
            // StopMike stops this timer, so each Start gives exactly one retry; a failing
            // StartMike calls InvokeUpdate again, which repeats the retry every 3 s until a
            // recorder is created.
            updateTimer.Tick += (sender, args) =>
            {
                StopMike();
                UpdateDevices();
                StartMike();
            };
            CreateDevices(dictAppSettings);
            CreateNewMike();
        }

        internal DictAppSettings Settings
        {
            get { return dictAppSettings; }
        }

        /// <summary>
        /// When true, newly connected devices take over the selection and the user is prompted.
        /// </summary>
        public bool IsTrackMikeChanges {
            get { return dictAppSettings.IsTrackMikeChanges; }
            set { dictAppSettings.IsTrackMikeChanges = value; }
        }


        /// <summary>
        /// Builds the model from the application's settings on first use; a later Init replaces it.
        /// </summary>
        public static SoundSettingsModel Instance
        {
            get { return _instance ?? (_instance = new SoundSettingsModel(AppHelper.GetApplication().DictAppSettings)); }
        }

        public Guid SelectedDeviceGuid
        {
            get { return dictAppSettings.SelectedDevice; }
            set
            {
                if (!Equals(dictAppSettings.SelectedDevice, value))
                {
                    dictAppSettings.SelectedDevice = value;
                    // Becomes null if the Guid matches no device in CaptureDevices.
                    _selectedDevice = CaptureDevices.FirstOrDefault(dev => dev.Id == dictAppSettings.SelectedDevice);
                    SelectedMikeChanged();
                    RaisePropertyChanged("SelectedDevice");
                }
            }
        }

        private void SelectedMikeChanged()
        {
            var enumerator = WaveInEnumerator.Instance;
            // Converts the stored Guid into the device number used by MikeFactory; StartMike only
            // creates a recorder when this number is 0 or more.
            selectedDeviceId = enumerator.GetNumberByGuid(dictAppSettings.SelectedDevice);

            // Invoke is synchronous, so recognition is stopped before the recorder is recreated;
            // an error there is only logged and does not block the device switch.
            Application.Current.Dispatcher.Invoke(() =>
            { 
                try {
                    var ctr = AppHelper.GetController();
                    if (ctr != null)
                        ctr.StopAsr();
                }
                catch (Exception ex) {
                    log.Error("SelectedMikehanged ", ex);
                }

            });
            CreateNewMike();
        }

        public event Action MikeChanged;

        public WaveInDevice SelectedDevice
        {
            get { return _selectedDevice; }
            set
            {
                // A device with the same Id and Name is treated as unchanged, so the recorder is
                // not recreated.
                if (_selectedDevice != null && value!=null && _selectedDevice.Id == value.Id  && _selectedDevice.Name == value.Name)
                    return;

                _selectedDevice = value;
                // A null value leaves _selectedDevice null but stores the first listed device's
                // Id, or Guid.Empty if the list is empty.
                dictAppSettings.SelectedDevice = value != null ? value.Id : ((CaptureDevices.Count > 0) ? CaptureDevices[0].Id : Guid.Empty);
                SelectedMikeChanged();
                RaisePropertyChanged(()=>SelectedDevice);
            }
        }

        public ObservableCollection<WaveInDevice> CaptureDevices
        {
            get { return captureDevices; }
            private set
            {
                captureDevices = value;
                RaisePropertyChanged("CaptureDevices");
            }
        }

        public bool SendingMode
        {
            get { return dictAppSettings.SendingMode; }
            set
            {
                dictAppSettings.SendingMode = value;
            }
        }

        public bool AutoReportMode
        {
            get { return dictAppSettings.AutoReportMode; }
            set
            {
                dictAppSettings.AutoReportMode = value;
            }
        }


        /// <summary>
        /// The getter can return the previous value until the posted update runs; with no
        /// Application the value is dropped.
        /// </summary>
        public int CurrentLevel
        {
            get { return currentLevel; }
            set
            {
                if (System.Windows.Application.Current != null)
                    System.Windows.Application.Current.Dispatcher.BeginInvoke((Action) (() =>
                    {
                        currentLevel = value;
                        RaisePropertyChanged("CurrentLevel");
                    }));
            }
        }

        public int Gain
        {
            get
            {
                if (mike == null)
                    return 0;
                return mike.Gain;
            }
            set
            {
                // Settings are saved only when the recorder accepts the new gain, yet
                // PropertyChanged is raised even when the assignment throws.
                if (mike != null && mike.Gain != value)
                {
                    try
                    {
                        mike.Gain = value;
                        dictAppSettings.Gain = value;
                    }
                    catch (Exception ex)
                    {
                        log.Debug(ex);
                    }

                    RaisePropertyChanged(() => Gain);
                }
            }
        }

        public void Dispose()
        {
            // Saved so the next start's CreateDevices can tell which devices are new.
            dictAppSettings.ConnectedDevices = new List<Guid>(CaptureDevices.Select(dev => dev.Id));

            AppHelper.GetApplication().DictAppSettings = dictAppSettings;

            // The polling thread notices this after its current sleep, up to 3 s later.
            _isWatchStopped = true;

            StopMike();
        }

        private void ShowMessage(string message = "")
        {
            // No dialog is shown when there are no devices to choose from.
            if (CaptureDevices.Count == 0)
                return;

            // Invoke blocks the calling thread, including the polling thread, until the modal
            // dialog is closed; the settings are then written back to the application.
            Application.Current.Dispatcher.Invoke(() =>
            {
                var deviceChooseWindow = new DeviceChooseWindow();
                deviceChooseWindow.DataContext = new DeviceChooseViewModel(this, message);
                deviceChooseWindow.ShowDialog();
                deviceChooseWindow.Close();
                AppHelper.GetApplication().DictAppSettings = dictAppSettings;
            });
        }

        private void CreateDevices(DictAppSettings settings)
        {
            var prevDevices = settings.ConnectedDevices;
            CaptureDevices =
                new ObservableCollection<WaveInDevice>(
                    WaveInEnumerator.Instance.GetDevices().Select(dev => new WaveInDevice(dev)));

            // Three cases: no device was ever chosen, the remembered device is gone, or it is
            // present; the first two select the first device and prompt.
            var dev2 = CaptureDevices.FirstOrDefault(dev => dev.Id == settings.SelectedDevice);
            
            if (dev2 == null)
            {
                if (settings.SelectedDevice == Guid.Empty)
                {
                    SelectedDevice = CaptureDevices.FirstOrDefault();
                    ShowMessage("Выберите устройство звукозаписи для работы.");

                }
                else
                {
                    SelectedDevice = CaptureDevices.FirstOrDefault();
                    ShowMessage(
                        "Не обнаружено устройство звукозаписи, с которым производилась работа в прошлый раз. Выберите новое.");
                }
            }
            else
            {

                SelectedDevice = dev2;

                if (IsTrackMikeChanges)
                {
                    // Example: previous [A, B], now [A, B, C], A selected and tracking on, so C,
                    // the last unseen device, is selected and the user is asked to confirm.
                    bool isNewAppeared = CaptureDevices.Any(dev => prevDevices.All(d => d != dev.Id));
                    if (isNewAppeared)
                    {
                        SelectedDevice = CaptureDevices.LastOrDefault(dev => prevDevices.All(d => d != dev.Id));
                        ShowMessage("Программа обнаружила новые устройства звукозаписи. Выберите используемое.");
                    }
                }
            }
            
            // Recorded after any prompt, so the next run compares against the devices present now.
            dictAppSettings.ConnectedDevices=new List<Guid>(CaptureDevices.Select(dev => dev.Id));
            AppHelper.GetApplication().DictAppSettings = dictAppSettings;

            WatchDevices();

        }

        private void WatchDevices()
        {
            // Device lists are compared by Id only; an unchanged pass does nothing more than
            // sleep.
            new System.Threading.Thread(() =>
            {
                while (true)
                {
                    try
                    {
                        if (_isWatchStopped)
                            break;
                        Thread.Sleep(3000);

                        var newDevices = WaveInEnumerator.Instance.GetDevices().Select(device => 
                            new WaveInDevice(device)).ToList();

                        var removedDevices = CaptureDevices.Where(d => newDevices.All(dev => dev.Id != d.Id)).ToList();
                        // A missing selection counts as removed, so a replacement is chosen when
                        // devices change.
                        bool isCurRemoved = SelectedDevice == null || removedDevices.Any(dev => dev.Id == SelectedDevice.Id);

                        var appearedDevices = newDevices.Where(dev => CaptureDevices.All(d => d.Id != dev.Id)).ToList();

                        
                        if (removedDevices.Count == 0 && appearedDevices.Count == 0)
                            continue;

                        if (System.Windows.Application.Current != null)
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                // New devices are added and the replacement is chosen before
                                // removals, so the fallback can only pick a device outside
                                // removedDevices.
                                foreach (var device in appearedDevices)
                                    CaptureDevices.Add(device);

                                if (appearedDevices.Any())
                                {
                                    if (isCurRemoved || IsTrackMikeChanges)
                                        SelectedDevice = appearedDevices.FirstOrDefault();
                                }
                                else if (isCurRemoved)
                                {
                                    // Example: list [A, B], A selected, A unplugged and nothing
                                    // new, so B is selected, then A is removed and a prompt is
                                    // shown because B remains.
                                    SelectedDevice = CaptureDevices.FirstOrDefault(dev => removedDevices.All(removed => removed.Id != dev.Id));
                                }

                                foreach (var device in removedDevices)
                                    CaptureDevices.Remove(device);
                                // Prompts only when tracking sees new devices, or when the current
                                // device was lost and some device is still connected.
                                if ((IsTrackMikeChanges && appearedDevices.Any()) ||
                                    (isCurRemoved && newDevices.Any()))
                                {
                                    ShowMessage();
                                }
                            });
                    }
                    catch (Exception ex)
                    {
                        log.Error("Watch devices",ex);
                    }
                }

            }).Start();
        }

        private void CreateNewMike()
        {
            // Runs synchronously on the UI thread so the recorder and its events are always
            // created there.
            Application.Current.Dispatcher.Invoke(() =>
            {
                StopMike();
                StartMike();
            });
        }

        private void StartMike()
        {
            if (selectedDeviceId >= 0)
            {
                try
                {
                    var factory = new MikeFactory();
                    // A failure here, or in attaching handlers, drops the recorder and schedules a
                    // retry through updateTimer.
                    mike = factory.CreateWaveInEvent(selectedDeviceId);
                    mike.DataAvailable += mike_DataAvailable;
                    mike.RecordingStopped += mike_RecordingStopped;
                    mike.MicrophoneLevelChanged += mike_MicrophoneLevelChanged;
                    Gain = mike.Gain;
                }
                catch (Exception ex)
                {
                    log.Debug(ex);
                    StopMike();
                    InvokeUpdate();
                }
            }
        }

        private void mike_MicrophoneLevelChanged(object sender, int level)
        {
        }

        private void mike_RecordingStopped(object sender, StoppedEventArgs e)
        {
            if (e.Exception != null)
            {
                log.Debug(e.Exception);
                
                // Only stops caused by an error schedule a retry; a normal stop does nothing.
                InvokeUpdate();
            }
        }

        private void InvokeUpdate()
        {
            updateTimer.Start();
        }

        private void mike_DataAvailable(object sender, WaveInEventArgs e)
        {
                // Only BytesRecorded bytes are valid, so the level is computed over that part of
                // the buffer alone.
                var buffer = new byte[e.BytesRecorded];
                Array.Copy(e.Buffer, buffer, e.BytesRecorded);

                CurrentLevel = LevelCalc.getSoundLevel(buffer);
        }

        public void StopMike()
        {
            // Also cancels any pending retry, which is why the retry tick restarts the recorder
            // itself.
            updateTimer.Stop();
            if (mike != null)
            {
                try
                {
                    // Detaching keeps the dropped recorder from updating the level or scheduling
                    // retries.
                    mike.DataAvailable -= mike_DataAvailable;
                    mike.RecordingStopped -= mike_RecordingStopped;
                    mike.MicrophoneLevelChanged -= mike_MicrophoneLevelChanged;
                }
                catch (Exception ex)
                {
                    log.Debug(ex);
                }
                finally
                {
                    // The reference is cleared even when detaching throws.
                    mike = null;
                }
            }
        }

        private void UpdateDevices()
        {
        }

        /// <summary>
        /// Replaces any existing instance, including one Instance already created, with a model
        /// built from the given settings.
        /// </summary>
        internal static void Init(DictAppSettings settings)
        {
            _instance = new SoundSettingsModel(settings);
        }

   
    }
}
