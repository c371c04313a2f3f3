/*
 * Reboot prompt with a fixed application icon: one button logs and calls RebootMachine.Restart
 * before closing, and the other only logs and closes.
 */
using System;
using System.Windows;

using System.Windows.Media;
using ProductInstallator.Helpers;
using RALMEFEN.Utils;

namespace ProductInstallator.Wnds
{
	/// <summary>
	/// Логика взаимодействия для WndReboot.xaml
	/// </summary>
	public partial class WndReboot : Window
	{
		public WndReboot()
		{
			InitializeComponent();

            ImageSourceConverter ic = new ImageSourceConverter();
            this.Icon = (ImageSource)ic.ConvertFromString(UglyIconPath());
        }

        string UglyIconPath()
        {
            string result = "pack://application:,,,/ProductInstallator;component/Resources/ralmefen.ico";

            if (WorkFlow.BAProcessor.Instance.Bootstrapper.Engine.StringVariables.Contains("MbaLogoStyle"))
            {
                string logo_style = WorkFlow.BAProcessor.Instance.Bootstrapper.Engine.StringVariables["MbaLogoStyle"];
            }
            return result;
        }

        private void ResetNow(object sender, RoutedEventArgs e)
		{
			Log.Instance.Debug("WindowClosing Helpers.RebootMachine.Restart()");
			// Restart runs while the window is still open, and Close follows; neither button sets
			// DialogResult, so a caller cannot tell the two choices apart from it.
			RebootMachine.Restart();
			this.Close();
		}

		private void ResetLater(object sender, RoutedEventArgs e)
		{
			Log.Instance.Debug("User don't want to reset");
			this.Close();
		}
	}
}
