using System.Globalization;
using System;
using System.Windows.Data;
using System.Windows.Markup;

namespace Obtano.Service.Converters {
  public abstract class ConverterBase : MarkupExtension, IValueConverter {
    public CultureInfo CultureInfo { get; set; }

    #region IValueConverter Members

    public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

    /// <summary>
    /// Throws unless overridden, so subclasses support one-way bindings only.
    /// </summary>
    public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
      throw new NotImplementedException();
    }

    #endregion

    #region MarkupExtension Members

    public override object ProvideValue(IServiceProvider serviceProvider) {
      // Returning itself lets a subclass be written directly as the Converter in XAML, creating a
      // new instance at each use.
      return this;
    }

    #endregion
  }
}
