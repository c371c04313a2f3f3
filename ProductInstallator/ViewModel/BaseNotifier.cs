using System;
using System.ComponentModel;

namespace ProductInstallator.ViewModel
{
    /// <summary>
    /// Базовая модель: уведомление об изменении свойств и запрос на закрытие окна.
    /// </summary>
    public class BaseNotifier : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler RequestClose;

        public void NotifyPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected virtual void OnRequestClose()
        {
            var handler = RequestClose;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// Модель окна мастера с заголовком.
    /// </summary>
    public class HeaderViewModel : BaseNotifier
    {
    }

    /// <summary>
    /// Модель страницы мастера: знает модель всего мастера.
    /// </summary>
    public class BaseUCViewModel : BaseNotifier
    {
        protected InstallationViewModel m_InstallationVM;

        public BaseUCViewModel(InstallationViewModel installationViewModel)
        {
            m_InstallationVM = installationViewModel;
        }

        /// <summary>Значение строковой переменной Burn или defaultValue, если её нет.</summary>
        protected static string Variable(string name, string defaultValue = "")
        {
            var variables = WorkFlow.BAProcessor.Instance.Bootstrapper.Engine.StringVariables;
            return variables.Contains(name) ? variables[name] : defaultValue;
        }
    }
}
