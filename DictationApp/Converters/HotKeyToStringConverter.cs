/*
 * One-way WPF converter that turns a Hotkey value into Russian display text; ConvertBack throws.
 */
namespace DictationApp.Converters
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using WsClient;

    public class HotKeyToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null returns UnsetValue, so the binding uses its fallback value instead of a label.
            if (value == null)
                return DependencyProperty.UnsetValue;
            return GetHotkeyText((Hotkey)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Only DoubleCtrl ("Ctrl twice") and DoubleAlt ("Alt twice") have labels; every other
        /// value gets the "(Not assigned)" text.
        /// </summary>
        public static string GetHotkeyText(Hotkey hotkey)
        {
            if (hotkey == Hotkey.DoubleCtrl)
                return "Ctrl 2 раза";
            if (hotkey == Hotkey.DoubleAlt)
                return "Alt 2 раза";
            return "(Не назначено)";
        }
    }
}
