/*
 * Shows training progress while the given action runs on a thread-pool thread with the temp file
 * path. The window closes itself once the action returns.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace AsrThemeStudyUi
{
    public partial class LearningWindow : Window
    {
        public LearningWindow(Action<string> backgroundAction, string tempTextFilePath)
        {
            InitializeComponent();
            Loaded += async (_, __) =>
            {
                await Task.Run(() =>  backgroundAction(tempTextFilePath));
                Close();
            };
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            // The button is disabled so that repeated clicks do not request a close again while a
            // cancelled close is still pending.
            var ctrl = sender as UIElement;
            if (ctrl != null)
                ctrl.IsEnabled = false;
            Close();
        }
    }
}
