using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Markup;

namespace Obtano.Service.Converters {
  public class MultiConverterExtension : MarkupExtension, IMultiValueConverter {
    #region Static

    /// <summary>
    /// A static cache shared by every instance, so each multi-value converter type is created once
    /// for the whole application.
    /// </summary>
    private static readonly Dictionary<Type, IMultiValueConverter> Converters = new Dictionary<Type, IMultiValueConverter>();

    #endregion

    public MultiConverterExtension(Type targetType) {
      TargetType = targetType;
    }

    public Type TargetType { get; set; }

    #region MarkupExtension Members

    public override object ProvideValue(IServiceProvider serviceProvider) {
      // Without a public parameterless constructor nothing is cached and the indexer below throws.
      // A type that is not an IMultiValueConverter is cached as null.
      if (TargetType != null && !Converters.ContainsKey(TargetType)) {
        ConstructorInfo constructorInfo = TargetType.GetConstructor(Type.EmptyTypes);
        if (constructorInfo != null)
          Converters[TargetType] = constructorInfo.Invoke(null) as IMultiValueConverter;
      }

      // The binding gets the cached converter, not this extension, so the members below run only
      // if this object is bound directly.
      return TargetType != null ? Converters[TargetType] : null;
    }

    #endregion

    #region IMultiValueConverter Members

    public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture) {
      // Works only after ProvideValue has cached a converter for TargetType.
      return Converters[TargetType].Convert(value, targetType, parameter, culture);
    }

    public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture) {
      return Converters[TargetType].ConvertBack(value, targetType, parameter, culture);
    }

    #endregion
  }
}
