/*
 * Shows a view bound to an MrcpServerViewModel: SetDataContext builds one from the shared
 * installation view model and sets it as DataContext.
 */
using System.Windows.Controls;
using ProductInstallator.ViewModel;

namespace ProductInstallator.UcWnd
{
    public partial class UcWndMrcpServer : UserControl, IBaseUserControl
    {
        public UcWndMrcpServer()
        {
            InitializeComponent();
            
        }
        public void SetDataContext(InstallationViewModel _vm)
        {
            MrcpServerViewModel vm = new MrcpServerViewModel(_vm);
            DataContext = vm;
        }
    }
}
