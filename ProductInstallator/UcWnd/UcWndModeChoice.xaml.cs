/*
 * Shows a view bound to a ModeChoiceViewModel, which SetDataContext creates from the installation
 * view model and assigns as DataContext.
 */
using System.Windows.Controls;
using ProductInstallator.ViewModel;

namespace ProductInstallator.UcWnd
{
    public partial class UcWndModeChoice : UserControl, IBaseUserControl
    {
        public UcWndModeChoice()
        {
            InitializeComponent();

        }
        public void SetDataContext(InstallationViewModel _vm)
        {

            DataContext = new ModeChoiceViewModel(_vm);

        }

    }

}
