using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Obtano.Service.Components.Commands.Views;
using UserCommands;

namespace Obtano.Service.Components.Commands.ViewModels {
  /// <summary>
  /// Окно со списком голосовых команд и его видимость.
  /// </summary>
  internal sealed class CommandsManager {
    private static CommandsManager _instance;
    private readonly CommandsWindow _window;

    public event EventHandler Hidden;

    private CommandsManager() {
      Commands = new ObservableCollection<Command>();
      _window = new CommandsWindow { DataContext = this };
      _window.Closing += (sender, args) => {
                           args.Cancel = true;
                           IsVisible = false;
                         };
    }

    public static CommandsManager Instance {
      get { return _instance ?? (_instance = new CommandsManager()); }
    }

    public ObservableCollection<Command> Commands { get; private set; }

    public Window CommandsWindow {
      get { return _window; }
    }

    public bool IsVisible {
      get { return _window.IsVisible; }
      set {
        if (value == _window.IsVisible)
          return;
        if (value) {
          _window.Show();
        }
        else {
          _window.Hide();
          var handler = Hidden;
          if (handler != null)
            handler(this, EventArgs.Empty);
        }
      }
    }

    public void InitializeCommandList(IEnumerable<ReplaceCommand> commands) {
      Commands.Clear();
      foreach (ReplaceCommand command in commands)
        Commands.Add(new Command(command));
    }
  }
}
