/*
 * Turns messages into text frames of one type character followed by JSON, and back: serialize
 * prepends the code, getMessageType reads it so the caller can choose the class, and deserialize
 * parses the rest.
 */
using Newtonsoft.Json;
using System;
using System.Text;

namespace WsCommands
{
    public sealed class MessageWrapper
    {
        private MessageWrapper()
        {
        }

        public static string serialize<T>( T msg ) where T : BaseMessage
        {
            string value = JsonConvert.SerializeObject( msg );
            char code = getCharCode( msg.getMessageType() );
            StringBuilder sb = new StringBuilder();
            sb.Append( code ).Append( value );
            return sb.ToString();
        }

        public static T deserialize<T>( string text )
        {
            // Skips the first character without checking it; T is left to the caller.
            return JsonConvert.DeserializeObject<T>( text.Substring( 1 ) );
        }

        private static char getCharCode( MessageType messageType )
        {
            // The code is 49 plus the enum value, so START_STOP_STREAM (1) becomes character 50,
            // '2'.
            return (char)( 49 + (ushort)messageType );
        }

        public static MessageType getMessageType( string text )
        {
            int id = text[0] - 49;
            // Valid ids run from 1 to 8; LAST_ELEMENT (9) is the exclusive bound, so a type added
            // before it is accepted with no change here. An empty string fails earlier, at
            // text[0].
            if ( id < (int)MessageType.MIN_VALUE || id >= (int)MessageType.LAST_ELEMENT )
                throw new ApplicationException( "Wrong message type " + id );

            return (MessageType)id;
        }

        public enum MessageType : int
        {
            MIN_VALUE = 1,
            START_STOP_STREAM = MIN_VALUE,
            TEXT,
            PING,
            FOR_USER,
            MIKE_LEVEL,
            LICENSE,
            READY,
            STATE,
            LAST_ELEMENT
        }
    }
}
