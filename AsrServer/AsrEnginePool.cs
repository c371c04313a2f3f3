/*
 * Contract for handing engines to sessions and taking them back, plus pool-wide shutdown and
 * sending mode.
 */
namespace AsrServer
{
    public interface AsrEnginePool
    {
        MyAsrEngine GetFreeEngine(AsrSession session, out string userMessage);
        void ReleaseEngine(AsrSession session, MyAsrEngine providedEngine);
        void NotifyShutdown(string userMsg);
        bool SendingMode{ set;}
        void Shutdown();
    }
}
