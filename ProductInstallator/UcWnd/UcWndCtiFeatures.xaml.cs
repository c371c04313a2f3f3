/*
 * Shows a view bound to a CtiFeaturesViewModel: each SetDataContext call constructs a new one from
 * the installation view model and assigns it as DataContext.
 */
using System.Windows.Controls;
using ProductInstallator.ViewModel;

namespace ProductInstallator.UcWnd
{
    public partial class UcWndCtiFeatures : UserControl, IBaseUserControl
    {
        public UcWndCtiFeatures()
        {
            InitializeComponent();
        }

        public void SetDataContext(InstallationViewModel _vm)
        {
            CtiFeaturesViewModel vm = new CtiFeaturesViewModel(_vm);
            DataContext = vm;

        }
    }
}
