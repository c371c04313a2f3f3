/*
 * Keeps the service's gain and signal level in step with an open capture device while the
 * ServiceManager is visible. The constructor hooks ServiceManager events only after the
 * application raises ControllerCreated, and unhooks them and stops capture on
 * ControllerDestroying. Becoming visible opens the device chosen in the settings. Each captured
 * buffer then updates the signal level on the dispatcher and, unless the user is changing it,
 * copies the device gain into the ServiceManager. User gain changes flow the other way, into the
 * device and the saved settings. Two flags tell the handlers which side is writing, so one change
 * doesn't echo back as the other.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using Obtano.Service;
using MikeRecorder;
using NAudio.Wave;
using log4net;

namespace DictationApp.Helpers
{
    /// <summary>
    /// Свойство Gain в ServiceManager передаётся как значение в dictate.dll. 
    /// Изменяя свойства ServiceManager, вы изменяете свойства микрофона в dictate.
    /// Обратный эффект так же оказывает влияние - при изменении свойств микрофона 
    /// так же изменяются свойства ServiceManager.
    /// </summary>
    internal sealed class ServiceManagerGainHelper
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof (ServiceManagerGainHelper));

        /// <summary>
        /// Open capture device; it is null whenever capture is stopped, and queued level updates
        /// check this before touching it.
        /// </summary>
        private Mike _mike;
        /// <summary>
        /// Index of the selected device among the capture devices; a negative value means the saved
        /// device was not found, and no capture is opened.
        /// </summary>
        private int _selectedDeviceId = -1;
        /// <summary>
        /// True only inside SetGainByTimer, so GainManager_GainChanged ignores gain values written
        /// by this helper.
        /// </summary>
        private bool _gainChangesByTimer;
        /// <summary>
        /// True while a user gain change is being applied; level updates then leave the
        /// ServiceManager gain alone.
        /// </summary>
        private bool _gainChangesByUser;
        // Устройство, которое не открылось, открывается снова не сразу, а через паузу
        private readonly DispatcherTimer _restartTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };

        public ServiceManagerGainHelper()
        {
            // Each tick retries a failed open. StartMike's own StopMike stops the timer, and a new
            // failure starts it again, so a failing device is retried every three seconds until it
            // opens or the ServiceManager is hidden.
            _restartTimer.Tick += delegate
                                      {
                                          StopMike();
                                          GetDevice();
                                          StartMike();
                                      };
            App application = AppHelper.GetApplication();
            application.ControllerCreated += delegate
                                                 {
                                                     ServiceManager.Instance.IsVisibleChanged += GainManager_IsVisibleChanged;
                                                     ServiceManager.Instance.GainChanged += GainManager_GainChanged;
                                                 };
            application.ControllerDestroying += delegate
                                                     {
                                                         ServiceManager.Instance.IsVisibleChanged -=
                                                             GainManager_IsVisibleChanged;
                                                         ServiceManager.Instance.GainChanged -= GainManager_GainChanged;
                                                         StopMike();
                                                     };
        }

        private void StartMike()
        {
            // The device is looked up on every start, so a device changed in the settings is
            // picked up; the previous device is released before the new one is opened.
            GetDevice();
            StopMike();
            if (_selectedDeviceId < 0) return;

            try
            {
                _gainChangesByTimer = false;
                _gainChangesByUser = false;
                var mikeFactory = new MikeFactory();
                _mike = mikeFactory.CreateWaveInEvent(_selectedDeviceId);
                _mike.DataAvailable += Mike_DataAvailable;

                _mike.RecordingStopped += delegate { };
                _mike.MicrophoneLevelChanged += delegate { };

                // Pushes the opened device's gain into the ServiceManager at once, instead of
                // waiting for the first buffer.
                UpdateServiceManagerGain();
            }
            catch (Exception exception)
            {
                // A failed open is only logged; the device is released and the restart timer
                // schedules another attempt.
                Logger.Debug(exception);
                StopMike();
                _restartTimer.Start();
            }
        }

        private void StopMike()
        {
            _restartTimer.Stop();
            try
            {
                // Only the data handler is detached before the reference is cleared.
                if (_mike != null)
                    _mike.DataAvailable -= Mike_DataAvailable;
            }
            finally
            {
                _mike = null;
            }
        }

        private void GetDevice()
        {
            // Before the controller exists, the previous device index is kept.
            if (!AppHelper.IsControllerCreated) return;

            var enumerator = WaveInEnumerator.Instance;
            _selectedDeviceId = enumerator.GetNumberByGuid(AppHelper.GetApplication().DictAppSettings.SelectedDevice);
            // With no matching device, the ServiceManager gain is set to 0.
            if (_selectedDeviceId < 0) SetGainByTimer(0);
        }

        private void UpdateServiceManagerGain()
        {
            if (_mike == null || !AppHelper.IsControllerCreated) return;
            SetGainByTimer(_mike.Gain);
        }

        // Усиление, выставленное самим помощником, а не пользователем, не сохраняется
        private void SetGainByTimer(int gain)
        {
            _gainChangesByTimer = true;
            ServiceManager.Instance.Gain = gain;
            _gainChangesByTimer = false;
        }

        private static Dispatcher GetDispatcher()
        {
            // Falls back to the current thread's dispatcher when no WPF Application is running.
            return Application.Current == null ? Dispatcher.CurrentDispatcher : Application.Current.Dispatcher;
        }

        #region Events

        private void GainManager_IsVisibleChanged(object sender, IsVisibleChangedEventArgs e)
        {
            if (e.NewValue) StartMike();
            else StopMike();
        }

        private void GainManager_GainChanged(object sender, ServicePropertyChangedEventArgs<double> e)
        {
            if (_gainChangesByTimer) return;
            _gainChangesByUser = true;
            // Convert.ToInt32 rounds the double to the nearest integer, with halves going to even:
            // 2.5 becomes 2 and 3.5 becomes 4. The device is written only when that result differs
            // from its current gain.
            int newValue = Convert.ToInt32(e.NewValue);
            if (_mike != null && newValue != _mike.Gain)
            {
                _mike.Gain = Convert.ToInt32(e.NewValue);
            } 
            // Усиление с монитора сохраняется в настройках и передаётся контроллеру, как из окна настроек
            SoundSettingsModel.Instance.Settings.Gain = newValue;
            AppHelper.GetApplication().DictAppSettings = SoundSettingsModel.Instance.Settings.DeepCopy();
            _gainChangesByUser = false;
        }

        private void Mike_DataAvailable(object sender, WaveInEventArgs e)
        {
            // The recorded bytes are copied so the queued work reads its own snapshot rather than
            // the event's buffer.
            var buffer = new byte[e.BytesRecorded];
            Array.Copy(e.Buffer, buffer, e.BytesRecorded);
            GetDispatcher().BeginInvoke(new Action(() =>
            {
                // Runs later on the dispatcher; capture may have stopped or the controller may be
                // gone by then, so both are checked again.
                if (_mike == null || !AppHelper.IsControllerCreated) return;
                ServiceManager.Instance.Settings.SignalLevel = LevelCalc.getSoundLevel(buffer);
                var currentGain = ServiceManager.Instance.Gain;
                // Gain is copied from the device only when it differs and no user change is in
                // progress. For example, a device at 40 while the ServiceManager shows 35 sets the
                // ServiceManager to 40.
                if (currentGain == _mike.Gain) return;
                if (_gainChangesByUser) return;
                SetGainByTimer(_mike.Gain);
            }));
        }

        #endregion
    }
}
