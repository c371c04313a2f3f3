/*
 * Binds its view to an MssqlViewModel built in SetDataContext and copies one of that view model's
 * flags onto the not-install checkbox.
 */
using System.Windows.Controls;
using ProductInstallator.ViewModel;
using UserControl = System.Windows.Controls.UserControl;

namespace ProductInstallator.UcWnd
{
    public partial class UcWndMssql : UserControl, IBaseUserControl
    {
        public UcWndMssql()
        {
            InitializeComponent();
        }
        public void SetDataContext(InstallationViewModel _vm)
        {
            
                MssqlViewModel vm = new MssqlViewModel(_vm);
                DataContext = vm;
                // The checkbox takes the flag's value as it is at this call, and it must already
                // have been created by InitializeComponent.
                NotInstallCheckbox.IsEnabled = vm.EnableNotInstallSqlCheckBox;
         
        }
    }
}
