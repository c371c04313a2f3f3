using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using FenvoTix;
using log4net;
using MikeRecorder;
using NAudio.Wave;
using Obtano.Service;
using Processor;
using UserCommands;
using WinApiHelper;
using WsCommands;

namespace WsClient
{
    /// <summary>
    /// Связывает микрофон, клиент сервера распознавания и Processor, который печатает текст в активное окно.
    /// Без WPF: WsClient запускает его и под Mono.
    /// </summary>
    internal sealed class DictateClientController : ClientController
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(DictateClientController));

        private readonly VocoClient client;
        private readonly Engine engine;
        private readonly string inputFile;
        private readonly string outputFile;
        private readonly HotkeyHook hotkeyHook;
        private Mike mike;
        private Thread fileReader;
        private ClientConfig config;
        private Hotkey hotkey = Hotkey.None;
        private bool isStopByWindowChange;
        private IntPtr targetWindow;
        private volatile bool isReady;
        private SynchronizationContext context;

        public event EventHandler<MikeErrorType> MikeError;
        public event EventHandler<string> ServerNotification;
        public event EventHandler<ProtectionData> ProtectionDataNotification;
        public event EventHandler<AsrServerConnectionState> ConnectionState;
        public event EventHandler<ServicePropertyChangedEventArgs<double>> GainChanged;
        public event EventHandler<MessageMikeLevel.MikeLevel> MikeLevelChanged;

        /// <param name="inputFile">Отладка: звук из wav-файла вместо микрофона, если не пусто</param>
        /// <param name="outputFile">Отладка: итоговый текст дописывается в файл, если не пусто</param>
        public DictateClientController(VocoClient client, Engine engine, string inputFile, string outputFile)
        {
            this.client = client;
            this.engine = engine;
            this.inputFile = inputFile;
            this.outputFile = outputFile;
            hotkeyHook = new HotkeyHook(ChangeEngineState);

            client.ServerConnected += OnServerConnected;
            client.ServerDisconnected += (sender, isError) =>
            {
                isReady = false;
                engine.TurnOff();
                Raise(ConnectionState, AsrServerConnectionState.Idle);
            };
            client.TextReceived += (sender, msg) =>
            {
                engine.ProcessText(msg);
                if (msg.isFinal && !string.IsNullOrEmpty(outputFile))
                {
                    File.AppendAllText(outputFile, msg.text + Environment.NewLine);
                }
            };
            client.StreamReceived += (sender, msg) => engine.PutMessageStream(msg.streamId, msg.isStart);
            client.ShutdownNotificationReceived += (sender, msg) => Raise(ServerNotification, msg.text);
            client.ProtectionDataReceived += (sender, data) => Raise(ProtectionDataNotification, data);
            client.MikeLevelReceived += (sender, msg) => Raise(MikeLevelChanged, msg.level);
            engine.StreamStartedStoppedChanged += (isStart, streamId, isSpelling) =>
                client.SendStartStopStream(new MessageStream(isStart, streamId, isSpelling, false));
            engine.CommandStatusChanged += (name, status) => logger.DebugFormat("Command '{0}': {1}", name, status);
            engine.EngineStateChanged += (sender, isPartial) => { };
        }

        // События приходят в поток, который запустил контроллер (окно WinForms или WPF)
        private void Raise<T>(EventHandler<T> handler, T value)
        {
            SynchronizationContext started = context;
            if (handler == null)
            {
                return;
            }
            if (started != null && started != SynchronizationContext.Current)
            {
                started.Post(state => handler(this, value), null);
            }
            else
            {
                handler(this, value);
            }
        }

        private void OnServerConnected(object sender, bool ready)
        {
            isReady = ready;
            Raise(ConnectionState, ready ? AsrServerConnectionState.Ready : AsrServerConnectionState.Connected);
            if (ready && engine.Mode == EngineState.WAITING_FOR_READY)
            {
                engine.TurnOn(targetWindow);
            }
        }

        public void Start(ClientConfig config, Hotkey hotkey)
        {
            context = SynchronizationContext.Current;
            engine.Start();
            client.Init();
            Hotkey = hotkey;
            Config = config;
            Raise(ConnectionState, AsrServerConnectionState.Connecting);
            client.Start();
        }

        public void Stop()
        {
            IsStopByWindowChange = false;
            StopAsr();
            hotkeyHook.Dispose();
            CloseSound();
            client.Stop();
            client.Shutdown();
            engine.Stop();
        }

        public Hotkey Hotkey
        {
            get { return hotkey; }
            set { hotkey = hotkeyHook.Set(value) ? value : Hotkey.None; }
        }

        public bool UsePunctuator
        {
            get { return engine.UsePunctuator; }
            set { engine.UsePunctuator = value; }
        }

        public ClientConfig Config
        {
            get { return config; }
            set
            {
                ClientConfig old = config;
                config = value;
                if ((mike == null && fileReader == null) || old.deviceName != value.deviceName)
                {
                    OpenSound();
                    // другой микрофон открывается со своим усилением: ему задаётся усиление из настроек
                    if (mike != null && old.deviceName != value.deviceName)
                    {
                        mike.Gain = value.gain;
                    }
                }
                if (old.gain != value.gain)
                {
                    if (mike != null)
                    {
                        mike.Gain = value.gain;
                    }
                    Raise(GainChanged, new ServicePropertyChangedEventArgs<double>(null, old.gain, value.gain));
                }
            }
        }

        public EngineState Mode
        {
            get { return engine.Mode; }
        }

        public bool IsStopByWindowChange
        {
            get { return isStopByWindowChange; }
            set
            {
                if (isStopByWindowChange != value)
                {
                    isStopByWindowChange = value;
                    WatchWindowChange(value);
                }
            }
        }

        // ServiceManager (WPF) нужен только приложению в трее, которое это включает
        private void WatchWindowChange(bool watch)
        {
            if (watch)
            {
                ServiceManager.Instance.ServiceStopped += StopAsr;
            }
            else
            {
                ServiceManager.Instance.ServiceStopped -= StopAsr;
            }
        }

        public void PrepareToStartAsr(IntPtr hwnd)
        {
            targetWindow = hwnd;
            if (isReady)
            {
                engine.TurnOn(hwnd);
            }
            else
            {
                engine.SetWaiting();
                client.Start();
            }
        }

        public void StopAsr()
        {
            engine.TurnOff();
        }

        public void ChangeEngineState()
        {
            if (engine.Mode == EngineState.OFF)
            {
                PrepareToStartAsr(Win32Api.GetForegroundWindow());
            }
            else
            {
                StopAsr();
            }
        }

        private void OpenSound()
        {
            CloseSound();
            if (!string.IsNullOrEmpty(inputFile))
            {
                fileReader = new Thread(ReadInputFile) { IsBackground = true };
                fileReader.Start();
                return;
            }
            List<string> names = WaveInEnumerator.Instance.GetDevicesNames();
            int number = names.IndexOf(config.deviceName ?? string.Empty);
            if (number < 0)
            {
                number = names.Count > 0 ? 0 : -1;
            }
            if (number < 0)
            {
                Raise(MikeError, MikeErrorType.NoDevice);
                return;
            }
            try
            {
                mike = new MikeFactory().CreateWaveInEvent(number);
                mike.DataAvailable += (sender, e) => SendSound(e.Buffer, e.BytesRecorded);
                mike.RecordingStopped += (sender, e) =>
                {
                    if (e.Exception != null)
                    {
                        Raise(MikeError, MikeErrorType.Disconnected);
                    }
                };
                Raise(MikeError, MikeErrorType.NoError);
            }
            catch (Exception e)
            {
                logger.Warn("Cannot open the microphone", e);
                mike = null;
                Raise(MikeError, MikeErrorType.NoDevice);
            }
        }

        private void CloseSound()
        {
            if (mike != null)
            {
                mike.Dispose();
                mike = null;
            }
            if (fileReader != null)
            {
                fileReader.Interrupt();
                fileReader = null;
            }
        }

        private void SendSound(byte[] buffer, int length)
        {
            if (engine.Mode == EngineState.ON)
            {
                var data = new byte[length];
                Array.Copy(buffer, data, length);
                client.SendSoundData(data, 0, length);
            }
        }

        // Отладка: файл проигрывается, как будто сказан в микрофон, по 100 мс
        private void ReadInputFile()
        {
            try
            {
                using (var reader = new WaveFileReader(inputFile))
                {
                    var buffer = new byte[reader.WaveFormat.AverageBytesPerSecond / 10];
                    int read;
                    while ((read = reader.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        SendSound(buffer, read);
                        Thread.Sleep(100);
                    }
                }
            }
            catch (ThreadInterruptedException)
            {
            }
            catch (Exception e)
            {
                logger.Warn("Cannot read the input file", e);
                Raise(MikeError, MikeErrorType.NoDevice);
            }
        }

        public List<ReplaceCommand> GetReplaceCommands()
        {
            return engine.GetReplaceCommands();
        }

        public bool AddReplaceCommands(ReplaceCommand cmd)
        {
            return engine.AddReplaceCommands(cmd);
        }

        public bool RemoveReplaceCommands(ReplaceCommand cmd)
        {
            return engine.RemoveReplaceCommands(cmd);
        }

        public bool ChangeReplaceCommand(ReplaceCommand oldCmd, ReplaceCommand newCmd)
        {
            return engine.ChangeReplaceCommand(oldCmd, newCmd);
        }

        public ReplaceCommand UpdateSystemCommandText(ReplaceCommand cmd, string newText)
        {
            return engine.UpdateSystemCommandText(cmd, newText);
        }
    }
}
