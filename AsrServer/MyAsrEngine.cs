/*
 * Contract for an engine that accepts pushed audio bytes or text.
 */
namespace AsrServer
{
    public interface MyAsrEngine
    {
        void PushData(byte[] data);
        void PushText(string text);
        void NotifyShutdown(string userMsg);
        bool SendingMode{ set;}
    }
}
