using System.Windows;

namespace DictationApp.Options.Views
{
    /// <summary>
    /// Выбор микрофона, когда их несколько или появился новый.
    /// </summary>
    internal partial class DeviceChooseWindow : Window
    {
        public DeviceChooseWindow()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
