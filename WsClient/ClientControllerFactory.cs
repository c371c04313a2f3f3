using DictationUtils;
using FenvoTix;
using log4net;
using Processor;

namespace WsClient
{
    public sealed class ClientControllerFactory
    {
        /// <summary>
        /// Контроллер с микрофоном, подключающийся к серверу на порту port.
        /// </summary>
        public ClientController Create(int port, bool usePunctuator)
        {
            return Create(port, usePunctuator, string.Empty, string.Empty);
        }

        /// <summary>
        /// Отладка: звук из HardcodedSettings.InputFile вместо микрофона, итоговый текст - в OutputFile.
        /// </summary>
        public ClientController CreateDebug(int port, bool usePunctuator)
        {
            return Create(port, usePunctuator, HardcodedSettings.Instance.InputFile, HardcodedSettings.Instance.OutputFile);
        }

        private static ClientController Create(int port, bool usePunctuator, string inputFile, string outputFile)
        {
            LorreviaClientSettings settings = new DesktopIdHelper(HardcodedSettings.Instance.SettingsFolder).Read();
            var client = new LorreviaClientImpl(settings.Ip ?? "127.0.0.1", port, settings.UseTls, settings.DesktopId,
                VocoProjectResources.Resources.InternalProductName, settings.MaxIdleTimeS, LogManager.GetLogger("FenvoTix"));
            Engine engine = new ProcessorFactory(new ParserFactory().Create()).Create();
            engine.UsePunctuator = usePunctuator;
            return new DictateClientController(client, engine, inputFile, outputFile);
        }
    }
}
