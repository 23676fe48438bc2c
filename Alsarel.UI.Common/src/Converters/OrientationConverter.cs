/*
 * Converts a picture's CameraOrientation code to a rotation in degrees: 3 gives -180, 8 gives -90
 * and 6 gives 90. Any other code, or a value that is not an IPicture, gives 0. ConvertBack returns
 * the negated float.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Alsarel.UI.Models;

namespace Alsarel.UI.Common.Converters
{
    public class OrientationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double rotation = 0.0;
            var pic = value as IPicture;
            if (pic != null)
            {
                // Codes without a case here leave the rotation at 0.
                int orientation = pic.CameraOrientation;
                switch (orientation)
                {
                    case 3: //flipped 180 degrees   
                        rotation = -180.0;
                        break;
                    case 8: // rotated 90 degrees counterclockwise
                        rotation = -90.0;
                        break;
                    case 6: // rotated 90 degrees clockwise
                        rotation = 90.0;
                        break;

                }
            }
            return rotation;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing accepts only a boxed float; any other boxed type throws
            // InvalidCastException.
            var inverseRotation = (float)value;
            return -inverseRotation;
        }
    }

}
