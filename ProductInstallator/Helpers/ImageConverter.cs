/*
 * Converts an install state into one of four status images for data binding. The images are
 * created once in static fields and shared by every conversion.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ProductInstallator.WorkFlow;


namespace ProductInstallator.Helpers
{
    public class ImageConverter : IValueConverter
    {
        private static readonly ImageSource RED = new BitmapImage(new Uri("pack://application:,,,/ProductInstallator;component/Interface/red.png"));
        private static readonly ImageSource YELLOW = new BitmapImage(new Uri("pack://application:,,,/ProductInstallator;component/Interface/yellow.png"));
        private static readonly ImageSource GREEN = new BitmapImage(new Uri("pack://application:,,,/ProductInstallator;component/Interface/green.png"));
        private static readonly ImageSource GREY = new BitmapImage(new Uri("pack://application:,,,/ProductInstallator;component/Interface/grey.png"));

        /// <summary>
        /// NotInstalled and any unlisted enum value give grey, Processing gives yellow, Error gives
        /// red and Installed gives green. A value that is not an InstallStateEnum, null included,
        /// also falls through to grey.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value is InstallStateEnum)
                {
                    InstallStateEnum state = (InstallStateEnum)value;
                    switch (state)
                    {
                        case InstallStateEnum.NotInstalled:
                            return GREY;
                        case InstallStateEnum.Processing:
                            return YELLOW;
                        case InstallStateEnum.Error:
                            return RED;
                        case InstallStateEnum.Installed:
                            return GREEN;
                        default:
                            return GREY;
                    }
                }
            }
            catch (Exception) { }

            return GREY;

        }

        /// <summary>
        /// Only one-way binding is supported; converting an image back to a state throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
