/*
 * Converts a CombineMode to EnumMapper's text and back, so it supports two-way bindings; a value
 * that is not a string reaches MappedCombineMode as null.
 */
using System;
using System.Windows.Data;

namespace Alsarel.UI.Common.Converters
{
    public class CombiningModeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            CombineMode mode = (CombineMode)value;
            return EnumMapper.MapCombineMode(mode);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return EnumMapper.MappedCombineMode(value as string);
        }
    }
}
