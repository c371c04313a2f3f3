using System.Windows.Controls;
using ProductInstallator.ViewModel;

namespace ProductInstallator.UcWnd
{
    public partial class UcWndUnpackClickOnce : UserControl, IBaseUserControl
    {
        public UcWndUnpackClickOnce()
        {
            InitializeComponent();
        }

        public void SetDataContext(InstallationViewModel _vm)
        {
            DataContext = new UnpackClickOnceViewModel(_vm);
        }
    }
}
