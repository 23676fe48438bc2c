/*
 * Links a DepthBrush value to a checked state. Convert is true only when the value equals the enum
 * name given as the parameter. ConvertBack returns that parameter's member, or Paint when the
 * parameter does not parse.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Alsarel.UI.Common.Converters
{
    public class PaintModeToCheckedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            DepthBrush paintModeParam;
            // TryParse here is case-sensitive and also accepts numeric strings. If it fails, the
            // value is not read at all.
            if (Enum.TryParse((string)parameter, out paintModeParam))
            {
                DepthBrush paintModeValue = (DepthBrush)value;

                return paintModeValue == paintModeParam;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DepthBrush paintModeParam;
            // The bound value is ignored, so false converts back to the parameter's mode too.
            if (Enum.TryParse((string)parameter, out paintModeParam))
            {
                return paintModeParam;
            }
            return DepthBrush.Paint;
        }

    }
}
