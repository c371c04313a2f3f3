/*
 * Final page that binds to an EndViewModel and opens its hyperlinks outside the installer.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;

using ProductInstallator.ViewModel;

namespace ProductInstallator.UcWnd
{
	public partial class UcWndEnd : UserControl, IBaseUserControl
	{
		public UcWndEnd()
		{
			this.InitializeComponent();
		}

		public void SetDataContext(InstallationViewModel _vm)
		{
			EndViewModel cvm = new EndViewModel(_vm);
			this.DataContext = cvm;
		}

		private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			Hyperlink hyperlink = (Hyperlink)sender;
			string navigateUri = hyperlink.NavigateUri.ToString();
			// Hands the link's URI to the shell through Process.Start so the system's default
			// handler opens it. Setting Handled stops further processing of the navigation.
			Process.Start(new ProcessStartInfo(navigateUri));
			e.Handled = true;
		}
	}
}
