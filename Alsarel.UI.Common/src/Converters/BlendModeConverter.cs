/*
 * Converts a BlendMode to the text EnumMapper gives for it, and back through
 * EnumMapper.MappedBlendMode, so it supports two-way bindings.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace Alsarel.UI.Common.Converters
{
    public class BlendModeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            BlendMode mode = (BlendMode) value;
            return EnumMapper.MapBlendMode(mode);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a string reaches MappedBlendMode as null.
            return EnumMapper.MappedBlendMode(value as string);
        }
    }
}
