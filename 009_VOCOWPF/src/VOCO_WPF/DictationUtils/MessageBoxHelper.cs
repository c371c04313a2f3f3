namespace DictationUtils
{
    using System.Windows;

    public static class MessageBoxHelper
    {
        /// <summary>
        /// Владелец окон сообщений: у приложения в трее это его главное окно, если оно есть
        /// </summary>
        public static Window MessageBoxOwner
        {
            get
            {
                Application app = Application.Current;
                return app == null ? null : app.Dispatcher.Invoke(() => app.MainWindow);
            }
        }
    }
}
