using System.Windows.Controls;
using ProductInstallator.ViewModel;

namespace ProductInstallator.UcWnd
{
    public partial class UcWndPostProcessorServer : UserControl, IBaseUserControl
    {
        public UcWndPostProcessorServer()
        {
            InitializeComponent();
        }

        public void SetDataContext(InstallationViewModel _vm)
        {
            DataContext = new PostProcessorServerViewModel(_vm);
        }
    }
}
