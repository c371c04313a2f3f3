using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using FenvoTix;
using MikeRecorder;
using SuperSocket.SocketBase.Config;
using SuperWebSocket;
using WsClient;
using WsCommands;
using WsServer;
using Xunit;

namespace Program.Tests
{
    // The client side against the server built as in ServerTests, behind the licence check.
    public partial class ServerTests
    {
        private static T Take<T>(BlockingCollection<T> items)
        {
            T item;
            Assert.True(items.TryTake(out item, 10000), "nothing arrived");
            return item;
        }

        // The window's thread: what is posted to it waits until the test runs it.
        private sealed class WindowThreadContext : SynchronizationContext
        {
            public readonly BlockingCollection<Action> Posted = new BlockingCollection<Action>();

            public override void Post(SendOrPostCallback d, object state)
            {
                Posted.Add(() => d(state));
            }
        }

        // Started from a window's thread, the controller raises the client thread's events on it.
        [Fact]
        public void TheControllerConnectsStreamsTypesTheServersTextAndIsNotified()
        {
            StartServer(Settings(1, false));
            var received = new BlockingCollection<KeyValuePair<AsrSessionImpl, string>>();
            server.NewMessageReceived += (session, text) => received.Add(new KeyValuePair<AsrSessionImpl, string>(session, text));
            ProcessorTests.stub_clear_text();

            ClientController controller = new ClientControllerFactory().Create(port, false);
            var states = new BlockingCollection<AsrServerConnectionState>();
            var notes = new BlockingCollection<string>();
            var mikeErrors = new BlockingCollection<MikeErrorType>();
            var levels = new BlockingCollection<MessageMikeLevel.MikeLevel>();
            controller.MikeLevelChanged += (sender, level) => levels.Add(level);
            controller.ConnectionState += (sender, state) => states.Add(state);
            controller.ServerNotification += (sender, text) => notes.Add(text);
            controller.MikeError += (sender, error) => mikeErrors.Add(error);
            var window = new WindowThreadContext();
            SynchronizationContext.SetSynchronizationContext(window);
            try
            {
                controller.Start(new ClientConfig(), Hotkey.DoubleCtrl);
                Assert.Equal(MikeErrorType.NoDevice, Take(mikeErrors));
                Assert.Equal(Hotkey.None, controller.Hotkey);
                Assert.Equal(AsrServerConnectionState.Connecting, Take(states));
                Take(window.Posted)();
                Assert.Equal(AsrServerConnectionState.Connected, Take(states));
                Take(window.Posted)();
                Assert.Equal(AsrServerConnectionState.Ready, Take(states));

                controller.PrepareToStartAsr(IntPtr.Zero);
                KeyValuePair<AsrSessionImpl, string> start = Take(received);
                MessageStream stream = MessageWrapper.deserialize<MessageStream>(start.Value);
                Assert.True(stream.isStart);

                start.Key.SendText(MessageWrapper.serialize(new MessageText("новая тема", stream.streamId, true, new List<AsrSdkWord>())));
                Assert.Equal("Новая тема", ProcessorTests.WindowText("Новая тема"));

                // Оценка громкости речи, как её шлёт AsrEngineImpl.sendMikeLevel
                start.Key.SendText(MessageWrapper.serialize(new MessageMikeLevel(MessageMikeLevel.MikeLevel.LoudSpeech)));
                Take(window.Posted)();
                Assert.Equal(MessageMikeLevel.MikeLevel.LoudSpeech, Take(levels));

                DictationServerStarter.pool.NotifyShutdown("Сервер выключается");
                Take(window.Posted)();
                Assert.Equal("Сервер выключается", Take(notes));
            }
            finally
            {
                controller.Stop();
            }
        }

        public class SilentSession : WebSocketSession<SilentSession>
        {
            protected override void OnSessionStarted()
            {
                Send(MessageWrapper.serialize(new MessageReady(new ProtectionData())));
            }
        }

        // The watchdog closes it after 30-60 s; the idle check (max idle time) only runs after the 60 s queue wait.
        [Fact]
        public void AConnectionOnWhichNothingArrivesIsClosed()
        {
            var silent = new WebSocketServer<SilentSession>();
            int silentPort = FreePort();
            silent.Setup(new RootConfig(), new ServerConfig { Ip = "127.0.0.1", Port = silentPort });
            Assert.True(silent.Start());
            var client = new LorreviaClientImpl("127.0.0.1", silentPort, false, "desk-1", "tests", 0, log4net.LogManager.GetLogger("tests"));
            var events = new BlockingCollection<string>();
            client.ServerConnected += (sender, ready) => events.Add("connected " + ready);
            client.ServerDisconnected += (sender, isError) => events.Add("disconnected");
            try
            {
                client.Init();
                client.Start();
                Assert.Equal("connected False", Take(events));
                Assert.Equal("connected True", Take(events));
                string next;
                Assert.True(events.TryTake(out next, 75000));
                Assert.Equal("disconnected", next);
            }
            finally
            {
                client.Shutdown();
                silent.Stop();
            }
        }

        [Fact]
        public void ThePortTheAppWritesIsTheOneTheClientReads()
        {
            var helper = new DesktopIdHelper(dir + "settings");
            LorreviaClientSettings first = helper.Read();
            Assert.False(string.IsNullOrEmpty(first.DesktopId));
            first.Port = 34017;
            helper.Write(first);
            LorreviaClientSettings read = new DesktopIdHelper(dir + "settings").Read();
            Assert.Equal(34017, read.Port);
            Assert.Equal(first.DesktopId, read.DesktopId);
        }

        [Fact]
        public void TheSoundLevelOfALoudAndASilentBuffer()
        {
            var loud = new byte[3200];
            BitConverter.GetBytes((short)-32000).CopyTo(loud, 100);
            Assert.Equal(97, LevelCalc.getSoundLevel(loud));
            Assert.Equal(0, LevelCalc.getSoundLevel(new byte[3200]));
        }

        [Fact]
        public void ADoubleCtrlTogglesAndAnotherKeyBetweenCancels()
        {
            int pressed = 0;
            var hook = new HotkeyHook(() => pressed++);
            hook.Set(Hotkey.DoubleCtrl);
            const int down = 0x100, up = 0x101;
            hook.OnKey(up, 0xA2, 1000);
            hook.OnKey(up, 0xA2, 1300);
            Assert.Equal(1, pressed);
            hook.OnKey(up, 0xA2, 2000);
            hook.OnKey(down, 0x41, 2100);
            hook.OnKey(up, 0xA2, 2200);
            hook.OnKey(up, 0xA2, 3000);
            Assert.Equal(1, pressed);
        }
    }
}
