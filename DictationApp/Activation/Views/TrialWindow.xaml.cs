/*
 * Code-behind for a trial notice window: Continue ends it with true, the close command with false,
 * and the title-bar close button is disabled.
 */
namespace DictationApp.Activation.Views
{
    using Obtano.Service.Helpers;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for TrialWindow.xaml
    /// </summary>
    public partial class TrialWindow : Window
    {
        public TrialWindow()
        {
            // SourceInitialized fires once the native window handle exists, which the helper needs
            // to change the button.
            this.SourceInitialized += (sender, args) =>
                {
                    WinApiHelper.DisableCloseButton(this);
                };

            InitializeComponent();
        }

        private void Continue_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void CloseButton_Click(object sender, ExecutedRoutedEventArgs e)
        {
            // Assigning DialogResult also closes a window shown with ShowDialog.
            this.DialogResult = false;
        }
    }
}
