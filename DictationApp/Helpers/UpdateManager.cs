using System;
using System.Net;
using DictationUtils;
using log4net;

namespace DictationApp.Helpers
{
    /// <summary>
    /// Узнаёт последнюю версию программы: первая строка файла версий - "версия адрес".
    /// </summary>
    internal sealed class UpdateManager
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(UpdateManager));
        private readonly string versionsUrl;

        internal sealed class NewVersion
        {
            public Version version;
            public string url;
        }

        public UpdateManager() : this(HardcodedSettings.VOCO_VERSIONS_URL)
        {
        }

        internal UpdateManager(string versionsUrl)
        {
            this.versionsUrl = versionsUrl;
        }

        /// <summary>
        /// Последняя версия и где её взять; null, если узнать не удалось.
        /// </summary>
        public NewVersion CheckForNewVersion()
        {
            try
            {
                using (var client = new WebClient())
                {
                    string[] fields = client.DownloadString(versionsUrl).Trim().Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    return new NewVersion { version = new Version(fields[0]), url = fields[1] };
                }
            }
            catch (Exception e)
            {
                logger.Warn("Cannot check for a new version", e);
                return null;
            }
        }
    }
}
