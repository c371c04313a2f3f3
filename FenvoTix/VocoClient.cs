/*
 * Declares an immutable record describing one WebSocket state change, and the contract for a voice
 * client that raises a typed event for each kind of incoming server message and offers lifecycle
 * and send calls.
 */
using System;
using WebSocket4Net;
using WsCommands;
using SuperSocket.ClientEngine;

namespace FenvoTix
{
    /// <summary>
    /// Holds one socket state change as a single value: the event kind, its arguments and its
    /// sender, all readonly and set only by the constructor.
    /// </summary>
    sealed internal class WebSocketStateMessage {
        public enum MessageType { OPENED, CLOSED, ERROR, CONNECT, DISCONNECT };
        public readonly MessageType messageType;
        public readonly EventArgs eventArgs;
        public readonly object sender;

        public WebSocketStateMessage(MessageType messageType, EventArgs eventArgs, object sender)
        {
            this.messageType = messageType;
            this.eventArgs = eventArgs;
            this.sender = sender;
        }
    }

    public interface VocoClient {
        event EventHandler<bool> ServerConnected;
        event EventHandler<bool> ServerDisconnected;
        event EventHandler<MessageText> TextReceived;
        event EventHandler<MessageMikeLevel> MikeLevelReceived;
        event EventHandler<MessagePing> PingReceived;
        event EventHandler<MessageStream> StreamReceived;
        event EventHandler<MessageForUser> ShutdownNotificationReceived;
        event EventHandler<MessageState> StateReceived;
        event EventHandler<ProtectionData> ProtectionDataReceived;

        /// <summary>
        /// Lifecycle calls are declared separately from the send methods below.
        /// </summary>
        void Init();
        void Shutdown();
        void Start();
        void Stop();
        void SendPing(MessagePing msg);
        void SendStartStopStream(MessageStream msg);
        /// <summary>
        /// Sends length bytes of data starting at offset, so a caller can pass a slice of a larger
        /// buffer.
        /// </summary>
        void SendSoundData(byte[] data, int offset, int length);
        void RequestState(int seq);
    }
}
