/*
 * Represents one WebSocket client connection of the dictation server and binds it to a speech
 * engine from the shared pool in DictationServerStarter. On start it checks the VERSION,
 * DESKTOP_ID and CLIENT_APP_NAME cookies, and sends a message and closes when any check fails;
 * otherwise it borrows an engine. The server's close handler calls OnSessionStopped, which returns
 * the engine to the pool. Incoming frames reach the engine through the Engine property, and
 * SendFiles hands finished recordings to the shared uploader.
 */
using System;
using System.Collections.Concurrent;
using AsrServer;
using DictationUtils;
using log4net;
using SuperSocket.SocketBase;
using WsCommands;

namespace WsServer {
    internal class AsrSessionImpl : SuperWebSocket.WebSocketSession<AsrSessionImpl>, AsrServer.AsrSession {
        private static readonly ILog logger = LogManager.GetLogger(typeof (AsrSessionImpl));
        private string remoteEndPointId;
        /// <summary>
        /// Volatile because socket event handlers read it through Engine on other threads. It stays
        /// null until a free engine is obtained, and those handlers drop incoming frames meanwhile.
        /// </summary>
        private volatile MyAsrEngine engine;
        private string desktopId;
        private string clientAppName;
        /// <summary>
        /// Set only under engineLock; it lets OnSessionStarted return an engine it acquired after
        /// the session had already stopped.
        /// </summary>
        private bool _isSessionStopped;
        private readonly object engineLock = new object();

        public AsrSessionImpl() {
            remoteEndPointId = string.Empty;
            
        }

        public MyAsrEngine Engine
        {
            get { return engine; }
        }

        public override string ToString() {
            return string.Format("Endpoint '{0}' desktopId '{1}' clientAppName '{2}'", GetRemoteEndpointId(), GetDesktopId(), GetClientAppName());
        }

        protected override void OnSessionStarted() {
            remoteEndPointId = RemoteEndPoint.ToString().Replace(':', '_');
            var versionCookie = Cookies["VERSION"];
            if (versionCookie == null) {
                // A missing cookie is compared as version 0.0, so a client that sends none is
                // rejected unless the server version is itself 0.0.
                versionCookie = "0.0";
            }
            if (!BaseMessage.VERSION.Equals(versionCookie))
            {
                var msg = string.Format("Your Dictation app's version is '{0}' but this server's version is '{1}'. Please install the latest version of the app.", versionCookie, BaseMessage.VERSION);
                logger.WarnFormat(msg);
                SendAndClose(msg);
                return;
            }

            desktopId = Cookies["DESKTOP_ID"];
            clientAppName = Cookies["CLIENT_APP_NAME"];

            // Both cookies are required; an empty value still passes this null check.
            if (desktopId == null || clientAppName == null)
            {
                var msg = string.Format("Cannot get desktopId/clientAppName from cookies for {0}", RemoteEndPoint.ToString());
                logger.WarnFormat(msg);
                SendAndClose(msg);
                return;
            }
            
            try
            {
                logger.DebugFormat("OnSessionStarted desktopId '{0}' clientAppName='{1}'", desktopId, clientAppName);
                string message;
                // движок берётся и отдаётся под одной блокировкой с OnSessionStopped: пул получает его назад один раз
                lock (engineLock)
                {
                    engine = DictationServerStarter.pool.GetFreeEngine(this, out message);
                    // If OnSessionStopped ran before this lock was taken, no later call will
                    // release the engine, so it goes back to the pool here.
                    if (_isSessionStopped && engine != null)
                    {
                        DictationServerStarter.pool.ReleaseEngine(this, engine);
                    }
                }
                // A null engine means the pool gave none, and its out message is what the client
                // is shown.
                if (engine == null)
                {
                    logger.Debug("OnSessionStarted done: engine = null");
                    SendAndClose(message);
                    return;
                }
            }
            catch (Exception e) {
                // The failure is reported to the client and passed to BugReporter's Terminate; the
                // method then still reaches its final log line.
                logger.Fatal("OnSessionStarted", e);
                SendAndClose(e.ToString());
                BugReporter.Instance.Terminate(e);
            }
            logger.Debug("OnSessionStarted done");
        }

        /// <summary>
        /// Sends the text wrapped as a MessageForUser, then closes with the same text as the close
        /// reason. Errors are only logged, so callers on failure paths never get an exception back.
        /// </summary>
        public void SendAndClose(string msg) {    
            try
            {
                logger.InfoFormat("SendAndClose: {0}", msg);
                this.SendText(MessageWrapper.serialize(new MessageForUser(msg)));

                this.CloseWithHandshake(msg);             
            } catch(Exception e) {
                logger.Info("SendAndClose", e);
            }
        }

        /// <summary>
        /// Runs from the server's SessionClosed handler. The flag is set even when no engine is
        /// held yet, so a start still in progress releases its own engine.
        /// </summary>
        public void OnSessionStopped(CloseReason value) {
            logger.InfoFormat("OnSessionStopped: '{0}'", value);
            try {                
                lock (engineLock) {
                    _isSessionStopped = true;
                    if (engine != null) {
                        DictationServerStarter.pool.ReleaseEngine(this, engine);
                    }
                }
                logger.InfoFormat("OnSessionStopped: done");
            } catch(Exception e) {    
                logger.Error("OnSessionStopped", e);
            }
        }
            
        public void SendText(string text) {
            Send(text);
        }

        public string GetRemoteEndpointId() {
            return remoteEndPointId;
        }

        public string GetDesktopId()
        {
            return desktopId;
        }

        public string GetClientAppName()
        {
            return clientAppName;
        }

        /// <summary>
        /// Only queues the message; the upload and file deletion happen later on the sender's
        /// thread.
        /// </summary>
        public void SendFiles(SoundTextPairMsg msg) {
            DictationServerStarter.soundTextSender.Put(msg);
        }
    }
}
