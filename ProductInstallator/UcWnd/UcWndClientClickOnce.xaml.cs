/*
 * Shows a view whose XAML bindings read a ClientClickOnceViewModel, which SetDataContext
 * constructs around the given installation view model.
 */
using System.Windows.Controls;
using ProductInstallator.ViewModel;

namespace ProductInstallator.UcWnd
{
    public partial class UcWndClientClickOnce : UserControl, IBaseUserControl
    {
        public UcWndClientClickOnce()
        {
            InitializeComponent();
        }

        public void SetDataContext(InstallationViewModel _vm)
        {
            DataContext = new ClientClickOnceViewModel(_vm);
        }
    }
}
