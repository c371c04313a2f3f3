using System.Windows.Controls;
using log4net;

namespace DictationApp.Activation
{
    public partial class ActivationBrokenUserControl : UserControl
    {
        public ActivationBrokenUserControl()
        {
            InitializeComponent();
        }
    }
}
