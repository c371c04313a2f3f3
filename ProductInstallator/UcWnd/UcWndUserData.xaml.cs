using System.Windows;
using System.Windows.Controls;

using ProductInstallator.ViewModel;

namespace ProductInstallator.UcWnd
{
	/// <summary>
	/// Interaction logic for UcWndUserData.xaml
	/// </summary>
	public partial class UcWndUserData : UserControl, IBaseUserControl
	{
		public UcWndUserData()
		{
			this.InitializeComponent();
		}

		public void SetDataContext(InstallationViewModel _vm)
		{
			AuthenticationViewModel cvm = new AuthenticationViewModel(_vm);
		    this.DataContext = cvm;
		}

		// Пароль из PasswordBox не привязывается: передаём его модели при каждом изменении
		private void OnPasswordChanged(object sender, RoutedEventArgs e)
		{
			((AuthenticationViewModel)this.DataContext).Password = passwordBox.Password;
		}
	}
}
