/*
 * Shows a view whose bindings resolve against a BusConnectionViewModel that SetDataContext builds
 * from the installation view model passed in.
 */
using System.Windows.Controls;
using ProductInstallator.ViewModel;

namespace ProductInstallator.UcWnd
{
    public partial class UcWndBusConnection : UserControl, IBaseUserControl
    {
        public UcWndBusConnection()
        {
            InitializeComponent();
        }

        public void SetDataContext(InstallationViewModel _vm)
        {
            DataContext = new BusConnectionViewModel(_vm);
        }
    }
}
