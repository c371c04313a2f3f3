// Stand-in for SuperWebSocket's WebSocketServer (not served): a small RFC 6455 server over TcpListener.
// It accepts the handshake, reads the cookies, and passes text and binary frames to its events.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Config;

namespace SuperWebSocket
{
    public delegate void SessionHandler<TSession, TParam>(TSession session, TParam value);

    public class WebSocketServer<TSession> where TSession : WebSocketSession<TSession>, new()
    {
        private readonly List<TSession> sessions = new List<TSession>();
        private ServerConfig config;
        private TcpListener listener;
        private Thread acceptThread;

        public event SessionHandler<TSession, string> NewMessageReceived;
        public event SessionHandler<TSession, byte[]> NewDataReceived;
        public event SessionHandler<TSession, CloseReason> SessionClosed;

        public bool Setup(RootConfig rootConfig, ServerConfig config)
        {
            IPAddress address;
            this.config = config;
            return config.Port > 0 && IPAddress.TryParse(config.Ip, out address);
        }

        public bool Start()
        {
            try
            {
                listener = new TcpListener(IPAddress.Parse(config.Ip), config.Port);
                listener.Start();
            }
            catch (SocketException)
            {
                return false;
            }
            acceptThread = new Thread(Accept) { IsBackground = true };
            acceptThread.Start();
            return true;
        }

        public void Stop()
        {
            listener.Stop();
            foreach (var session in Sessions())
            {
                session.Close(CloseReason.ServerShutdown);
            }
        }

        private TSession[] Sessions()
        {
            lock (sessions)
            {
                return sessions.ToArray();
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    if (config.MaxConnectionNumber > 0 && Sessions().Length >= config.MaxConnectionNumber)
                    {
                        client.Close();
                        continue;
                    }
                    new Thread(() => Run(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Run(TcpClient client)
        {
            var session = new TSession();
            if (!session.Open(client))
            {
                return;
            }
            lock (sessions)
            {
                sessions.Add(session);
            }
            session.Started();
            CloseReason reason = session.Receive(
                text => NewMessageReceived?.Invoke(session, text),
                data => NewDataReceived?.Invoke(session, data));
            lock (sessions)
            {
                sessions.Remove(session);
            }
            SessionClosed?.Invoke(session, reason);
        }
    }
}
