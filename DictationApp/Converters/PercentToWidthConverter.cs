/*
 * One-way WPF converter that scales a width given as the converter parameter by a percentage
 * value; ConvertBack throws.
 */
namespace DictationApp.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class PercentToWidthConverter : IValueConverter
    {
        /// <param name="value">percents</param>
        /// <param name="parameter">width</param>
        /// <returns>width multiplied by percents</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // E.g. value 25.0 with parameter "200" gives 25 / 100 * 200 = 50. The value must be a
            // boxed double, and the parameter is parsed with the current culture, not the culture
            // argument.
            return (double)value / 100 * double.Parse((string)parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
