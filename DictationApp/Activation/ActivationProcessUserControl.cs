using System.Windows.Controls;

namespace DictationApp.Activation
{
    /// <summary>
    /// <para>Represents the control which appears when condition "Buy(Wait Activation Finish)" is satisfied. It is wheel.</para>
    /// </summary>
    public partial class ActivationProcessUserControl : UserControl
    {
        public ActivationProcessUserControl()
        {
            InitializeComponent();
        }
    }
}
