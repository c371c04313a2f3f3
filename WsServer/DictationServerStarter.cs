/*
 * Creates and tears down a single process-wide dictation server. CreateInstance reads settings and
 * starts the recording uploader, then the private constructor builds the engine pool, starts
 * protection and binds a WebSocket server to the first usable port in a range. The pool, settings
 * and uploader are static fields that AsrSessionImpl uses directly, so they are meant for use
 * between CreateInstance and DeleteInstance. Server events go to the session: data and text frames
 * reach its engine, and closes reach OnSessionStopped. DeleteInstance can warn clients first, then
 * stops the listener, the uploader and the pool, and clears the instance so another can be
 * created.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AsrServer;
using AsrServer.Protection;
using DictationUtils;
using log4net;
using SuperSocket.Facility.PolicyServer;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Config;
using SuperSocket.SocketEngine.Configuration;
using WsCommands;

namespace WsServer {
    public sealed class DictationServerStarter
    {
        private static DictationServerStarter instance;
        private static readonly ILog logger = LogManager.GetLogger(typeof (DictationServerStarter));
        /// <summary>
        /// Stays -1 until a port has been bound; the constructor either sets it or throws.
        /// </summary>
        private readonly int selectedPort = -1;
        internal static AsrEnginePool pool;
        internal static ServerSettings serverConfig;
        private readonly WsAsrServer server;
        internal static SoundTextSender soundTextSender;

        private readonly Object dummy1 = typeof(PolicyServer);
        private readonly Object dummy2 = typeof(Server);

        /// <summary>
        /// Throws when an instance already exists. If the constructor throws, the uploader started
        /// here is stopped before the exception is rethrown.
        /// </summary>
        public static DictationServerStarter CreateInstance(bool sendingMode, int portRangeFrom, int portRangeUntil) {
            if (instance != null)
            {
                throw new ApplicationException("Server is already created");
            }
            var path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            logger.DebugFormat("App path = '{0}", path);
            // Changes the process's current directory, so every relative path used afterwards
            // resolves against the folder holding this assembly.
            Directory.SetCurrentDirectory(path);
            serverConfig = ServerSettings.GetConfig();
            logger.Debug("Server's config is read");
            // -1 means no range was given, and the range becomes the configured port alone; for
            // example, Port 8080 gives [8080, 8081).
            if (portRangeFrom == -1)
            {
                portRangeFrom = serverConfig.Port;
                portRangeUntil = serverConfig.Port + 1;
            }
            serverConfig.UserTheme = TryFindUserTheme(HardcodedSettings.Instance.UserThemesFolder);
            soundTextSender = new SoundTextSender(serverConfig.DataPath, HardcodedSettings.Instance.FileSenderUrl);
            soundTextSender.Start();
            logger.Debug("SoundTextSender started");

            try
            {
                instance = new DictationServerStarter(c =>
                {
                    c.Port = HardcodedSettings.Instance.PortRangeFrom; //should never be used
                    c.Ip = serverConfig.Ip;
                    // Allows three connections per engine; for example, 4 engines give 12.
                    c.MaxConnectionNumber = serverConfig.EngineCount*3;
                    c.MaxRequestLength = 100000;
                    c.Name = "DictationServer";
                }, sendingMode, portRangeFrom, portRangeUntil);
            }
            catch (Exception)
            {
                // сервер не создан: запущенный отправитель не должен работать дальше
                soundTextSender.Stop();
                throw;
            }
            logger.Debug("Server's instance is created");
            return instance;
        }

        public static void DeleteInstance(string messageForClients) {
            logger.Debug("DeleteInstance...");
            if (instance == null)
            {
                logger.Warn("Server is not created");
                return;
            }
            if (messageForClients != null) {
                logger.DebugFormat("NotifyShutdown '{0}'...", messageForClients);
                pool.NotifyShutdown(messageForClients);
                // Gives the shutdown notice time to reach clients before the listener stops and
                // their sessions close.
                Thread.Sleep(3000);
            }
            logger.Debug("Stopping instance...");
            instance.server.Stop();
            logger.Debug("Stopping sender...");
            soundTextSender.Stop();
            logger.Debug("Waiting for ASR engine pool...");
            pool.Shutdown();
            // Clearing the instance lets CreateInstance run again.
            instance = null;
            logger.Debug("ASR engine pool was deleted.");
            logger.Debug("DeleteInstance done.");
        }

        public static ProtectionData GetProtectionData() {
            return Protect.Instance.ActivateProtectionDataSnapshot;
        }

        public static ProtectionData GetUpdateProtectionData()
        {
            return Protect.Instance.UpdateProtectionDataSnapshot;
        }

        public int SelectedPort {
            get { return selectedPort; }
        }

        /// <summary>
        /// Ignored until the constructor has created the pool.
        /// </summary>
        public static bool SendingMode {
            set
            {
                if (pool != null)
                {
                    pool.SendingMode = value;
                }
            }
        }

        private DictationServerStarter(Action<ServerConfig> configurator, bool sendingMode, int portRangeFrom, int portRangeUntil) {
            logger.Debug("DictationServerStarter ctor...");
            var poolFactory = new AsrEnginePoolFactory(serverConfig);
            // The pool is built before any port is tried, because sessions borrow engines from it
            // as soon as the listener accepts them.
            pool = serverConfig.UseDynamicEnginePool ? poolFactory.CreateDynamicPool(sendingMode) : poolFactory.CreateFixedPool(sendingMode);
            logger.DebugFormat("DictationServerStarter ctor: pool created UseDynamicEnginePool='{0}'", serverConfig.UseDynamicEnginePool);

            var started = false;
            
            Protect.Instance.StartProtect();

            // Tries ports in the half-open range [portRangeFrom, portRangeUntil) and builds a
            // fresh server for each one. A failed Start moves on to the next port, but a failed
            // Setup throws at once.
            for (var port = portRangeFrom; port < portRangeUntil; port++) {
                server = new WsAsrServer();
                logger.Debug("DictationServerStarter ctor: WsAsrServer created");
                server.SessionClosed += server_SessionClosed;
                server.NewMessageReceived += server_NewMessageReceived;
                server.NewDataReceived += server_NewDataReceived;

                var socketServerConfig = new RootConfig {DisablePerformanceDataCollector = true};
                // This local hides the static settings field of the same name for the rest of the
                // loop body. The configurator lambda still reads the static one.
                var serverConfig = new ServerConfig();
                configurator(serverConfig);
                logger.Debug("DictationServerStarter ctor: configurator is ready");
                logger.DebugFormat("DictationServerStarter ctor: try to use port {0}...", port);
                // Replaces the placeholder port that the configurator set.
                serverConfig.Port = port;
                var isSetUp = server.Setup(socketServerConfig, serverConfig);
                if (!isSetUp) {

                    throw new ApplicationException("Cannot setup WebSocket server");
                }
                var result = server.Start();
                if (!result) {
                    logger.WarnFormat("DictationServerStarter ctor: cannot start using port {0}", port);
                    continue;
                }
                selectedPort = port;
                logger.InfoFormat("Listen to port {0}", port);
                started = true;
                break;
            }

            if (!started) {
                throw new ApplicationException("Cannot start WebSocket server");
            }

            logger.Debug("DictationServerStarter ctor done.");
        }

        private void server_SessionClosed(AsrSessionImpl session, CloseReason value) {
            session.OnSessionStopped(value);
        }

        private void server_NewDataReceived(AsrSessionImpl session, byte[] value) {
            // Frames for a session without an engine, such as one rejected at start, are dropped.
            session.Engine?.PushData(value);
        }

        private void server_NewMessageReceived(AsrSessionImpl session, string value) {
            session.Engine?.PushText(value);
        }

        /// <summary>
        /// Checks the enumerated folders in reverse order, and the first one holding the notify
        /// file wins: if A and B both hold it, B is returned. Any exception, such as a missing
        /// folder, ends the scan and yields an empty string.
        /// </summary>
        public static string TryFindUserTheme(string path) {
            try {
                var dirs = Directory.EnumerateDirectories(path);
                dirs = dirs.Reverse();
                foreach (var dir in dirs) {
                    logger.InfoFormat("Scanning '{0}' for user's theme...", dir);
                    var lmFile = dir + "\\" + HardcodedSettings.NOTIFY_FILE_NAME;
                    if (!File.Exists(lmFile))
                    {
                        continue;
                    }
                    logger.InfoFormat("Found user's theme in '{0}'", dir);
                    return dir;
                }
            } catch (Exception) {}
            logger.InfoFormat("No user's themes found in '{0}'", path);
            return string.Empty;
        }
    }
}
