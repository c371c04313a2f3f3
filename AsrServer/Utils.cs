/*
 * Builds the speech SDK factory for the product, preferring a file-system config derived from the
 * log appender's folder. GetFactory asks GetProductFileSystemConfig for that config, and when it
 * gets null, because there is no log path or resolving the path threw, it falls back to building
 * the factory from the product name alone.
 */
using log4net;
using STC.SpeechRecognition;

namespace AsrServer
{
    internal sealed class Utils
    {
        private Utils() { }
        public static ASRSDKFactoryWrap GetFactory()
        {
            ProductFileSystemConfig p = GetProductFileSystemConfig(PRODUCT_NAME);
            ASRSDKFactoryWrap factory;
            if (p != null)
            {
                factory = new ASRSDKFactoryWrap(p);
            }
            else
            {
                factory = new ASRSDKFactoryWrap(PRODUCT_NAME);
            }

            return factory;
        }

        private static ProductFileSystemConfig GetProductFileSystemConfig(string name)
        {
            string logPath = DictationUtils.LogPathResolver.GetRollerAppenderPath();
            if (!string.IsNullOrEmpty(logPath))
            {
                var p = new ProductFileSystemConfig(name);
                p.LogDir = logPath;
                try
                {
                    // Appending a trailing backslash makes GetParent return the log folder itself,
                    // so its Parent is the folder above it; for example C:\App\log gives C:\App,
                    // which yields C:\App\ini and C:\App\tmp.
                    var d = System.IO.Directory.GetParent(logPath.EndsWith("\\") ? logPath : logPath + "\\");
                    string appPath = d.Parent.FullName;
                    p.IniDir = System.IO.Path.Combine(appPath, "ini");
                    p.TempDir = System.IO.Path.Combine(appPath, "tmp");

                    return p;
                }
                catch (System.Exception ex)
                {
                    logger.Error("Cannot find log path", ex);
                }
            }
            // Null tells GetFactory to use the name-only constructor.
            return null;
        }

        private static readonly ILog logger = LogManager.GetLogger(typeof(Utils));
        private static readonly string PRODUCT_NAME = VocoProjectResources.Resources.InternalProductName;
    }
}
