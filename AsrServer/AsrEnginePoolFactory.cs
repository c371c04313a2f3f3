/*
 * Builds engine pools that all share the one Grammar created with the factory, so fixed and
 * dynamic pools from the same factory count their holders on a single grammar instance.
 */
using ASRSDK = STC.SpeechRecognition;

namespace AsrServer
{
    public sealed class AsrEnginePoolFactory
    {
        private readonly ServerSettings settings;
        private readonly Grammar grammar;

        public AsrEnginePoolFactory(ServerSettings settings)
        {
            this.settings = settings;
            this.grammar = new Grammar(settings);
        }

        public AsrEnginePool CreateFixedPool(bool sendingMode)
        {
            return new FixedEnginePoolImpl(settings, sendingMode, grammar);
        }

        public AsrEnginePool CreateDynamicPool(bool sendingMode)
        {
            return new DynamicAsrEnginePoolImpl(settings, sendingMode, grammar);
        }
    }
}
