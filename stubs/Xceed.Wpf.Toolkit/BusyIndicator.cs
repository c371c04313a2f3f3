// Stand-in for the Xceed WPF Toolkit's BusyIndicator (not served): shows its content, which is disabled
// under a wait cursor while IsBusy.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class BusyIndicator : ContentControl
    {
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register(
            "IsBusy", typeof(bool), typeof(BusyIndicator), new PropertyMetadata(false, OnIsBusyChanged));

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        private static void OnIsBusyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var indicator = (BusyIndicator)o;
            bool isBusy = (bool)e.NewValue;
            indicator.IsEnabled = !isBusy;
            indicator.Cursor = isBusy ? Cursors.Wait : null;
        }
    }
}
