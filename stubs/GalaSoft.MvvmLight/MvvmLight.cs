// Stand-in for MvvmLight (GalaSoft), which is not served: the members the tray app and the learning app call.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;

namespace GalaSoft.MvvmLight
{
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected virtual void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            RaisePropertyChanged(((MemberExpression)propertyExpression.Body).Member.Name);
        }

        /// <summary>Sets the field and raises PropertyChanged; false when the value is the same.</summary>
        protected bool Set<T>(Expression<Func<T>> propertyExpression, ref T field, T newValue)
        {
            if (EqualityComparer<T>.Default.Equals(field, newValue))
            {
                return false;
            }
            field = newValue;
            RaisePropertyChanged(propertyExpression);
            return true;
        }
    }
}

namespace GalaSoft.MvvmLight.Command
{
    /// <summary>A command over delegates; CanExecuteChanged is raised by RaiseCanExecuteChanged.</summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> execute;
        private readonly Func<T, bool> canExecute;
        private EventHandler canExecuteChanged;

        public RelayCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public virtual event EventHandler CanExecuteChanged
        {
            add { canExecuteChanged += value; }
            remove { canExecuteChanged -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(parameter is T ? (T)parameter : default(T));
        }

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                execute(parameter is T ? (T)parameter : default(T));
            }
        }

        public virtual void RaiseCanExecuteChanged()
        {
            var handler = canExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}

namespace GalaSoft.MvvmLight.CommandWpf
{
    /// <summary>WPF commands: CanExecuteChanged follows CommandManager.RequerySuggested.</summary>
    public class RelayCommand<T> : Command.RelayCommand<T>
    {
        public RelayCommand(Action<T> execute, Func<T, bool> canExecute = null) : base(execute, canExecute)
        {
        }

        public override event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public override void RaiseCanExecuteChanged()
        {
            CommandManager.InvalidateRequerySuggested();
        }
    }

    public class RelayCommand : RelayCommand<object>
    {
        public RelayCommand(Action execute, Func<bool> canExecute = null)
            : base(parameter => execute(), canExecute == null ? (Func<object, bool>)null : parameter => canExecute())
        {
        }
    }
}
