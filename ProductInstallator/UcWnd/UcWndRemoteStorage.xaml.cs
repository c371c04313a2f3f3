using System.Windows.Controls;
using ProductInstallator.ViewModel;

namespace ProductInstallator.UcWnd
{
    public partial class UcWndRemoteStorage : UserControl, IBaseUserControl
    {
        public UcWndRemoteStorage()
        {
            InitializeComponent();
        }

        public void SetDataContext(InstallationViewModel _vm)
        {
            DataContext = new RemoteStorageViewModel(_vm);
        }
    }
}
