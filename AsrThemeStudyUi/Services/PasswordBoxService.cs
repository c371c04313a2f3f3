/*
 * An attached property that lets a binding set PasswordBox.Password, which is not a dependency
 * property itself. Only one direction is handled: new property values go into the box, but nothing
 * copies what the user types back.
 */
using System.Windows;
using System.Windows.Controls;

namespace AsrThemeStudyUi.Services
{
    /// <summary>
    /// Сервис для отображения паролей в PasswordBox
    /// </summary>
    public static class PasswordBoxService
    {
        /// <summary>
        /// The default value is an empty string, and the callback runs on every change of the
        /// attached value.
        /// </summary>
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.RegisterAttached("Password", typeof(string), typeof(PasswordBoxService), new PropertyMetadata(string.Empty, (o, args) =>
            {
                var pswBox = o as PasswordBox;
                // Any element that is not a PasswordBox is ignored without error.
                if (pswBox == null)
                {
                    return;
                }

                var newValue = (string)args.NewValue;
                // Writing the text only when it differs avoids assigning the same password back
                // into the box.
                if (!Equals(pswBox.Password, newValue))
                {
                    pswBox.Password = newValue;
                }
            }));

        public static void SetPassword(DependencyObject element, string value)
        {
            element.SetValue(PasswordProperty, value);
        }

        public static string GetPassword(DependencyObject element)
        {
            return (string)element.GetValue(PasswordProperty);
        }
    }
}
