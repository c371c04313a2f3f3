/*
 * Defines the concrete messages carried by MessageWrapper: stream start/stop, recognized text with
 * per-word detail, ping, text for the user, MikeLevel, license and ready notices carrying
 * ProtectionData, and queue state. Each class only holds data and returns its fixed MessageType
 * from getMessageType, which serialize turns into the one-character prefix of the frame. Fields
 * are public, so Json.NET writes them into the JSON body. A reader picks the class from that
 * prefix before calling deserialize.
 */
using System.Collections.Generic;
using System.Text;

namespace WsCommands
{
    /// <summary>
    /// One message type both starts and stops a stream: isStart picks which, and streamId is the
    /// same id that MessageText carries.
    /// </summary>
    public sealed class MessageStream : BaseMessage
    {
        public readonly bool isStart;
        public readonly int streamId;
        public readonly bool isSpelling;
        public readonly bool waitUntilProcess;

        /// <summary>
        /// Parameter names equal the field names, which lets Json.NET fill the readonly fields
        /// through this constructor.
        /// </summary>
        public MessageStream( bool isStart, int streamId, bool isSpelling, bool waitUntilProcess )
        {
            this.isStart = isStart;
            this.streamId = streamId;
            this.isSpelling = isSpelling;
            this.waitUntilProcess = waitUntilProcess;
        }

        public override MessageWrapper.MessageType getMessageType()
        {
            return MessageWrapper.MessageType.START_STOP_STREAM;
        }

        public override string ToString()
        {
            return string.Format("isStart='{0}' streamId={1} isSpelling='{2}' waitUntilProcess='{3}'", isStart, streamId, isSpelling, waitUntilProcess);
        }
    }

    public sealed class MessageText : BaseMessage
    {
        public string text;
        public int streamId;
        public bool isFinal;
        public List<AsrSdkWord> words;

        private MessageText()
        {
        }

        public MessageText( string text, int streamId, bool isFinal, List<AsrSdkWord> words )
        {
            this.text = text;
            this.streamId = streamId;
            this.isFinal = isFinal;
            this.words = words;
        }

        public override MessageWrapper.MessageType getMessageType()
        {
            return MessageWrapper.MessageType.TEXT;
        }

        /// <summary>
        /// Writes a header line, then one line per word through AsrSdkWord.ToString; words must not
        /// be null here, since the foreach would throw.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format( "streamId = {0} isFinal='{1}' '{2}'", streamId, isFinal, text ) );
            foreach ( AsrSdkWord word in words )
            {
                sb.AppendLine(word.ToString() );
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Both kinds of ping share this type, told apart only by isTransportPing, and both report
    /// PING.
    /// </summary>
    public sealed class MessagePing : BaseMessage
    {
        public readonly string text;
        public readonly bool isTransportPing;
        public MessagePing( string text, bool isTransportPing )
        {
            this.text = text;
            this.isTransportPing = isTransportPing;
        }

        public override MessageWrapper.MessageType getMessageType()
        {
            return MessageWrapper.MessageType.PING;
        }
    }

    public sealed class MessageForUser : BaseMessage
    {
        public string text;

        private MessageForUser()
        {
        }

        public MessageForUser( string text )
        {
            this.text = text;
        }

        public override MessageWrapper.MessageType getMessageType()
        {
            return MessageWrapper.MessageType.FOR_USER;
        }
    }

    public sealed class MessageMikeLevel : BaseMessage
    {
        /// <summary>
        /// Values start at 0, so a level left unset reads as NormalSpeech.
        /// </summary>
        public enum MikeLevel : int
        {
            NormalSpeech,
            QuietSpeech,
            LoudSpeech
        }

        public readonly MikeLevel level;

        public MessageMikeLevel( MikeLevel level )
        {
            this.level = level;
        }

        public override MessageWrapper.MessageType getMessageType()
        {
            return MessageWrapper.MessageType.MIKE_LEVEL;
        }
    }

    public sealed class MessageLicense : BaseMessage
    {
        public readonly ProtectionData protectionData;

        public MessageLicense( ProtectionData protectionData )
        {
            this.protectionData = protectionData;
        }

        public override MessageWrapper.MessageType getMessageType()
        {
            return MessageWrapper.MessageType.LICENSE;
        }

        /// <summary>
        /// Delegates to ProtectionData.ToString, so protectionData must not be null.
        /// </summary>
        public override string ToString()
        {
            return protectionData.ToString();
        }
    }

    /// <summary>
    /// Same payload as MessageLicense; only the MessageType differs, so the prefix alone tells the
    /// two apart.
    /// </summary>
    public sealed class MessageReady : BaseMessage
    {
        public readonly ProtectionData protectionData;

        public MessageReady( ProtectionData protectionData )
        {
            this.protectionData = protectionData;
        }

        public override MessageWrapper.MessageType getMessageType()
        {
            return MessageWrapper.MessageType.READY;
        }

        public override string ToString()
        {
            return protectionData.ToString();
        }
    }

    /// <summary>
    /// queueSizePercents is an integer percentage, printed with a % sign; the constructor takes seq
    /// first even though it is declared second.
    /// </summary>
    public sealed class MessageState : BaseMessage
    {
        public readonly int queueSizePercents;
        public readonly int seq;

        public MessageState( int seq, int queueSizePercents )
        {
            this.seq = seq;
            this.queueSizePercents = queueSizePercents;
        }

        public override MessageWrapper.MessageType getMessageType()
        {
            return MessageWrapper.MessageType.STATE;
        }

        public override string ToString()
        {
            return string.Format( "seq = {0} queueSize = {1}%", seq, queueSizePercents );
        }
    }
}
