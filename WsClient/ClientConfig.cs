using System.Configuration;

namespace WsClient
{
    /// <summary>
    /// Настройки контроллера, которые меняются на ходу: микрофон и его усиление.
    /// </summary>
    public struct ClientConfig
    {
        public string deviceName;
        public int gain;
    }

    /// <summary>
    /// Настройки клиента из файла конфигурации (секция clientConfig).
    /// </summary>
    public sealed class ClientSettings : ConfigurationSection
    {
        public static ClientSettings GetConfig()
        {
            return (ClientSettings)ConfigurationManager.GetSection("clientConfig") ?? new ClientSettings();
        }

        /// <summary>
        /// Порт сервера распознавания
        /// </summary>
        [ConfigurationProperty("port", DefaultValue = "34000", IsRequired = false)]
        public int Port
        {
            get { return (int)this["port"]; }
        }
    }
}
