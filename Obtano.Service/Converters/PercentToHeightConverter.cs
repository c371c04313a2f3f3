namespace Obtano.Service.Converters
{
	#region Using Directives

	using System;
	using System.Globalization;
	using System.Windows;
	using System.Windows.Data;

	#endregion

	/// <summary>
	/// Represents a converter which helps to convert percentages to the pixels.
	/// </summary>
	internal class PercentToHeightConverter : IMultiValueConverter
	{
		#region Implementation of IMultiValueConverter

		/// <summary>
		/// Converts source values to a value for the binding target. The data binding engine calls this method when it propagates the values from source bindings to the binding target.
		/// </summary>
		/// <returns>
		/// A converted value.If the method returns null, the valid null value is used.A return value of <see cref="T:System.Windows.DependencyProperty"/>.<see cref="F:System.Windows.DependencyProperty.UnsetValue"/> indicates that the converter did not produce a value, and that the binding will use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue"/> if it is available, or else will use the default value.A return value of <see cref="T:System.Windows.Data.Binding"/>.<see cref="F:System.Windows.Data.Binding.DoNothing"/> indicates that the binding does not transfer the value or use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue"/> or the default value.
		/// </returns>
		/// <param name="values">The array of values that the source bindings in the <see cref="T:System.Windows.Data.MultiBinding"/> produces. The value <see cref="F:System.Windows.DependencyProperty.UnsetValue"/> indicates that the source binding has no value to provide for conversion.</param>
		/// <param name="targetType">The type of the binding target property.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// Any failure gives UnsetValue, so the binding uses its fallback or default instead of
			// throwing. Failures include fewer than two values, an UnsetValue input or a
			// non-numeric value.
			try
			{
				// values[0] is the percentage and values[1] the maximum height. A null input
				// converts to 0. Strings are parsed with the thread's current culture, not the
				// culture argument.
				double percent = System.Convert.ToDouble(values[0]);
				double maxHeight = System.Convert.ToDouble(values[1]);

				// For example, 25 and 200 give 50. The percentage is not clamped, so values
				// outside 0–100 give heights above maxHeight or below zero.
				return percent/100*maxHeight;
			}
			catch (Exception)
			{
				return DependencyProperty.UnsetValue;
			}
		}

		/// <summary>
		/// Converts a binding target value to the source binding values.
		/// </summary>
		/// <returns>
		/// An array of values that have been converted from the target value back to the source values.
		/// </returns>
		/// <param name="value">The value that the binding target produces.</param>
		/// <param name="targetTypes">The array of types to convert to. The array length indicates the number and types of values that are suggested for the method to return.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			// One-way only. Target changes are never written back.
			throw new NotSupportedException();
		}

		#endregion
	}
}
