/*
 * Contract for a connected client: replying with text or files, and reporting its identifiers.
 */
namespace AsrServer
{
    public interface AsrSession
    {
        void SendText(string text);
        string GetRemoteEndpointId();
        string GetDesktopId();
        string GetClientAppName();
        void SendFiles(SoundTextPairMsg msg);
        void SendAndClose(string msg);
    }
}
