using System.Diagnostics;
using System.Windows.Forms;
using VocoProjectResources;

namespace DictationUtils
{
    using System.Threading;
    using log4net;

    public sealed class AppInstanceChecker
    {
        private readonly Mutex mutex;

        private readonly bool createdNew;

        private static readonly ILog logger = LogManager.GetLogger(typeof(AppInstanceChecker)); 

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="appName">application name</param>
        public AppInstanceChecker(string appName)
        {
            this.mutex = new Mutex(true, appName, out this.createdNew);
        }

        /// <summary>
        /// Checking the mutex created earlier.
        /// </summary>
        /// <param name="readableAppName">Application name for messagebox.</param>
        /// <returns>true - another instance exists, false - it doesn't.</returns>
        public bool CheckAnotherInstance(string readableAppName)
        {
            if (!this.createdNew)
            {
                string message = VocoProjectResources.Resources.AppIsAlreadyStarted;

                logger.Warn(message);
                MessageBox.Show(message, readableAppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                Process.GetCurrentProcess().Kill();
            }

            return true;
        }

        /// <summary>
        /// Call at application exit.
        /// </summary>
        public void Close()
        {
            this.mutex.ReleaseMutex();
            this.mutex.Close();        
        }
    }
}
