using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Obtano.Service {
  /// <summary>
  /// Базовый класс моделей представления: уведомление об изменении свойства по выражению.
  /// </summary>
  public abstract class ViewModelBase : INotifyPropertyChanged {
    public event PropertyChangedEventHandler PropertyChanged;

    protected void RaisePropertyChanged<T>(Expression<Func<T>> property) {
      var handler = PropertyChanged;
      if (handler != null)
        handler(this, new PropertyChangedEventArgs(((MemberExpression) property.Body).Member.Name));
    }
  }
}
