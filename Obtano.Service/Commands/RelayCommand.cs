using System;
using System.Diagnostics;
using System.Windows.Input;

namespace Obtano.Service.Commands {
  /// <summary>
  /// Основной класс для всех команд.
  /// </summary>
  class RelayCommand<T> : ICommand {
    #region Fields

    readonly Action<T> _execute;
    readonly Predicate<T> _canExecute;

    #endregion

    #region Constructors

    public RelayCommand(Action<T> execute)
      : this(execute, null) {
    }

    public RelayCommand(Action<T> execute, Predicate<T> canExecute) {
      // The action is required; the predicate may be null.
      if (execute == null)
        throw new ArgumentNullException("execute");
      _execute = execute;
      _canExecute = canExecute;
    }

    #endregion

    #region ICommand Members

    [DebuggerStepThrough]
    public bool CanExecute(object parameter) {
      // A null predicate means the command is always enabled. The cast throws when the parameter
      // is not a T.
      return _canExecute == null || _canExecute((T) parameter);
    }

    public event EventHandler CanExecuteChanged {
      // Handlers go straight to CommandManager.RequerySuggested, so WPF decides when to requery
      // CanExecute. This class never raises the event itself.
      add { CommandManager.RequerySuggested += value; }
      remove { CommandManager.RequerySuggested -= value; }
    }

    public void Execute(object parameter) {
      _execute((T) parameter);
    }

    #endregion
  }

  class RelayCommand : RelayCommand<object> {
    public RelayCommand(Action<object> execute) : base(execute, null) {}
    public RelayCommand(Action<object> execute, Predicate<object> canExecute) : base(execute, canExecute){}
  }
}
