/*
 * Start page that binds to a StartViewModel and turns e-mail hyperlinks into mailto requests for
 * the system mail client.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;

using ProductInstallator.ViewModel;

namespace ProductInstallator.UcWnd
{
	public partial class UcWndStart : UserControl, IBaseUserControl
	{
		public UcWndStart()
		{
			this.InitializeComponent();
		}

		public void SetDataContext(InstallationViewModel _vm)
		{
			StartViewModel cvm = new StartViewModel(_vm);
			this.DataContext = cvm;
		}

		private void OnEmailNavigate(object sender, RequestNavigateEventArgs e)
		{
			Hyperlink hyperlink = sender as Hyperlink;
			if (hyperlink == null) return;

			// Converting a mail address to a mailto-link
			string mailToLink = "mailto:" + hyperlink.NavigateUri.ToString();

			// Launch mail client to send a message
			try
			{
				// Any exception Process.Start throws here is caught and reported in a message box
				// instead of propagating.
				Process.Start(mailToLink);
			}
			catch
			{
				MessageBox.Show("That e-mail address is invalid.", "E-mail error");
			}
		}
	}
}
