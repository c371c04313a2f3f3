using System.Windows.Controls;
using ProductInstallator.ViewModel;

namespace ProductInstallator.UcWnd
{
    public partial class UcWndTAPIType : UserControl, IBaseUserControl
    {
        public UcWndTAPIType()
        {
            InitializeComponent();
        }

        public void SetDataContext(InstallationViewModel _vm)
        {
            DataContext = new TAPITypeViewModel(_vm);
        }
    }
}
