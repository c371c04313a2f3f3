namespace Obtano.Service.Components.Messages.Views
{
    internal partial class MessageUserControl : MessageViewBase
    {
        public MessageUserControl(ServiceMessage message)
            : base(message)
        {
            InitializeComponent();
        }
    }
}
