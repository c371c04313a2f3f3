using System.Windows.Controls;
using ProductInstallator.ViewModel;

namespace ProductInstallator.UcWnd
{
    public partial class UcWndSmdrDataSource : UserControl, IBaseUserControl
    {
        public UcWndSmdrDataSource()
        {
            InitializeComponent();
        }

        public void SetDataContext(InstallationViewModel _vm)
        {
            DataContext = new SmdrDataSourceViewModel(_vm);
        }
    }
}
