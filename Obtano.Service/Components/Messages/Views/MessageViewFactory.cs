using System.Windows;

namespace Obtano.Service.Components.Messages.Views {
  internal static class MessageViewFactory {
    public static MessageViewBase Create(ServiceMessage message) {
      // Only the two signal subtypes get their own controls. Every other message, including
      // SignalTypeServiceMessageInternal, gets the plain control.
      if (message is HighSignalTypeServiceMessageInternal)
        return new HighSignalMessageUserControl(message);
      else if (message is LowSignalTypeServiceMessageInternal)
        return new LowSignalMessageUserControl(message);
      return new MessageUserControl(message);
    }
  }
}
