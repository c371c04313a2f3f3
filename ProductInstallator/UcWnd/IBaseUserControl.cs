/*
 * Sets a contract for user controls that take an installation view model as their data context.
 */
using System.Windows;
using System.Windows.Controls;

namespace ProductInstallator.UcWnd
{
    public interface IBaseUserControl
    {
        void SetDataContext(ProductInstallator.ViewModel.InstallationViewModel _vm);

    }
}
