using System.Linq;
using log4net;
using log4net.Appender;

namespace DictationUtils
{
    using System.IO;

    /// <summary>
    /// Класс который позволяет вычислить путь к папке для файлов создаваемых relative к месту логов
    /// </summary>
    public sealed class LogPathResolver
    {
        private LogPathResolver()
        {
        }

        /// <summary>
        /// Возвращает путь к папке с логами
        /// </summary>
        public static string GetRollerAppenderPath()
        {
            RollingFileAppender fileAppender = (RollingFileAppender)LogManager.GetRepository()
                .GetAppenders()
                .FirstOrDefault(appender => appender is RollingFileAppender);

            if (fileAppender != null)
            {
                return Path.GetDirectoryName(fileAppender.File);
            }

            return string.Empty;
        }
    }
}
