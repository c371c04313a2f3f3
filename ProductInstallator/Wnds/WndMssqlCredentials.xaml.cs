/*
 * Dialog that asks for the SA password twice and exposes it in SaPassword, with DialogResult true
 * only when the password is non-empty, both boxes match, and
 * CreateUserAdmin.ValidateMsSQLPasswordSA accepts it; the other button sets DialogResult false.
 * The view model becomes DataContext before InitializeComponent, so bindings see it when the
 * window loads. The icon comes from UglyIconPath, which reads the bootstrapper engine's
 * MbaLogoStyle variable.
 */
using System.Windows;
using System.Windows.Media;
using ProductInstallator.Helpers;
using RALMEFEN.Utils;

namespace ProductInstallator.Wnds
{
	public partial class WndMssqlCredentials : Window
	{
		/// <summary>
		/// the Password
		/// </summary>
		public string SaPassword = "";

		public WndMssqlCredentials(ViewModel.MssqlViewModel _vm)
		{
			DataContext = _vm;
			InitializeComponent();
			this.SaPassword = "";
            ImageSourceConverter ic = new ImageSourceConverter();
            this.Icon = (ImageSource)ic.ConvertFromString(UglyIconPath());
        }
        string UglyIconPath()
        {
            string result = Properties.Settings.Default.AppIco;

            // Falls back to the AppIco setting when MbaLogoStyle is missing or holds any other
            // value, since Equals here is case-sensitive.
            if (WorkFlow.BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaLogoStyle"))
            {
                string logo_style = WorkFlow.BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaLogoStyle"];
                if (logo_style.Equals("RALMEFEN"))
                {
                    result = "pack://application:,,,/ProductInstallator;component/Resources/ralmefen.ico";
                }
            }
            return result;
        }

        private void button1_Click(object sender, RoutedEventArgs e)
		{
			if (string.IsNullOrEmpty(PasswordBox.Password))
			{
				MessageBox.Show(Properties.Resources.MssqlPasswordIsEmpty, "", MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}
			if (!PasswordBox.Password.Equals(PasswordConfirmationBox.Password))
			{
				MessageBox.Show(Properties.Resources.MssqlPasswordDoNotMatch, "", MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}

			// By this point both boxes are equal, so validating the confirmation box checks the
			// same text.
			if (CreateUserAdmin.ValidateMsSQLPasswordSA(PasswordConfirmationBox.Password))
			{
				Log.Instance.Debug("SA password is good!");
			}
			else
			{
				Log.Instance.Debug("CreateUser password not req");
				MessageBox.Show(Properties.Resources.MssqlPasswordValidation, "", MessageBoxButton.OK, MessageBoxImage.Error);
				return;

			}

			SaPassword = PasswordConfirmationBox.Password;
			DialogResult = true;
			this.Close();
		}

		private void button2_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
			this.Close();
		}
	}
}
