/*
 * Window shown when a related version of the product is already installed. Its title is built from
 * the product title, and a relation message depends on the install action: Downgrade selects the
 * first of two fixed phrases, and any other action selects the second. The field is set before
 * InitializeComponent, so it already holds its value when the XAML loads. Hyperlinks open their
 * URI through the shell, and a failure to start it is reported in a message box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using System.Diagnostics;
using ProductInstallator.WorkFlow;
using RALMEFEN.Utils;
using ProductInstallator.ViewModel;

namespace ProductInstallator.Wnds
{
    /// <summary>
    /// Логика взаимодействия для WndAlreadyInstalled.xaml
    /// </summary>
    public partial class WndAlreadyInstalled : Window
    {
        private string relationTypeMessage;

        public string RelationTypeMessage
        {
            get
            {
                return relationTypeMessage;
            }
        }
        public string WindowTitle
        {
            get
            {
                return string.Format("{0} - Установка", BAProcessor.Instance.ProductTitle);
            }
        }

        public WndAlreadyInstalled(ControlsProcessor.Action installAction)
        {
            relationTypeMessage = installAction == ControlsProcessor.Action.Downgrade ? "более свежая" : "другая";
            InitializeComponent();
        }

        private void OnNavigate(object sender, RequestNavigateEventArgs e)
        {
            Hyperlink hyperlink = sender as Hyperlink;
            if (null == hyperlink)
            {
                return;
            }
            string uri = hyperlink.NavigateUri.ToString();
            try
            {
                Process.Start(uri);
            }
            catch
            {
                MessageBox.Show("That url address is invalid.", "Url error");
            }
        }
    }
}
