using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Obtano.Service.Converters {
  public sealed class ConverterExtension : MarkupExtension, IValueConverter {
    #region Static

    /// <summary>
    /// A static cache shared by every instance, so each converter type is created once for the
    /// whole application.
    /// </summary>
    private static readonly Dictionary<Type, IValueConverter> Converters = new Dictionary<Type, IValueConverter>();

    #endregion

    public ConverterExtension(Type targetType) {
      TargetType = targetType;
    }

    public Type TargetType { get; set; }

    #region MarkupExtension Members

    public override object ProvideValue(IServiceProvider serviceProvider) {
      // Without a public parameterless constructor nothing is cached and the indexer below throws.
      // A type that is not an IValueConverter is cached as null.
      if (TargetType != null && !Converters.ContainsKey(TargetType)) {
        System.Reflection.ConstructorInfo constructorInfo = TargetType.GetConstructor(Type.EmptyTypes);
        if (constructorInfo != null)
          Converters[TargetType] = constructorInfo.Invoke(null) as IValueConverter;
      }

      // The binding gets the cached converter, not this extension. The Convert methods below run
      // only if this object itself is used as the converter.
      return TargetType != null ? Converters[TargetType] : null;
    }

    #endregion

    #region IValueConverter Members

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
      // Works only after ProvideValue has cached a converter for TargetType.
      return Converters[TargetType].Convert(value, targetType, parameter, culture);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
      return Converters[TargetType].ConvertBack(value, targetType, parameter, culture);
    }

    #endregion
  }
}
