using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace DictationApp.Activation
{
    /// <summary>
    /// <para>Represents the control which appears when 'Buy' mode is executed - allows the user to enter the activation key for the uninterrupted application usage.</para>
    /// It has the text box "ProductKeyTextBox" for the key itself.
    /// </summary>
    public partial class ActivationFormUserControl : UserControl
    {
        private Window _window;

        public ActivationFormUserControl()
        {
            InitializeComponent();
            
            Loaded += (sender, args) =>
            {
                ProductKeyTextBox.Focus();

                _window = Window.GetWindow(this);
                if (_window != null)
                _window.LocationChanged += Window_LocationChanged;
            };

            Unloaded += (sender, args) =>
            {
                if (_window != null)
                _window.LocationChanged -= Window_LocationChanged;

                InvalidKeyMessage.IsOpen = false;
                InvalidEmptyKeyMessage.IsOpen = false;
                InvalidFormatMessage.IsOpen = false;
            };
        }

        void Window_LocationChanged(object sender, EventArgs e)
        {
            double horOffset = InvalidFormatMessage.HorizontalOffset;
            InvalidFormatMessage.HorizontalOffset = horOffset + 1;
            InvalidFormatMessage.HorizontalOffset = horOffset;

            horOffset = InvalidKeyMessage.HorizontalOffset;
            InvalidKeyMessage.HorizontalOffset = horOffset + 1;
            InvalidKeyMessage.HorizontalOffset = horOffset;

            horOffset = InvalidEmptyKeyMessage.HorizontalOffset;
            InvalidEmptyKeyMessage.HorizontalOffset = horOffset + 1;
            InvalidEmptyKeyMessage.HorizontalOffset = horOffset;
        }

        private void BuyOnline_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(new ProcessStartInfo(DictationUtils.HardcodedSettings.Instance.BuyOnlineURL));
            }
            catch
            {
                // Do nothing.
            }
        }

        public void Hyperlink_OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;            
        }
    }
}
