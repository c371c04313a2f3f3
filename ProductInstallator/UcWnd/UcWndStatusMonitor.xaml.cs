using System.Windows.Controls;
using ProductInstallator.ViewModel;

namespace ProductInstallator.UcWnd
{
    public partial class UcWndStatusMonitor : UserControl, IBaseUserControl
    {
        public UcWndStatusMonitor()
        {
            InitializeComponent();
        }

        public void SetDataContext(InstallationViewModel _vm)
        {
            DataContext = new StatusMonitorViewModel(_vm);
        }
    }
}
