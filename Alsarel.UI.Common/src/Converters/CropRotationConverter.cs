/*
 * Builds a RotateTransform for a crop from four bound values: the angle, a center point given as
 * fractions of the size, the width and the height.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Alsarel.UI.Common.Converters
{
    public class CropRotationConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(values == null || values.Count() == 0 || values[0] == DependencyProperty.UnsetValue)
            {
                return null;
            }

            try
            {
                if(values != null && values.Count() > 0)
                {
                    var angle = (double)values[0];
                    var ptCenter = (Point)values[1];
                    var width = (double)values[2];
                    var height = (double)values[3];

                    // The relative center is scaled to pixels. For example, center (0.5, 0.5) with
                    // width 200 and height 100 rotates about (100, 50).
                    return new RotateTransform(angle, ptCenter.X * width, ptCenter.Y * height);
                }
            }
            catch(Exception)
            {
                // Fewer than four values, or a value of the wrong type, throws during the casts
                // above and yields no transform.
                return null;
            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {            
            throw new NotSupportedException();
        }
    }
}
