/*
 * Creates a recognizer for each new engine on demand and disposes it when the engine is released,
 * returning true so the pool also drops the grammar reference; no recognizer is kept after release
 * for DisposeEngines to clean up.
 */
namespace AsrServer
{
    sealed class DynamicAsrEnginePoolImpl : AsrEnginePoolTemplate
    {
        public DynamicAsrEnginePoolImpl(ServerSettings settings, bool sendingMode, Grammar grammar)
            : base(settings, sendingMode, grammar)
        {            
            logger.DebugFormat("Done: created for '{0}' engines", MaxEngines);
        }

        protected override WrapPair GetNewEngine(int engineNumber)
        {
            return CreateEngine(engineNumber);
        }

        protected override bool ReleaseEngineHook(AsrEngineImpl engine)
        {
            engine.getWrap().Dispose();
            return true;
        }

        protected override void DisposeEngines()
        {
        }
    }
}
