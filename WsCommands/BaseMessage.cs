/*
 * Abstract base for every message; each subclass reports its MessageWrapper type.
 */
namespace WsCommands
{
    public abstract class BaseMessage
    {
        public static readonly string VERSION = "0.2";

        public abstract MessageWrapper.MessageType getMessageType();

        protected BaseMessage()
        {
        }
    }
}
