using Obtano.Service.Components.Messages.Views;

namespace Obtano.Service.Components.Messages.ViewModels {
  internal class MessageViewModel : ViewModelBase {
    public MessageViewModel(MessageViewBase view, ServiceMessage message) {
      View = view;
      Message = message;
    }

    private ServiceMessage _message;
    public ServiceMessage Message {
      get { return _message; }
      set {
        // ServiceMessage does not override equality here, so a notification fires only when a
        // different instance is assigned.
        if (_message != value) {
          _message = value;
          RaisePropertyChanged(() => Message);
        }
      }
    }

    /// <summary>
    /// Fixed at construction.
    /// </summary>
    public MessageViewBase View { get; private set; }
  }
}
