using System.Windows.Controls;
using ProductInstallator.ViewModel;

namespace ProductInstallator.UcWnd
{
    public partial class UcWndOperatorProbeServer : UserControl, IBaseUserControl
    {
        public UcWndOperatorProbeServer()
        {
            InitializeComponent();
        }

        public void SetDataContext(InstallationViewModel _vm)
        {
            DataContext = new OperatorProbeServerViewModel(_vm);
        }
    }
}
