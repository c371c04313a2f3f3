using System.Windows.Controls;

namespace DictationApp.Activation
{
    public partial class ActivationFinishUserControl : UserControl
    {
        public ActivationFinishUserControl()
        {
            InitializeComponent();
        }
    }
}
