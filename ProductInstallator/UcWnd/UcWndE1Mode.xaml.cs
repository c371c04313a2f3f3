/*
 * Shows a view bound to an E1ModeViewModel, which SetDataContext builds from the installation view
 * model so the XAML bindings have a source.
 */
using System.Windows.Controls;
using ProductInstallator.ViewModel;

namespace ProductInstallator.UcWnd
{
    public partial class UcWndE1Mode : UserControl, IBaseUserControl
    {
        public UcWndE1Mode()
        {
            InitializeComponent();
        }
        public void SetDataContext(InstallationViewModel _vm)
        {
            
            E1ModeViewModel vm = new E1ModeViewModel(_vm);
            
            DataContext = vm;
            
        }
    }
}
