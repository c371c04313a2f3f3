/*
 * Security page whose only logic creates a SecurityViewModel from the shared InstallationViewModel
 * and makes it the DataContext.
 */
using System.Windows;
using System.Windows.Controls;

using ProductInstallator.ViewModel;

namespace ProductInstallator.UcWnd
{
	public partial class UcWndSecurity : UserControl, IBaseUserControl
	{
		public UcWndSecurity()
		{
			this.InitializeComponent();
		}

		public void SetDataContext(InstallationViewModel _vm)
		{
			SecurityViewModel cvm = new SecurityViewModel(_vm);
			this.DataContext = cvm;
		}
	}
}
