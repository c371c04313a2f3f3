using UserCommands;

namespace Obtano.Service.Components.Commands.ViewModels {
  class Command : ViewModelBase {
    #region Attributes
    #region Надпись на кнопке из команды

    public string Text {
      // Text and Pattern read through Cmd. After the parameterless constructor, Cmd is null and
      // these getters throw.
      get { return Cmd.Text; }
    }
    #endregion
    #region Список возможных вариантов (паттернов)

    public string Pattern {
      get { return Cmd.Pattern; }
    }
    #endregion
    #endregion

    #region Constructors

    public Command() {
    }

    public Command(ReplaceCommand command) {
      Cmd = command;
    }

    #endregion

    #region Команда

    /// <summary>
    /// Содержит инфо о команде.
    /// </summary>
    public ReplaceCommand Cmd { get; private set; }

    #endregion

    #region Methods

    /// <summary>
    /// Raises notifications for both properties so bindings reread them after the wrapped command
    /// has changed.
    /// </summary>
    public void Update() {
      RaisePropertyChanged(() => Pattern);
      RaisePropertyChanged(() => Text);
    }

    #endregion
  }
}
