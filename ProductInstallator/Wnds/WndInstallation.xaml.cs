/*
 * Hosts the installation wizard. It binds to an InstallationViewModel, closes when that view model
 * asks, and guards every close with a confirmation except on the last page. Confirming while the
 * bootstrapper is still working keeps the window open and starts cancellation in the background
 * instead.
 */
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.Threading.Tasks;
using ProductInstallator.ViewModel;
using RALMEFEN.Utils;
using System;
using ProductInstallator.WorkFlow;

namespace ProductInstallator.Wnds
{
	/// <summary>
	/// Interaction logic for WndInstallation.xaml
	/// </summary>
    public partial class WndInstallation : Window
	{
        public WndInstallation(InstallationViewModel _installationVM)
        {
            InitializeComponent();

            // Without a view model, the window still opens but never receives close requests;
            // DataContext is set to whatever was passed.
            if (_installationVM != null)
            {
                _installationVM.RequestClose += _installationVM_RequestClose;
            }

            this.DataContext = _installationVM;
        }

        /// <summary>
        /// Close goes through WindowClosing, so a view-model request is also confirmed unless the
        /// last page is shown.
        /// </summary>
        private void _installationVM_RequestClose(object sender, EventArgs e)
        {
            Close();
        }

        private void WindowClosing(object sender, CancelEventArgs e)
        {
            // On the last page, the window closes without asking.
            if (ControlsProcessor.Instance.WndOrderNumber == WndOrderEnum.Last)
               return;

            Log.Instance.Debug("[MainWnd] User is trying to close installation window");
            if (System.Windows.Forms.MessageBox.Show(Properties.Resources.ExitQuestion, Properties.Resources.ExitButton,
                        System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Hand)
                           .Equals(System.Windows.Forms.DialogResult.Yes))
            {
                // While the bootstrapper works, the close is refused and Cancel runs on a
                // background task so this UI thread stays free; the window stays open for now.
                if (WorkFlow.BAProcessor.Instance.IsProcessing)
                {
                    Log.Instance.Debug("[MainWnd] Installation is in progress, cancelling ...");
                    e.Cancel = true;
                    Task.Factory.StartNew(() =>
                    {
                        WorkFlow.BAProcessor.Instance.Cancel();
                    });
                    return;
                }
                Log.Instance.Debug("[MainWnd] Closing window...");
                return;
            }
            // Answering No keeps the window open.
            e.Cancel = true;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // DragMove throws unless the left button is down, so the state is checked first; this
            // lets the window be moved by dragging its body.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Goes through the same confirmation in WindowClosing as any other close.
        /// </summary>
        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
	}
}
