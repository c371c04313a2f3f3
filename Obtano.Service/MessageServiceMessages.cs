using System;

namespace Obtano.Service {
  /// <summary>
  /// Основной класс для показываемых сообщений.
  /// </summary>
  public class ServiceMessage
  {
    /// <summary>
    /// Создает новый экземпляр <see cref="ServiceMessage"/> с отображением указанного сообщения <paramref name="message"/>
    /// в течение 2,3 секунды.
    /// </summary>
    public ServiceMessage(string message) : this(message, TimeSpan.FromSeconds(2.3)) { }

    /// <summary>
    /// Создает новый экземпляр <see cref="ServiceMessage"/> с указанным сообщением и задержкой.
    /// </summary>
    public ServiceMessage(string message, TimeSpan duration)
    {
      // Text and duration are fixed after construction. ShowTime and IsExpired are set only from
      // inside the assembly.
      Text = message;
      Duration = duration;
    }

    /// <summary>
    /// Текст сообщения.
    /// </summary>
    public string Text { get; private set; }
    /// <summary>
    /// Задержка, после которой сообщение исчезнет.
    /// </summary>
    public TimeSpan Duration { get; private set; }

    /// <summary>
    /// Время в которое было показано сообщение.
    /// </summary>
    internal DateTime ShowTime { get; set; }
    /// <summary>
    /// Возвращает или задает значение, показывающее, истек ли срок показа сообщения.
    /// </summary>
    internal bool IsExpired { get; set; }
  }

  internal class SignalTypeServiceMessageInternal : ServiceMessage {
    /// <summary>
    /// Uses the default 2.3-second duration.
    /// </summary>
    public SignalTypeServiceMessageInternal(string message) : base(message) {}
  }

  internal class LowSignalTypeServiceMessageInternal : ServiceMessage {
    /// <summary>
    /// Carries no text and has zero duration. MessageViewFactory recognises it by its type alone.
    /// </summary>
    public LowSignalTypeServiceMessageInternal() : base(string.Empty, TimeSpan.FromSeconds(0)) {}
  }

  internal class HighSignalTypeServiceMessageInternal : ServiceMessage {
    /// <summary>
    /// Same as the low variant: recognised by its type, with no text and zero duration.
    /// </summary>
    public HighSignalTypeServiceMessageInternal() : base(string.Empty, TimeSpan.FromSeconds(0)) {}
  }
}
