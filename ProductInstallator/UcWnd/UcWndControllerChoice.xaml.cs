/*
 * Shows a view bound to a ControllerChoiceViewModel that SetDataContext creates from the shared
 * installation view model, while the constructor only loads the XAML.
 */
using System.Windows.Controls;
using ProductInstallator.ViewModel;

namespace ProductInstallator.UcWnd
{
    public partial class UcWndControllerChoice : UserControl, IBaseUserControl
    {         
        public UcWndControllerChoice()
        {
            InitializeComponent();
        }

        public void SetDataContext(InstallationViewModel _vm)
        {

            ControllerChoiceViewModel vm = new ControllerChoiceViewModel(_vm);
            DataContext = vm;
            
        }

    }
}
