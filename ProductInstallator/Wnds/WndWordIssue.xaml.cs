/*
 * Informational dialog whose title binds to the product title; its only button sets DialogResult
 * to true, which closes the window when it was opened with ShowDialog.
 */
using System.Windows;
using ProductInstallator.Helpers;
using ProductInstallator.WorkFlow;

namespace ProductInstallator.Wnds
{
	/// <summary>
	/// Логика взаимодействия для WndWordIssue.xaml
	/// </summary>
	public partial class WndWordIssue : Window
	{

		private bool showRegistryTemplatesWarning = false;

		public string WindowTitle
		{
			get
			{
				return string.Format("{0} - Установка", BAProcessor.Instance.ProductTitle);
			}
		}

		public WndWordIssue()
		{
			InitializeComponent();
        }

		private void Button_Click_1(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}
	}
}
