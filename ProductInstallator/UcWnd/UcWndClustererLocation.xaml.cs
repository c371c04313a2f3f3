/*
 * Shows a view bound to a ClustererLocationViewModel: SetDataContext builds one from the
 * installation view model and replaces any earlier DataContext.
 */
using System.Windows.Controls;
using ProductInstallator.ViewModel;

namespace ProductInstallator.UcWnd
{
    public partial class UcWndClustererLocation : UserControl, IBaseUserControl
    {
        public UcWndClustererLocation()
        {
            InitializeComponent();
        }

        public void SetDataContext(InstallationViewModel _vm)
        {
            DataContext = new ClustererLocationViewModel(_vm);
        }
        }
}
