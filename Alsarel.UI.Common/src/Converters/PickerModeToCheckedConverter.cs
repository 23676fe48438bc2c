/*
 * Links a PickerMode value to a checked state. Convert is true only when the value matches the
 * enum name given as the parameter. ConvertBack returns the parameter's member, or None if it does
 * not parse.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;

namespace Alsarel.UI.Common.Converters
{
    public class PickerModeToCheckedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            PickerMode pickerModeParam;
            // On a failed parse, false is returned before the value is cast.
            if (Enum.TryParse((string)parameter, out pickerModeParam))
            {
                PickerMode pickerModeValue = (PickerMode)value;
                return pickerModeValue == pickerModeParam;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            PickerMode pickerModeParam;
            // The incoming value is not read, so unchecking also reports the parameter's mode.
            if (Enum.TryParse((string)parameter, out pickerModeParam))
            {
                return pickerModeParam;
            }
            return PickerMode.None;
        }

    }
}
