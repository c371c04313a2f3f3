using System;
using System.IO;
using log4net;
using log4net.Config;

namespace RALMEFEN.Utils
{
    /// <summary>
    /// Сообщения в журнал по уровням.
    /// </summary>
    public interface IMessageLogger
    {
        void Debug(string format, params object[] args);
        void Information(string format, params object[] args);
        void Warning(string format, params object[] args);
        void Error(string format, params object[] args);
    }

    /// <summary>
    /// Журнал установщика поверх log4net.
    /// </summary>
    public sealed class Log : IMessageLogger
    {
        public static readonly Log Instance = new Log();

        private ILog logger = LogManager.GetLogger("Logger");

        private Log()
        {
        }

        /// <summary>Настраивает log4net из файла и пишет в журнал с указанным именем.</summary>
        public void ConfigureFromFile(string path, string loggerName = "Logger")
        {
            XmlConfigurator.Configure(new FileInfo(path));
            logger = LogManager.GetLogger(loggerName);
        }

        public void Debug(string format, params object[] args) { logger.DebugFormat(format, args); }
        public void Information(string format, params object[] args) { logger.InfoFormat(format, args); }
        public void Warning(string format, params object[] args) { logger.WarnFormat(format, args); }
        public void Error(string format, params object[] args) { logger.ErrorFormat(format, args); }

        /// <summary>Пишет исключение в журнал; пояснение к нему - следующим вызовом: Log.Instance.Exception(e).Error("...").</summary>
        public IMessageLogger Exception(Exception exception)
        {
            logger.Error(exception.Message, exception);
            return this;
        }
    }
}
