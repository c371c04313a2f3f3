using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using AsrServer;
using DictationUtils;
using STC.SpeechRecognition;
using SuperSocket.SocketBase.Config;
using WebSocket4Net;
using WsCommands;
using WsServer;
using Xunit;

namespace Program.Tests
{
    // The tests begin behind the licence check: they build what DictationServerStarter builds, without Protect.
    public partial class ServerTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "server-" + Guid.NewGuid()) + Path.DirectorySeparatorChar;
        private readonly List<IDisposable> toClose = new List<IDisposable>();
        private WsAsrServer server;
        private int port;

        public ServerTests()
        {
            Directory.CreateDirectory(dir + "theme");
            if (BugReporter.Instance == null)
            {
                BugReporter.CreateInstance(true, "ServerTests");
            }
        }

        public void Dispose()
        {
            toClose.ForEach(c => c.Dispose());
            if (server != null)
            {
                server.Stop();
            }
        }

        /// <summary>A port on 127.0.0.1 that nothing listens on.</summary>
        internal static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int free = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return free;
        }

        private ServerSettings Settings(int engineCount, bool dynamic, string dataPath = "")
        {
            string file = dir + "server.config";
            File.WriteAllText(file, string.Format(
                "<configuration><configSections><section name=\"serverConfig\" type=\"AsrServer.ServerSettings, AsrServer\" /></configSections>" +
                "<serverConfig ip=\"127.0.0.1\" profile=\"general\" theme=\"{0}theme\" engineCount=\"{1}\" useDynamicEnginePool=\"{2}\" themeDynamicAllocation=\"{2}\" dataPath=\"{3}\" /></configuration>",
                dir, engineCount, dynamic ? "true" : "false", dataPath));
            var map = new ExeConfigurationFileMap { ExeConfigFilename = file };
            return (ServerSettings)ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None).GetSection("serverConfig");
        }

        private void StartServer(ServerSettings settings)
        {
            var factory = new AsrEnginePoolFactory(settings);
            DictationServerStarter.pool = settings.UseDynamicEnginePool ? factory.CreateDynamicPool(false) : factory.CreateFixedPool(false);
            server = new WsAsrServer();
            server.NewMessageReceived += (session, text) => session.Engine.PushText(text);
            server.SessionClosed += (session, reason) => session.OnSessionStopped(reason);
            port = FreePort();
            Assert.True(server.Setup(new RootConfig(), new ServerConfig { Ip = settings.Ip, Port = port, MaxConnectionNumber = settings.EngineCount * 3 }));
            Assert.True(server.Start());
        }

        private Client Connect(string desktopId, string version = "0.2")
        {
            var client = new Client(port, version, desktopId);
            toClose.Add(client);
            return client;
        }

        private sealed class Client : IDisposable
        {
            private readonly BlockingCollection<string> messages = new BlockingCollection<string>();
            private readonly WebSocket socket;
            public readonly ManualResetEventSlim Closed = new ManualResetEventSlim();

            public Client(int port, string version, string desktopId)
            {
                var cookies = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("CLIENT_APP_NAME", "tests") };
                cookies.Add(new KeyValuePair<string, string>("VERSION", version));
                if (desktopId != null)
                {
                    cookies.Add(new KeyValuePair<string, string>("DESKTOP_ID", desktopId));
                }
                socket = new WebSocket("ws://127.0.0.1:" + port + "/", "", cookies);
                socket.MessageReceived += (sender, e) => messages.Add(e.Message);
                socket.Closed += (sender, e) => Closed.Set();
                socket.Open();
            }

            public string NextText(params MessageWrapper.MessageType[] types)
            {
                string text;
                while (messages.TryTake(out text, 10000))
                {
                    if (Array.IndexOf(types, MessageWrapper.getMessageType(text)) >= 0)
                    {
                        return text;
                    }
                }
                throw new TimeoutException("No " + string.Join(", ", types));
            }

            public T Next<T>(MessageWrapper.MessageType type)
            {
                return MessageWrapper.deserialize<T>(NextText(type));
            }

            public void Send<T>(T msg) where T : BaseMessage
            {
                socket.Send(MessageWrapper.serialize(msg));
            }

            public void Dispose()
            {
                socket.Close();
                Closed.Wait(5000);
            }
        }

        private static void AssertClosedWith(Client client, string text)
        {
            Assert.Equal(text, client.Next<MessageForUser>(MessageWrapper.MessageType.FOR_USER).text);
            Assert.True(client.Closed.Wait(5000));
        }

        [Fact]
        public void ASessionIsServedFromReadyToShutdown()
        {
            StartServer(Settings(1, false));
            Client client = Connect("desk-1");
            Assert.NotNull(client.Next<MessageReady>(MessageWrapper.MessageType.READY).protectionData);

            client.Send(new MessageStream(true, 4, false, false));
            MessageStream started = client.Next<MessageStream>(MessageWrapper.MessageType.START_STOP_STREAM);
            Assert.True(started.isStart);
            Assert.Equal(4, started.streamId);
            client.Send(new MessageState(9, 0));
            Assert.Equal(9, client.Next<MessageState>(MessageWrapper.MessageType.STATE).seq);
            client.Send(new MessagePing("эхо", false));
            Assert.Equal("эхо", client.Next<MessagePing>(MessageWrapper.MessageType.PING).text);
            client.Send(new MessageStream(false, 4, false, true));
            MessageStream stopped = client.Next<MessageStream>(MessageWrapper.MessageType.START_STOP_STREAM);
            Assert.False(stopped.isStart);
            Assert.Equal(4, stopped.streamId);

            DictationServerStarter.pool.NotifyShutdown("Сервер выключается");
            Assert.Equal("Сервер выключается", client.Next<MessageForUser>(MessageWrapper.MessageType.FOR_USER).text);
        }

        // The engine's speech-level estimate with the thresholds of the server's config; a pause gives none.
        [Fact]
        public void SpeechIsTooLoudAtOnceAndTooQuietAfterASecondAndAPauseIsNotEstimated()
        {
            ServerSettings settings = Settings(1, false);
            var quality = new SpeechQuality { dBLoudThreshold = settings.DBLoudThreshold, dBQuietThreshold = settings.DBQuietThreshold, InertiaToUp = settings.InertiaToUp, InertiaToDown = settings.InertiaToDown };
            quality.Init();
            short[] loud = Enumerable.Repeat((short)30000, 1600).ToArray();
            Assert.Equal(InputQuality.TooLoud, quality.Calc(loud, SpeechState.Speech));
            Assert.Equal(InputQuality.Null, quality.Calc(loud, SpeechState.Silence));

            quality.Init();
            short[] quiet = Enumerable.Repeat((short)300, 1600).ToArray();
            Assert.Equal(InputQuality.Null, quality.Calc(quiet, SpeechState.Speech));
            for (int block = 1; block < 20; block++)
            {
                quality.Calc(quiet, SpeechState.Speech);
            }
            Assert.Equal(InputQuality.TooQuiet, quality.Calc(quiet, SpeechState.Speech));
        }

        [Fact]
        public void AWrongVersionOrNoDesktopIdIsRefused()
        {
            StartServer(Settings(1, false));
            Assert.Contains("'0.1'", Connect("desk-1", "0.1").Next<MessageForUser>(MessageWrapper.MessageType.FOR_USER).text);
            Client anonymous = Connect(null);
            Assert.StartsWith("Cannot get desktopId", anonymous.Next<MessageForUser>(MessageWrapper.MessageType.FOR_USER).text);
            Assert.True(anonymous.Closed.Wait(5000));
        }

        [Fact]
        public void TheSameDesktopTakesTheEngineOverAndOthersFindNoLicense()
        {
            StartServer(Settings(1, false));
            Client first = Connect("desk-1");
            first.Next<MessageReady>(MessageWrapper.MessageType.READY);
            Client second = Connect("desk-1");
            second.Next<MessageReady>(MessageWrapper.MessageType.READY);
            AssertClosedWith(first, VocoProjectResources.Resources.AnotherAppTookLicense);

            AssertClosedWith(Connect("desk-2"), VocoProjectResources.Resources.ServerNoFreeLicense);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ClosingASessionReleasesItsEngine(bool dynamicPool)
        {
            StartServer(Settings(1, dynamicPool));
            Client first = Connect("desk-1");
            first.Next<MessageReady>(MessageWrapper.MessageType.READY);
            first.Dispose();
            for (int i = 0; ; i++)
            {
                string text = Connect("desk-2").NextText(MessageWrapper.MessageType.READY, MessageWrapper.MessageType.FOR_USER);
                if (MessageWrapper.getMessageType(text) == MessageWrapper.MessageType.READY)
                {
                    break;
                }
                Assert.True(i < 20, text);
                Thread.Sleep(100);
            }
        }
        [Fact]
        public void TheUserThemeIsTheFolderHoldingNotifyBinAndTheGrammarFallsBack()
        {
            string themes = dir + "themes";
            Directory.CreateDirectory(Path.Combine(themes, "a"));
            Directory.CreateDirectory(Path.Combine(themes, "b"));
            File.WriteAllText(Path.Combine(themes, "b") + "\\" + HardcodedSettings.NOTIFY_FILE_NAME, "");
            Assert.Equal(Path.Combine(themes, "b"), DictationServerStarter.TryFindUserTheme(themes));
            Assert.Equal(string.Empty, DictationServerStarter.TryFindUserTheme(dir + "none"));

            ServerSettings settings = Settings(1, false);
            settings.UserTheme = Path.Combine(themes, "b");
            Assert.Equal(settings.UserTheme, new Grammar(settings).GetGrammar().Theme);
            settings.UserTheme = dir + "none";
            Assert.Equal(settings.Theme, new Grammar(settings).GetGrammar().Theme);

            // a theme that fails to load is not handed to the next client: each one tries again
            ServerSettings dynamicSettings = Settings(1, true);
            var shared = new Grammar(dynamicSettings);
            shared.ReleaseGrammar(shared.GetGrammar());
            Directory.Delete(dynamicSettings.Theme);
            Assert.ThrowsAny<Exception>(() => shared.GetGrammar());
            Assert.ThrowsAny<Exception>(() => shared.GetGrammar());
        }

        private sealed class RecordingSession : AsrSession
        {
            private readonly SoundTextSender sender;

            public RecordingSession(SoundTextSender sender)
            {
                this.sender = sender;
            }

            public void SendFiles(SoundTextPairMsg msg) { sender.Put(msg); }
            public string GetDesktopId() { return "desk-1"; }
            public string GetRemoteEndpointId() { return "127.0.0.1_1"; }
            public string GetClientAppName() { return "tests"; }
            public void SendText(string text) { }
            public void SendAndClose(string msg) { }
        }

        [Fact]
        public void RecordedSoundAndTextArePostedAndThenDeleted()
        {
            string url = "http://127.0.0.1:" + FreePort() + "/files/";
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            try
            {
                string data = dir + "data" + Path.DirectorySeparatorChar;
                Directory.CreateDirectory(data);
                File.WriteAllText(data + "old.wav", "");
                var sender = new SoundTextSender(data, url);
                sender.Start();
                for (int i = 0; i < 100 && File.Exists(data + "old.wav"); i++)
                {
                    Thread.Sleep(20);
                }
                Assert.False(File.Exists(data + "old.wav"));

                var recorder = new Recorder(new RecordingSession(sender), data, "user-1", "test", true);
                recorder.Start();

                // sending turned off during a recording drops it; turned on again, the next recording is made
                recorder.Put(true);
                for (int i = 0; i < 100 && Directory.GetFiles(data).Length == 0; i++)
                {
                    Thread.Sleep(20);
                }
                recorder.SendingMode = false;
                Assert.Empty(Directory.GetFiles(data));
                recorder.SendingMode = true;

                recorder.Put(true);
                recorder.Put(new byte[3200]);
                recorder.Put("привет мир\n");
                recorder.Put(false);

                IAsyncResult pending = listener.BeginGetContext(null, null);
                Assert.True(pending.AsyncWaitHandle.WaitOne(10000));
                HttpListenerContext context = listener.EndGetContext(pending);
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                context.Response.Close();
                Assert.Contains("name=\"soundFile\"", body);
                Assert.Contains("name=\"textFile\"", body);
                Assert.Contains("привет мир", body);
                Assert.Contains("user-1", body);
                for (int i = 0; i < 100 && Directory.GetFiles(data).Length > 0; i++)
                {
                    Thread.Sleep(20);
                }
                Assert.Empty(Directory.GetFiles(data));
                recorder.Stop();
                sender.Stop();
            }
            finally
            {
                listener.Close();
            }
        }
    }
}
