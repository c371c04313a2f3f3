/*
 * Maintains one WebSocket connection to a server, with all connection state and traffic handled on
 * a single background worker thread. The socket's event handlers and the public request methods
 * only add objects to a blocking queue. The worker takes those objects one at a time and
 * dispatches on their type to connect, disconnect, send text or binary data, or turn incoming text
 * into events. Connection state moves IDLE, CONNECTING, CONNECTED, READY, DISCONNECTING and back
 * to IDLE, and sends are only attempted in READY. Nothing queued is processed until Init starts
 * the worker and the watchdog timer, and Shutdown stops both.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using log4net;
using SuperSocket.ClientEngine;
using WebSocket4Net;
using WsCommands;
using FenvoTix.Properties;
using VocoProjectResources;
using ErrorEventArgs = SuperSocket.ClientEngine.ErrorEventArgs;

namespace FenvoTix {
    public sealed class LorreviaClientImpl : VocoClient {
        private readonly ILog log;
        private readonly string url;
        private readonly List<KeyValuePair<string, string>> cookies = new List<KeyValuePair<string, string>>();
        private readonly List<KeyValuePair<string, string>> customHeaderItems = new List<KeyValuePair<string, string>>();
        /// <summary>
        /// Mixed work queue holding incoming text as string, WebSocketStateMessage for socket
        /// events and connect/disconnect requests, outgoing message objects, and DataMessage sound
        /// chunks. It is unbounded, so Add never blocks the caller.
        /// </summary>
        private readonly BlockingCollection<Object> queue = new BlockingCollection<Object>();
        /// <summary>
        /// Current socket, replaced on each connect from IDLE and set to null in OnClosed. Events
        /// whose sender is not this instance are treated as stale and ignored.
        /// </summary>
        private WebSocket webSocket;
        private readonly Thread thread;
        private enum WebSocketState {
            IDLE,
            CONNECTING,
            CONNECTED,
            READY,
            DISCONNECTING
        }

        /// <summary>
        /// Changed on the worker thread by OnConnect, OnOpened, OnReady, OnDisconnect and OnClosed.
        /// </summary>
        private WebSocketState state;
        private static readonly string USER_AGENT = VocoProjectResources.Resources.InternalProductName;
        /// <summary>
        /// Used as the queue wait timeout, so the worker wakes at least this often to run the idle
        /// check and clear the watchdog flag even with no traffic.
        /// </summary>
        private static readonly int SERVER_PING_TIMEOUT_MS = 60000; //60 seconds
        private static readonly int WATCH_DOG_TIMEOUT = 30000; //disconnect if queue's poling (GET) thread is not pulling the queue each 30sec
        private static readonly int SHUTDOWN_TERMINATION_TIMEOUT_MS = 1500; //Wait 1.5 seconds for the GET thread to stop
        /// <summary>
        /// Restarted on every connect request, on READY, on every incoming message and on every
        /// send attempt made in READY.
        /// </summary>
        private readonly Stopwatch idleTimer = new Stopwatch();
        /// <summary>
        /// Zero or negative disables the idle disconnect, because the check in ThreadProc requires
        /// a positive value.
        /// </summary>
        private readonly int maxIdleTimeMs;
        private System.Threading.Timer watchDog;
        /// <summary>
        /// Heartbeat flag: the timer sets it to 1 and the worker clears it to 0 on each loop pass.
        /// It is volatile so each thread sees the other's write.
        /// </summary>
        private volatile int watchDogValue;

        public LorreviaClientImpl(string ip, int port, bool useTls, string desktopId, string clientAppName, int maxIdleTimeS, ILog log) {

            this.log = log;
            // Example: maxIdleTimeS 300 gives 300000 ms.
            maxIdleTimeMs = maxIdleTimeS * 1000;

            // Every cookie value except VERSION gets a trailing ';' before the list is handed to
            // the WebSocket constructor.
            cookies = new List<KeyValuePair<string, string>>();
            cookies.Add(new KeyValuePair<string, string>("SESSION_ID", desktopId + ";"));     //Used to differentiate websocket clients
            cookies.Add(new KeyValuePair<string, string>("DESKTOP_ID", desktopId + ";"));     //Used to determine the addressed desktop
            cookies.Add(new KeyValuePair<string, string>("CLIENT_APP_NAME", clientAppName + ";"));
            cookies.Add(new KeyValuePair<string, string>("VERSION", BaseMessage.VERSION));


            if (useTls) {
                url = String.Format("wss://{0}:{1}/", ip, port);
            } else {
                url = String.Format("ws://{0}:{1}/", ip, port);
            }
            log.InfoFormat("Server's URL: '{0}'", url);
            log.InfoFormat("DesktopId: '{0}' ClientId '{1}'", desktopId, clientAppName);

            // The worker is only created here and is started by Init. As a background thread it
            // does not keep the process alive.
            thread = new Thread(ThreadProc) {
                IsBackground = true,
                Name = "LorreviaClientImplThread"
            };
        }


        /// <summary>
        /// Worker loop: waits up to SERVER_PING_TIMEOUT_MS for an item and dispatches it by runtime
        /// type. It then runs the idle check and clears the watchdog flag, whether or not an item
        /// arrived.
        /// </summary>
        private void ThreadProc(Object args) {
            try {
                log.InfoFormat("{0} started", Thread.CurrentThread.Name);
                while (true) {
                    Object x;
                    if (queue.TryTake(out x, SERVER_PING_TIMEOUT_MS)) {
                        Type type = x.GetType();
                        // Strings here come only from webSocket_MessageReceived. Outgoing protocol
                        // messages are matched with 'is', so any BaseMessage subtype is serialized
                        // and sent.
                        if (type == typeof(String)) {
                            ProcessIncomingMessage((String)x);
                        } else if (type == typeof(WebSocketStateMessage)) {
                            ProcessWebSocketStateMessage((WebSocketStateMessage)x);
                        } else if (x is BaseMessage) {
                            SendTextMessage((BaseMessage)x);
                        } else if (type == typeof(DataMessage)) {
                            SendDataMessage((DataMessage)x);
                        } else {
                            // An unknown item ends the worker, because this exception is not an
                            // interrupt and the catch below rethrows it.
                            log.WarnFormat("Unexpected object's type: " + type);
                            throw new ApplicationException("Unexpected object's type: " + type);
                        }
                    }
                    // Example: with maxIdleTimeMs 300000, a READY connection with no sends or
                    // receipts for 300 s is closed through OnDisconnect. ServerDisconnected is
                    // raised once the Closed event comes back through the queue.
                    if (maxIdleTimeMs > 0 && state == WebSocketState.READY) {
                        if (idleTimer.ElapsedMilliseconds >= maxIdleTimeMs) {
                            log.InfoFormat("No activity from client for '{0}' ms. The server will be disconnected.", idleTimer.ElapsedMilliseconds);
                            OnDisconnect();
                        }
                    }
                    // Marks the worker alive for TimerCallback; reached after every dispatch and
                    // after every timed-out wait.
                    watchDogValue = 0;
                }
            } catch (Exception e) {
                log.WarnFormat("{0} interrupted", Thread.CurrentThread.Name);
                // An interrupt from Shutdown while blocked in TryTake, or an abort, ends the
                // thread quietly. Any other exception is rethrown and escapes the thread.
                if (!(e is ThreadInterruptedException) && !(e is ThreadAbortException)) {
                    throw;
                }
            } finally {
                log.InfoFormat("{0} stopped", Thread.CurrentThread.Name);
            }
        }

        /// <summary>
        /// Runs connect/disconnect requests and socket events on the worker thread. OPENED, ERROR
        /// and CLOSED carry the raising socket as sender so events from stale sockets can be told
        /// apart.
        /// </summary>
        private void ProcessWebSocketStateMessage(WebSocketStateMessage msg) {
            log.DebugFormat("WebSocketStateMessage: '{0}'", msg.messageType);
            switch (msg.messageType) {
                case WebSocketStateMessage.MessageType.CONNECT:
                    OnConnect();
                    break;

                case WebSocketStateMessage.MessageType.OPENED:
                    OnOpened(msg.sender);
                    break;

                case WebSocketStateMessage.MessageType.ERROR:
                    // The event args are cast back to ErrorEventArgs, which webSocket_Error stored
                    // in the message.
                    OnError((ErrorEventArgs)msg.eventArgs, msg.sender);
                    break;

                case WebSocketStateMessage.MessageType.CLOSED:
                    OnClosed(false, msg.sender);
                    break;

                case WebSocketStateMessage.MessageType.DISCONNECT:
                    OnDisconnect();
                    break;
                default:
                    log.WarnFormat("Unexpected message type: " + msg.messageType);
                    throw new ApplicationException("Unexpected message type: " + msg.messageType);
            }
        }

        /// <summary>
        /// Drops the chunk with only a debug log unless READY. Send exceptions are logged and
        /// swallowed so the worker keeps running.
        /// </summary>
        private void SendDataMessage(DataMessage msg) {
            if (state == WebSocketState.READY) {
                idleTimer.Restart();
                try {
                    log.DebugFormat("sending: size: {0}, offset: {1}", msg.length, msg.offset);
                    webSocket.Send(msg.data, msg.offset, msg.length);
                } catch (Exception e) {
                    log.Warn("SendDataMessage: ", e);
                }
            } else {
                log.DebugFormat("Cannot send data msg from state '{0}'", state);
            }
        }

        /// <summary>
        /// Serializes with MessageWrapper and sends as text. As with binary data, messages queued
        /// before READY are discarded, not held.
        /// </summary>
        private void SendTextMessage(BaseMessage msg) {
            if (state == WebSocketState.READY) {
                idleTimer.Restart();
                try {
                    log.DebugFormat("Tx: '{0}'", msg.getMessageType());
                    webSocket.Send(MessageWrapper.serialize(msg));
                    log.DebugFormat("Tx: '{0}' - OK", msg.getMessageType());
                } catch (Exception e) {
                    log.Warn("SendTextMessage: ", e);
                }
            } else {
                log.DebugFormat("Cannot send text msg from state '{0}'", state);
            }
        }

        /// <summary>
        /// Reads the message type first, then deserializes into the matching class and raises its
        /// event on the worker thread. The next queue item waits until subscribers return.
        /// </summary>
        private void ProcessIncomingMessage(string text) {
            var type = MessageWrapper.getMessageType(text);
            // Mike-level messages are kept out of the debug log.
            if (type != MessageWrapper.MessageType.MIKE_LEVEL)
                log.DebugFormat("Incoming msg: '{0}' {1}", type, text);

            // Any incoming message counts as activity for the idle check, including transport
            // pings.
            idleTimer.Restart();
            switch (type) {
                case MessageWrapper.MessageType.START_STOP_STREAM:
                    MessageStream streamMsg = MessageWrapper.deserialize<MessageStream>(text);
                    StreamReceived(this, streamMsg);
                    break;

                case MessageWrapper.MessageType.TEXT:
                    MessageText textMsg = MessageWrapper.deserialize<MessageText>(text);
                    TextReceived(this, textMsg);
                    break;

                case MessageWrapper.MessageType.PING:
                    MessagePing pingMsg = MessageWrapper.deserialize<MessagePing>(text);
                    // Transport-level pings only refresh the idle timer above; other pings go to
                    // PingReceived subscribers.
                    if (!pingMsg.isTransportPing) {
                        PingReceived(this, pingMsg);
                    }
                    break;

                case MessageWrapper.MessageType.FOR_USER:
                    MessageForUser forUserMsg = MessageWrapper.deserialize<MessageForUser>(text);
                    ShutdownNotificationReceived(this, forUserMsg);
                    break;

                case MessageWrapper.MessageType.MIKE_LEVEL:
                    MessageMikeLevel micMsg = MessageWrapper.deserialize<MessageMikeLevel>(text);
                    MikeLevelReceived(this, micMsg);
                    break;

                case MessageWrapper.MessageType.READY:
                    MessageReady readyMsg = MessageWrapper.deserialize<MessageReady>(text);
                    // Moves state to READY, after which sends are attempted.
                    OnReady(readyMsg);
                    break;

                case MessageWrapper.MessageType.STATE:
                    MessageState stateMsg = MessageWrapper.deserialize<MessageState>(text);
                    StateReceived(this, stateMsg);
                    break;

                default:
                    // Propagates out of ThreadProc and ends the worker.
                    throw new ApplicationException("Unexpected message type: " + type);
            }
        }

        /// <summary>
        /// From IDLE, creates a fresh socket and opens it. From READY or CONNECTED it only
        /// re-reports the status (true means ready), and from CONNECTING or DISCONNECTING it just
        /// warns.
        /// </summary>
        private void OnConnect() {
            log.DebugFormat("OnConnect from '{0}'", state);
            if (state == WebSocketState.IDLE) {
                try {
                    log.InfoFormat("Connecting to '{0}'...", url);
                    webSocket = new WebSocket(url, "", cookies, customHeaderItems, USER_AGENT, "",
                        WebSocketVersion.Rfc6455, null);
                    

                    webSocket.ReceiveBufferSize = Settings.Default.ReceiveBufferSize;
                    log.DebugFormat("ReceiveBufferSize {0}", webSocket.ReceiveBufferSize);
                    webSocket.NoDelay = true;
                    log.DebugFormat("Created ws: {0}, bufferSize={1}", webSocket, webSocket.ReceiveBufferSize);

                    // These handlers only enqueue, so the socket's own threads never change state
                    // directly.
                    webSocket.Opened += webSocket_Opened;
                    webSocket.Error += webSocket_Error;
                    webSocket.Closed += webSocket_Closed;
                    webSocket.MessageReceived += webSocket_MessageReceived;

                    state = WebSocketState.CONNECTING;
                    webSocket.Open();
                } catch (Exception e) {
                    log.Warn(e);
                    // If creating or opening the socket throws, state returns to IDLE so a later
                    // Start can try again.
                    state = WebSocketState.IDLE;
                }
            } else if (state == WebSocketState.READY) {
                log.DebugFormat("Server is already in 'READY' state");
                if (ServerConnected != null) {
                    ServerConnected(this, true);
                }
            } else {
                if (state == WebSocketState.CONNECTED) {
                    if (ServerConnected != null) {
                        ServerConnected(this, false);
                    }
                }
                log.WarnFormat("Cannot start connecting from state '{0}'", state);
            }
            idleTimer.Restart();
        }

        /// <summary>
        /// Only closes from CONNECTED or READY. The state stays DISCONNECTING until the socket's
        /// Closed event reaches OnClosed, which resets it to IDLE.
        /// </summary>
        private void OnDisconnect() {
            if (state == WebSocketState.CONNECTED || state == WebSocketState.READY) {
                try {
                    log.InfoFormat("Disconnecting from '{0}'...", url);
                    state = WebSocketState.DISCONNECTING;
                    webSocket.Close();
                } catch (Exception e) {
                    log.Warn(e);
                    OnClosed(false, null);
                }
            } else {
                log.WarnFormat("Cannot disconnect from state '{0}'", state);
            }
        }

        private void OnOpened(Object sender) {
            // The sender check ignores Opened from a socket that has since been replaced.
            if (webSocket != null && webSocket.Equals(sender)) {
                log.DebugFormat("OnOpened from '{0}'", state);
                state = WebSocketState.CONNECTED;
                log.InfoFormat("Connected to '{0}'", url);
                if (ServerConnected != null) {
                    // False means connected but not yet READY; true follows in OnReady.
                    ServerConnected.Invoke(this, false);
                }
            } else {
                log.Debug("Old OnOpened");
            }
        }

        private void OnError(ErrorEventArgs errMsg, Object sender) {
            if (webSocket != null && webSocket.Equals(sender)) {
                log.DebugFormat("OnError from '{0}'", state);
                log.Info("Error from WebSockets", errMsg.Exception);
                // An error is handled as a close with isError true, so state returns to IDLE and
                // the socket is dropped. A later Closed event from the same socket then finds
                // webSocket null and is only logged.
                OnClosed(true, sender);
            } else {
                log.Debug("Old OnError", errMsg.Exception);
            }
        }

        private void OnReady(MessageReady msg) {
            log.DebugFormat("OnReady {0} from '{1}'", msg, state);
            // Applied without checking the current state.
            state = WebSocketState.READY;
            idleTimer.Restart();
            log.InfoFormat("Server is 'READY'");
            if (ServerConnected != null) {
                ServerConnected.Invoke(this, true);
            }
            if (ProtectionDataReceived != null) {
                ProtectionDataReceived.Invoke(this, msg.protectionData);
            }
        }

        /// <summary>
        /// Returns to IDLE after a close or error: unhooks the handlers, drops the socket and
        /// raises ServerDisconnected with isError. Events from another socket, or arriving after
        /// the socket is gone, are only logged.
        /// </summary>
        private void OnClosed(bool isError, Object sender) {
            if (webSocket != null) {
                if (webSocket.Equals(sender)) {
                    log.DebugFormat("OnClosed from '{0}' isError='{1}'", state, isError);
                    if (!isError) {
                        log.InfoFormat("Disconnected");
                    } else {
                        log.InfoFormat("Disconnected by error");
                    }
                    state = WebSocketState.IDLE;
                    Unsubscribe();
                    webSocket = null;
                    if (ServerDisconnected != null) {
                        ServerDisconnected.Invoke(this, isError);
                    }
                } else {
                    log.Debug("Old OnClosed");
                }
            } else {
                log.Debug("webSocket is closed (null)");
            }
        }

        /// <summary>
        /// Requires webSocket to be non-null; both callers check that first.
        /// </summary>
        private void Unsubscribe() {
            webSocket.Opened -= webSocket_Opened;
            webSocket.Error -= webSocket_Error;
            webSocket.Closed -= webSocket_Closed;
            webSocket.MessageReceived -= webSocket_MessageReceived;
        }

        /// <summary>
        /// Two-tick watchdog: a tick sets the flag to 1 and the worker clears it. If the next tick,
        /// WATCH_DOG_TIMEOUT later, still finds 1, the socket is closed from this timer thread, and
        /// the resulting Closed event is handled by the worker.
        /// </summary>
        private void TimerCallback(object x) {
            //If watchDogValue == 1 the queue thread did not report itself as alive during the last period

            if (watchDogValue == 1) {
                // Local copy, because the worker may set webSocket to null between the check and
                // the Close call.
                WebSocket localWs = webSocket;
                if (localWs != null) {
                    log.Warn("WatchDog is closing the connection...");
                    //Close the connection in order to force re-connect, if any error wasn't reported by the server
                    try {
                        localWs.Close("WatchDog");
                    } catch (Exception e) {
                        log.Warn("TimerCallback: ", e);
                    }
                }
            } else {
                watchDogValue = 1;
            }
        }

        private void webSocket_MessageReceived(object sender, MessageReceivedEventArgs e) {
            log.DebugFormat("webSocket: RX");
            // e.Message is a string, which ThreadProc routes to ProcessIncomingMessage.
            queue.Add(e.Message);
        }

        private void webSocket_Closed(Object sender, EventArgs e) {
            log.DebugFormat("webSocket_Closed:");
            queue.Add(new WebSocketStateMessage(WebSocketStateMessage.MessageType.CLOSED, e, sender));
        }

        private void webSocket_Error(Object sender, ErrorEventArgs e) {
            log.Debug("webSocket_Error:", e.Exception);
            queue.Add(new WebSocketStateMessage(WebSocketStateMessage.MessageType.ERROR, e, sender));
        }

        private void webSocket_Opened(Object sender, EventArgs e) {
            log.DebugFormat("webSocket_Opened");
            queue.Add(new WebSocketStateMessage(WebSocketStateMessage.MessageType.OPENED, e, sender));
        }

        #region public API

        public event EventHandler<bool> ServerConnected;
        public event EventHandler<bool> ServerDisconnected;
        public event EventHandler<MessageText> TextReceived;
        public event EventHandler<MessageMikeLevel> MikeLevelReceived;
        public event EventHandler<MessagePing> PingReceived;
        public event EventHandler<MessageStream> StreamReceived;
        public event EventHandler<MessageForUser> ShutdownNotificationReceived;
        public event EventHandler<MessageState> StateReceived;
        public event EventHandler<ProtectionData> ProtectionDataReceived;

        /// <summary>
        /// Starts the worker and a watchdog timer whose first tick is immediate. A second call
        /// throws, because a Thread can only be started once.
        /// </summary>
        public void Init() {
            thread.Start();

            watchDog = new Timer(new TimerCallback(TimerCallback), null, 0, WATCH_DOG_TIMEOUT);
        }

        /// <summary>
        /// Stops the timer, interrupts the worker and waits up to SHUTDOWN_TERMINATION_TIMEOUT_MS
        /// before aborting it. The socket is then unhooked and closed on the calling thread, since
        /// no worker is left to handle its events; items still queued are not processed.
        /// </summary>
        public void Shutdown() {
            if (watchDog != null) {
                watchDog.Dispose();
            }
            thread.Interrupt();
            if (!thread.Join(SHUTDOWN_TERMINATION_TIMEOUT_MS)) {
                thread.Abort();
            }
            if (webSocket != null) {
                try {
                    Unsubscribe(); // in case the webSocket.Close wouze not send us a Closed event`
                } catch (Exception e) {
                    log.Debug("Shutdown: Unsubscribe()", e);
                }
                try {
                    webSocket.Close();
                    Thread.Sleep(350); // give it a chance to end non abruptly the connection
                } catch (Exception e) {
                    log.Debug("Shutdown: Close", e);
                }
            }
            log.Debug("Shutdown: done");
        }

        /// <summary>
        /// Only queues a CONNECT request. The worker carries it out, and any outcome is reported
        /// through ServerConnected or ServerDisconnected.
        /// </summary>
        public void Start() {
            log.Debug("START pushed");
            queue.Add(new WebSocketStateMessage(WebSocketStateMessage.MessageType.CONNECT, new EventArgs(), this));
        }

        public void Stop() {
            log.Debug("STOP pushed");
            queue.Add(new WebSocketStateMessage(WebSocketStateMessage.MessageType.DISCONNECT, new EventArgs(), this));
        }

        /// <summary>
        /// Queued like every send and dropped later if the connection is not READY when the worker
        /// reaches it.
        /// </summary>
        public void SendPing(MessagePing msg) {
            log.Debug("PING pushed");
            queue.Add(msg);
        }

        public void RequestState(int seq) {
            log.DebugFormat("RQ {0} pushed", seq);
            // Queues a MessageState built from seq and -1 for the worker to send.
            queue.Add(new MessageState(seq, -1));
        }

        public void SendStartStopStream(MessageStream msg) {
            log.DebugFormat("StartStop '{0}' pushed", msg.isStart);
            queue.Add(msg);
        }

        /// <summary>
        /// Each call adds one queue item, and the single worker takes items in order, so chunks are
        /// sent in call order.
        /// </summary>
        public void SendSoundData(byte[] data, int offset, int length) {
            log.DebugFormat("{0}psh", length);
            queue.Add(new DataMessage(data, offset, length));
        }

        #endregion
    }
}
