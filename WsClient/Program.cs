/*
 * Entry point that configures log4net from logger_config.xml, logs start and stop, and runs Form1
 * on an STA thread. Exceptions on the UI thread go to Application_ThreadException, which logs them
 * and exits; an exception escaping Run is logged in Main.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using log4net;

namespace WsClient
{
    static class Program
    {
        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main()
        {
            log4net.Config.XmlConfigurator.Configure(new FileInfo("logger_config.xml"));
            ILog log = LogManager.GetLogger(typeof(Program));
            log.Info("Application started.");
            try
            {
                // Registered before Application.Run so exceptions on the UI thread reach this
                // handler instead of the default error dialog.
                Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new Form1());
            }
            catch (Exception ex)
            {
                // Main still reaches the final "stopped" log after an error.
                log.Error("Application stopped by error", ex);
            }
            log.Info("Application stopped.");
        }
        
        /// <summary>
        /// Application.Exit raises FormClosing on open forms, so Form1 still stops its controller.
        /// </summary>
        static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            ILog log = LogManager.GetLogger(typeof(Program));

            // записать в лог информацию об исключении
            log.Error("Application ", e.Exception);

            // завершить работу программы
            Application.Exit();
        }
    }
}
