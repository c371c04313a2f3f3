// Stand-in for SuperWebSocket's WebSocketSession (not served): one client connection of the RFC 6455
// server in WebSocketServer.cs - handshake, cookies, frames in and out, the closing handshake.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using SuperSocket.SocketBase;

namespace SuperWebSocket
{
    public class WebSocketSession<TSession> where TSession : WebSocketSession<TSession>, new()
    {
        private const string Guid = "258EAFA5-E914-47DA-95CA-C5AB0DC85B11";
        private readonly object sendLock = new object();
        private TcpClient client;
        private Stream stream;
        private volatile bool closeSent;
        private CloseReason? closedBy;

        public IPEndPoint RemoteEndPoint { get; private set; }

        /// <summary>Cookies of the handshake request; null for a missing name.</summary>
        public CookieDictionary Cookies { get; private set; }

        public sealed class CookieDictionary
        {
            private readonly Dictionary<string, string> values = new Dictionary<string, string>();

            internal void Add(string name, string value)
            {
                values[name] = value;
            }

            public string this[string name]
            {
                get { string value; return values.TryGetValue(name, out value) ? value : null; }
            }
        }

        protected virtual void OnSessionStarted()
        {
        }

        public void Send(string message)
        {
            SendFrame(1, Encoding.UTF8.GetBytes(message));
        }

        public void CloseWithHandshake(string reasonText)
        {
            byte[] reason = Encoding.UTF8.GetBytes(reasonText ?? string.Empty);
            byte[] payload = new byte[2 + Math.Min(reason.Length, 123)];
            payload[0] = 1000 >> 8;
            payload[1] = 1000 & 0xFF;
            Array.Copy(reason, 0, payload, 2, payload.Length - 2);
            SendFrame(8, payload);
            closeSent = true;
        }

        internal void Close(CloseReason reason)
        {
            closedBy = reason;
            client.Close();
        }

        internal void Started()
        {
            OnSessionStarted();
        }

        internal bool Open(TcpClient client)
        {
            this.client = client;
            stream = client.GetStream();
            RemoteEndPoint = (IPEndPoint)client.Client.RemoteEndPoint;
            Cookies = new CookieDictionary();
            string key = null;
            string line;
            while (!string.IsNullOrEmpty(line = ReadLine()))
            {
                int colon = line.IndexOf(':');
                if (colon < 0)
                {
                    continue;
                }
                string name = line.Substring(0, colon).Trim();
                string value = line.Substring(colon + 1).Trim();
                if (name.Equals("Sec-WebSocket-Key", StringComparison.OrdinalIgnoreCase))
                {
                    key = value;
                }
                else if (name.Equals("Cookie", StringComparison.OrdinalIgnoreCase))
                {
                    foreach (string cookie in value.Split(';'))
                    {
                        int eq = cookie.IndexOf('=');
                        if (eq > 0)
                        {
                            Cookies.Add(cookie.Substring(0, eq).Trim(), Uri.UnescapeDataString(cookie.Substring(eq + 1).Trim()));
                        }
                    }
                }
            }
            if (key == null)
            {
                client.Close();
                return false;
            }
            string accept;
            using (var sha1 = SHA1.Create())
            {
                accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key + Guid)));
            }
            byte[] response = Encoding.ASCII.GetBytes(
                "HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
            stream.Write(response, 0, response.Length);
            return true;
        }

        /// <summary>Reads frames until the connection ends; returns why it ended.</summary>
        internal CloseReason Receive(Action<string> onText, Action<byte[]> onData)
        {
            var message = new MemoryStream();
            int messageOpcode = 0;
            try
            {
                while (true)
                {
                    byte[] head = ReadExactly(2);
                    bool fin = (head[0] & 0x80) != 0;
                    int opcode = head[0] & 0x0F;
                    long length = head[1] & 0x7F;
                    if (length == 126)
                    {
                        byte[] ext = ReadExactly(2);
                        length = (ext[0] << 8) | ext[1];
                    }
                    else if (length == 127)
                    {
                        byte[] ext = ReadExactly(8);
                        length = 0;
                        for (int i = 0; i < 8; i++)
                        {
                            length = (length << 8) | ext[i];
                        }
                    }
                    byte[] mask = (head[1] & 0x80) != 0 ? ReadExactly(4) : null;
                    byte[] payload = ReadExactly((int)length);
                    if (mask != null)
                    {
                        for (int i = 0; i < payload.Length; i++)
                        {
                            payload[i] ^= mask[i % 4];
                        }
                    }
                    switch (opcode)
                    {
                        case 8:
                            if (!closeSent)
                            {
                                SendFrame(8, payload);
                            }
                            client.Close();
                            return closeSent ? CloseReason.ServerClosing : CloseReason.ClientClosing;
                        case 9:
                            SendFrame(10, payload);
                            continue;
                        case 10:
                            continue;
                    }
                    if (opcode != 0)
                    {
                        messageOpcode = opcode;
                    }
                    message.Write(payload, 0, payload.Length);
                    if (!fin)
                    {
                        continue;
                    }
                    byte[] whole = message.ToArray();
                    message.SetLength(0);
                    if (messageOpcode == 1)
                    {
                        onText(Encoding.UTF8.GetString(whole));
                    }
                    else
                    {
                        onData(whole);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            client.Close();
            return closedBy ?? (closeSent ? CloseReason.ServerClosing : CloseReason.SocketError);
        }

        private void SendFrame(int opcode, byte[] payload)
        {
            var frame = new MemoryStream();
            frame.WriteByte((byte)(0x80 | opcode));
            if (payload.Length < 126)
            {
                frame.WriteByte((byte)payload.Length);
            }
            else if (payload.Length <= 0xFFFF)
            {
                frame.WriteByte(126);
                frame.WriteByte((byte)(payload.Length >> 8));
                frame.WriteByte((byte)payload.Length);
            }
            else
            {
                frame.WriteByte(127);
                for (int i = 7; i >= 0; i--)
                {
                    frame.WriteByte((byte)((long)payload.Length >> (8 * i)));
                }
            }
            frame.Write(payload, 0, payload.Length);
            lock (sendLock)
            {
                try
                {
                    stream.Write(frame.GetBuffer(), 0, (int)frame.Length);
                }
                catch (IOException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        private byte[] ReadExactly(int count)
        {
            var buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n == 0)
                {
                    throw new IOException("Connection closed");
                }
                read += n;
            }
            return buffer;
        }

        private string ReadLine()
        {
            var line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) != -1 && b != '\n')
            {
                if (b != '\r')
                {
                    line.Append((char)b);
                }
            }
            return line.ToString();
        }
    }
}
