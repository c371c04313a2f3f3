/*
 * Shows a view bound to a JDKChoiceViewModel: SetDataContext constructs one from the shared
 * installation view model and sets it as DataContext.
 */
using System.Windows.Controls;
using ProductInstallator.ViewModel;

namespace ProductInstallator.UcWnd
{
    public partial class UcWndJDKChoice : UserControl, IBaseUserControl
    {
        public UcWndJDKChoice()
        {
            InitializeComponent();
        }

        public void SetDataContext(InstallationViewModel _vm)
        {
            JDKChoiceViewModel vm = new JDKChoiceViewModel(_vm);
            DataContext = vm;

        }
    }
}
