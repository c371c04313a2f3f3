/*
 * Shows a view bound to a LocalStorageViewModel that SetDataContext builds from the installation
 * view model it is given.
 */
using System.Windows.Controls;
using ProductInstallator.ViewModel;

namespace ProductInstallator.UcWnd
{
    public partial class UcWndLocalStorage : UserControl, IBaseUserControl
    {
        public UcWndLocalStorage()
        {
            InitializeComponent();
        }
        public void SetDataContext(InstallationViewModel _vm)
        {
            DataContext = new LocalStorageViewModel(_vm);

        }
    }
}
