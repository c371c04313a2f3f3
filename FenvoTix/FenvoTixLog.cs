using System;
using log4net;

namespace FenvoTix
{
    /// <summary>
    /// The client's log, over log4net.
    /// </summary>
    public sealed class FenvoTixLog
    {
        private readonly ILog log;

        public FenvoTixLog(string name)
        {
            log = LogManager.GetLogger(name);
        }

        public void Debug(object message) { log.Debug(message); }
        public void Debug(object message, Exception e) { log.Debug(message, e); }
        public void DebugFormat(string format, params object[] args) { log.DebugFormat(format, args); }
        public void Info(object message) { log.Info(message); }
        public void Info(object message, Exception e) { log.Info(message, e); }
        public void InfoFormat(string format, params object[] args) { log.InfoFormat(format, args); }
        public void Warn(object message) { log.Warn(message); }
        public void Warn(object message, Exception e) { log.Warn(message, e); }
        public void WarnFormat(string format, params object[] args) { log.WarnFormat(format, args); }
    }
}
