using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Obtano.Service.Components.Messages.Converters {
  /// <summary>
  /// Преобразовывает ширину и высоту сообщения в геометрию области отсечения.
  /// </summary>
  internal class MessageSizeToClipGeometryConverter : IMultiValueConverter {
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
      // values[0] is the width and values[1] the height. Both must be boxed doubles or the cast
      // throws.
      double width = (double) values[0];
      double height = (double) values[1];
      // GeometryGroup fills with EvenOdd by default, so the inner rectangle is cut out of the
      // outer one, leaving a 5-unit frame around the message. For 100×40 the outer rect is
      // (-5,-5,110,50) and the inner one is (0,0,100,40).
      return new GeometryGroup {
                                 Children = new GeometryCollection {
                                                                     new RectangleGeometry {
                                                                                             Rect = new System.Windows.Rect(-5, -5, width + 10, height + 10)
                                                                                           },
                                                                     new RectangleGeometry {
                                                                                             Rect = new System.Windows.Rect(0, 0, width, height)
                                                                                           }
                                                                   }
                               };
    }

    /// <summary>
    /// One-way only.
    /// </summary>
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
      throw new NotImplementedException();
    }
  }
}
