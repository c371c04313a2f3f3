using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Obtano.Service.Components.Messages.Views;
using Obtano.Service.Components.Monitor;
using Timer = System.Windows.Threading.DispatcherTimer;

namespace Obtano.Service.Components.Messages.ViewModels {
  internal class MessageManager {
    /// <summary>
    /// Создает и предоставляет доступ к экземпляру этого класса. 
    /// </summary>
    public static MessageManager Instance {
      get { return _instance ?? (_instance = new MessageManager()); }
    }

    private static MessageManager _instance;
    private readonly Timer _timer = new Timer();
    private readonly List<ServiceMessage> _messages = new List<ServiceMessage>();
    private ServiceMessage _removingMessage;
    private bool _isEnabled;

    private MessageManager() {
      _timer.Interval = TimeSpan.FromMilliseconds(50);
      _timer.Tick += (s, e) => {
                       if (_removingMessage != null)
                         return;

                       ServiceMessage message = _messages.FirstOrDefault(CheckMessageToRemove);
                       if (message != null) {
                         Remove(message);
                         _messages.Remove(message);
                       }
                       if (_messages.Count == 0 && !IsEnabled) _timer.Stop();
                     };
    }

    /// <summary>
    /// Возвращает или задает значение, разрешающее использование менеджера сообщений.
    /// </summary>
    public bool IsEnabled {
      get { return _isEnabled; }
      set {
        if (_isEnabled != value) {
          _isEnabled = value;
          if (value)
            _timer.Start();
        }
      }
    }

    /// <summary>
    /// Добавляет указанное сообщение <paramref name="message"/> в менеджер сообщений.
    /// </summary>
    public void Add(ServiceMessage message) {
      if (_messages.Contains(message))
        return;

      message.ShowTime = DateTime.Now;
      MessageViewBase uc = MessageViewFactory.Create(message);
      MonitorManager.Instance.MessageContainer.Children.Insert(0, uc);
      uc.Show();
      _messages.Add(message);
    }

    /// <summary>
    /// Удаляет указанное сообщение <paramref name="message"/> из менеджера сообщений.
    /// </summary>
    public void Remove(ServiceMessage message) {
      if (!_messages.Contains(message))
        return;

      _removingMessage = message;
      message.IsExpired = true;
      EventHandler hiddenEventHandler = null;
      hiddenEventHandler = (s, e) => {
                             MessageViewBase msgContent = (MessageViewBase) s;
                             msgContent.HideCompleted -= hiddenEventHandler;
                             MonitorManager.Instance.MessageContainer.Children.Remove(msgContent);
                             _removingMessage = null;
                           };
      MessageViewBase uc = MonitorManager.Instance.MessageContainer.Children.OfType<MessageViewBase>().FirstOrDefault(muc => muc.ViewModel.Message == message);
      if (uc != null) {
        uc.ViewModel.View.HideCompleted += hiddenEventHandler;
        uc.ViewModel.View.Hide();
      }
      else
        _removingMessage = null;
    }

    /// <summary>
    /// Удаляет все сообщения из менеджера сообщений.
    /// </summary>
    public void Clear() {
      foreach (ServiceMessage message in _messages)
        message.IsExpired = true;
    }

    public void AddSignalTypeMessage(SignalType signalType) {
      foreach (LowSignalTypeServiceMessageInternal msg in _messages.OfType<LowSignalTypeServiceMessageInternal>())
        msg.IsExpired = true;
      foreach (HighSignalTypeServiceMessageInternal msg in _messages.OfType<HighSignalTypeServiceMessageInternal>())
        msg.IsExpired = true;
      switch (signalType) {
        case SignalType.Low:
          Add(new LowSignalTypeServiceMessageInternal());
          break;
        case SignalType.Normal:
          break;
        case SignalType.High:
          Add(new HighSignalTypeServiceMessageInternal());
          break;
      }
    }

    private static bool CheckMessageToRemove(ServiceMessage message) {
      if (message.IsExpired)
        return true;

      if (message.Duration != TimeSpan.FromSeconds(0))
        return DateTime.Now >= message.ShowTime.Add(message.Duration);

      return false;
    }
  }
}
