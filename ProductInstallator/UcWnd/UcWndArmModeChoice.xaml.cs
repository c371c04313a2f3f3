/*
 * Shows a view bound to an ArmModeViewModel, which SetDataContext creates from the shared
 * installation view model and sets as DataContext for the XAML bindings.
 */
using System.Windows.Controls;
using ProductInstallator.ViewModel;

namespace ProductInstallator.UcWnd
{
    public partial class UcWndArmModeChoice : UserControl, IBaseUserControl
    {
            public UcWndArmModeChoice()
            {
                InitializeComponent();
            }

            public void SetDataContext(InstallationViewModel _vm)
            {
                ArmModeViewModel vm = new ArmModeViewModel(_vm);
                DataContext = vm;

            }



        }

}
