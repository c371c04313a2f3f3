using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DictationApp.Helpers;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Processor;
using UserCommands;

namespace DictationApp.Options.ViewModels
{
    /// <summary>
    /// Страница голосовых команд: добавить, изменить, удалить замену; изменить текст системной команды.
    /// </summary>
    internal sealed class CommandsPageData : ObservableObject
    {
        private ReplaceCommand _selectedCommand;
        private string _pattern = string.Empty;
        private string _text = string.Empty;
        private string _errorText = string.Empty;

        public CommandsPageData()
        {
            Commands = new ObservableCollection<ReplaceCommand>();
            AddCommand = new RelayCommand(Add);
            ChangeCommand = new RelayCommand(Change, () => SelectedCommand != null && !SelectedCommand.IsTextReadonly);
            RemoveCommand = new RelayCommand(Remove, () => SelectedCommand != null && !SelectedCommand.IsSystem);
            Refresh();
        }

        public ObservableCollection<ReplaceCommand> Commands { get; private set; }

        public ReplaceCommand SelectedCommand
        {
            get { return _selectedCommand; }
            set
            {
                if (Set(() => SelectedCommand, ref _selectedCommand, value) && value != null)
                {
                    Pattern = value.Pattern;
                    Text = value.Text;
                }
            }
        }

        /// <summary>Что сказать</summary>
        public string Pattern
        {
            get { return _pattern; }
            set { Set(() => Pattern, ref _pattern, value); }
        }

        /// <summary>Что напечатать</summary>
        public string Text
        {
            get { return _text; }
            set { Set(() => Text, ref _text, value); }
        }

        public string ErrorText
        {
            get { return _errorText; }
            private set { Set(() => ErrorText, ref _errorText, value); }
        }

        public ICommand AddCommand { get; private set; }
        public ICommand ChangeCommand { get; private set; }
        public ICommand RemoveCommand { get; private set; }

        private static ReplaceCommandsController Controller
        {
            get { return AppHelper.GetController(); }
        }

        // Парсер сравнивает фразу с речью в нижнем регистре
        private void Add()
        {
            Apply(() => Controller.AddReplaceCommands(new ReplaceCommandFactory().Create(Pattern.ToLower(), Text, false)));
        }

        private void Change()
        {
            if (SelectedCommand.IsSystem)
            {
                Apply(() => Controller.UpdateSystemCommandText(SelectedCommand, Text) != null);
            }
            else
            {
                Apply(() => Controller.ChangeReplaceCommand(SelectedCommand, new ReplaceCommandFactory().Create(Pattern.ToLower(), Text, false)));
            }
        }

        private void Remove()
        {
            Apply(() => Controller.RemoveReplaceCommands(SelectedCommand));
        }

        private void Apply(Func<bool> change)
        {
            try
            {
                ErrorText = change() ? string.Empty : "Команда не изменена: такая фраза уже есть или команда системная.";
            }
            catch (ApplicationException e)
            {
                ErrorText = e.Message;
            }
            Refresh();
            DictationCommands.RefreshCommands();
        }

        private void Refresh()
        {
            Commands.Clear();
            if (Controller == null)
            {
                return;
            }
            foreach (ReplaceCommand command in Controller.GetReplaceCommands())
            {
                Commands.Add(command);
            }
        }
    }
}
