/*
 * Maps InputChannelOption values to and from strings through EnumMapper, one direction per method.
 */
using System;
using System.Globalization;
using Alsarel.UI.Models;
using System.Windows.Data;

namespace Alsarel.UI.Common.Converters
{
    public class InputChannelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var option = (InputChannelOption)value;
            return EnumMapper.MapInputChannelOption(option);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a string reaches the mapper as null.
            return EnumMapper.MappedInputChannelOption(value as string);
        }

    }
}
