/*
 * Two message views, one for high and one for low signal, pass their ServiceMessage to
 * MessageViewBase and load their markup. Each view's hyperlink shows the gain panel.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace Obtano.Service.Components.Messages.Views
{
    internal partial class HighSignalMessageUserControl : MessageViewBase
    {
        public HighSignalMessageUserControl(ServiceMessage message)
            : base(message)
        {
            InitializeComponent();
        }
        /// <summary>
        /// Sets IsVisible on GainManager's shared instance, and the low-signal view does the same.
        /// </summary>
        private void Hyperlink_OnClick(object sender, RoutedEventArgs e)
        {
            Gain.ViewModels.GainManager.Instance.IsVisible = true;
        }
    }

    internal partial class LowSignalMessageUserControl : MessageViewBase
    {
        public LowSignalMessageUserControl(ServiceMessage message)
            : base(message)
        {
            InitializeComponent();
        }
        private void Hyperlink_OnClick(object sender, RoutedEventArgs e)
        {
            Gain.ViewModels.GainManager.Instance.IsVisible = true;
        }
    }
}
