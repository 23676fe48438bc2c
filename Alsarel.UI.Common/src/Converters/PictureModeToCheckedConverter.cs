/*
 * Links a PictureMode value to a checked state. Convert is true only when the value equals the
 * enum name given as the parameter. ConvertBack returns the parameter's member, or Interactive
 * when parsing fails.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Alsarel.UI.Common.Converters
{
    public class PictureModeToCheckedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            PictureMode pictureModeParam;
            // The parse is case-sensitive. On failure the value is not cast and false comes back.
            if (Enum.TryParse((string)parameter, out pictureModeParam))
            {
                PictureMode pictureModeValue = (PictureMode)value;

                return pictureModeValue == pictureModeParam;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            PictureMode pictureModeParam;
            // The bound value is ignored; only the parameter decides the result.
            if (Enum.TryParse((string)parameter, out pictureModeParam))
            {
                return pictureModeParam;
            }
            return PictureMode.Interactive;
        }

    }
}
