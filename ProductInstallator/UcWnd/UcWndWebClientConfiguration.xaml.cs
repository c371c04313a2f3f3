using System.Windows.Controls;
using ProductInstallator.ViewModel;

namespace ProductInstallator.UcWnd
{
    public partial class UcWndWebClientConfiguration : UserControl, IBaseUserControl
    {
        public UcWndWebClientConfiguration()
        {
            InitializeComponent();
        }

        public void SetDataContext(InstallationViewModel _vm)
        {
            DataContext = new WebClientConfigurationViewModel(_vm);
        }
    }
}
