/*
 * Holds one Parser and passes it to each EngineImp it creates, so those engines share one command
 * set.
 */
namespace Processor
{
    public sealed class ProcessorFactory
    {
        private readonly Parser parser;

        public ProcessorFactory(Parser parser)
        {
            this.parser = parser;
        }

        public Engine Create()
        {
            return new EngineImp(parser);
        }
    }
}
