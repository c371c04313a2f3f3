/*
 * Shows a view bound to an APCVersionViewModel: SetDataContext wraps the shared installation view
 * model in one and makes it the binding source.
 */
using System.Windows.Controls;
using ProductInstallator.ViewModel;

namespace ProductInstallator.UcWnd
{
    public partial class UcWndAPCVersion : UserControl, IBaseUserControl
    {

        public UcWndAPCVersion()
        {
            InitializeComponent();
        }
        public void SetDataContext(InstallationViewModel _vm)
        {
            APCVersionViewModel vm = new APCVersionViewModel(_vm);
            DataContext = vm;

        }
    }
}
