/*
 * Shows a view whose bindings read a HostSelectionViewModel, which SetDataContext creates around
 * the installation view model it receives.
 */
using System.Windows.Controls;
using ProductInstallator.ViewModel;

namespace ProductInstallator.UcWnd
{
    public partial class UcWndHostSelection : UserControl, IBaseUserControl
    {
        public UcWndHostSelection()
        {
            InitializeComponent();
        }

        public void SetDataContext(InstallationViewModel _vm)
        {

            DataContext = new HostSelectionViewModel(_vm);
           

        }
    }
}
