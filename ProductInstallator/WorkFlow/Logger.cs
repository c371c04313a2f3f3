/*
 * Configures log4net for the installer from a .log4net file. InitializeLog4NetLogging stores the
 * wrapper first, since both folder lookups read overrides from it. It then uses the file next to
 * the executable if present, and otherwise one in a temp folder. When that one is missing too, it
 * is written from the embedded resource, and its appender's file value is rewritten to the log
 * path before Log is configured from it.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.XPath;
using RALMEFEN.Utils;

namespace ProductInstallator.WorkFlow
{
    public static class Logger
    {
        private static BAProcessorWrapper baWrapper;

        [MethodImpl(MethodImplOptions.NoOptimization | MethodImplOptions.NoInlining)]
        public static void InitializeLog4NetLogging(BAProcessorWrapper baWrap)
        {
            baWrapper = baWrap;
            string log4NetFilePath = Log4NetBasePath();

            // An existing file at either place is used as is; only a freshly extracted copy gets
            // its log path rewritten.
            if(!File.Exists(log4NetFilePath))
            {
                log4NetFilePath = Log4NetTmpPath();
                if(!File.Exists(log4NetFilePath))
                    LoadConfigFromResources(log4NetFilePath);
            }
            
            Log.Instance.ConfigureFromFile(log4NetFilePath, "Logger");
            Log.Instance.Debug("[ProductInstallator] Loaded log4net file from '{0}'", log4NetFilePath);
        }

        private static string Log4NetBasePath()
        {
            string log4netFile = "ProductInstallator.log4net";
            string log4netPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, log4netFile);
            return log4netPath;
        }

        private static string Log4NetTmpPath()
        {
            string log4netFile = "ProductInstallator.log4net";

            string log4netTmpPath = Environment.ExpandEnvironmentVariables(getProductInstallatorLog4NetPath());
            string log4netPath = Path.Combine(log4netTmpPath, log4netFile);
            return log4netPath;
        }

        private static void LoadConfigFromResources(string logFilePath)
        {
            CreateLogFileDir();
            using (var fileStream = new FileStream(logFilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ProductInstallator.ProductInstallator.log4net"))
                {
                    // If the resource is not embedded, the created file is left empty.
                    if (stream != null)
                    {
                        stream.CopyTo(fileStream);
                    }
                }
            }

            XmlConfigureLog4net(logFilePath);
        }

        private static void CreateLogFileDir()
        {
            string log4netPath = Environment.ExpandEnvironmentVariables(getProductInstallatorLog4NetPath());
            
            if (!Directory.Exists(log4netPath))
            {
                Directory.CreateDirectory(log4netPath);
            }
        }

        private static string getProductInstallatorLog4NetPath()
        {
            #pragma warning disable S1075
            // This default folder under the temp path is replaced when the MbaLog4NetPath property
            // is set; CreateLogFileDir and Log4NetTmpPath both expand environment variables in the
            // result.
            string log4netPath = Path.Combine(Path.GetTempPath(), "SmartLogger2", "ProductInstallator");
            #pragma warning restore S1075

            return baWrapper.GetMbaPropertyOrDefault("MbaLog4NetPath", log4netPath);
        }

        private static void XmlConfigureLog4net(string logConfigPath)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            doc.XmlResolver = null;
            doc.Load(logConfigPath);
            XPathNavigator configurationNavigator = doc.CreateNavigator();

            NavigateToFilePath(configurationNavigator);
            SetPathValue(configurationNavigator);

            doc.Save(logConfigPath);
        }

        /// <summary>
        /// CreateNavigator starts at the document node. Each MoveToChild takes the first match and
        /// leaves the navigator in place when nothing matches, so the file is expected to hold
        /// log4net/appender/file with a value attribute, and only the first appender is changed.
        /// </summary>
        private static XPathNavigator NavigateToFilePath(XPathNavigator navigator)
        {
            navigator.MoveToChild("log4net", string.Empty);
            navigator.MoveToChild("appender", string.Empty);
            navigator.MoveToChild("file", string.Empty);
            navigator.MoveToAttribute("value", string.Empty);

            return navigator;
        }

        private static void SetPathValue(XPathNavigator navigator)
        {
            #pragma warning disable S1075
            string logPath = Path.Combine(getProductInstallatorLogPath(),@"ProductInstallator.log");
            #pragma warning restore S1075
            navigator.SetValue(logPath);
        }

        private static string getProductInstallatorLogPath()
        {
            // This default log folder under %AppData% is replaced when the MbaLogPath property is
            // set; SetPathValue appends the log file name.
            string logPath = Environment.ExpandEnvironmentVariables("%AppData%"+@"\Northwind Labs\SmartLogger2\ProductInstallator");
            
            return baWrapper.GetMbaPropertyOrDefault("MbaLogPath", logPath);
        }
    }
}
