namespace DictationUtils
{
    using System.Windows;

    public static class MessageBoxHelper
    {
        /// <summary>
        /// Окно сообщения в потоке интерфейса: с владельцем - главным окном приложения, если оно есть, иначе без владельца
        /// </summary>
        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            Application app = Application.Current;
            if (app == null)
            {
                return MessageBox.Show(text, caption, button, icon);
            }
            return app.Dispatcher.Invoke(() =>
            {
                Window owner = app.MainWindow;
                return owner == null
                    ? MessageBox.Show(text, caption, button, icon)
                    : MessageBox.Show(owner, text, caption, button, icon);
            });
        }
    }
}
