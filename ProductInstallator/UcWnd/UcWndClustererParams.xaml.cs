using System.Windows.Controls;
using ProductInstallator.ViewModel;

namespace ProductInstallator.UcWnd
{
    public partial class UcWndClustererParams : UserControl, IBaseUserControl
    {
        public UcWndClustererParams()
        {
            InitializeComponent();
        }

        public void SetDataContext(InstallationViewModel _vm)
        {
            DataContext = new ClustererParamViewModel(_vm);
        }
    }
}
