/*
 * Binds an enum-valued property to a bool that is true when the value equals the enum member named
 * by the converter parameter, as in a radio-button group.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Alsarel.UI.Common.Converters
{
    public class EnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var enumValue = parameter as string;
            // A missing or non-string parameter, or a value that is not a defined member, gives
            // UnsetValue rather than false.
            if (enumValue == null)
            {
                return DependencyProperty.UnsetValue;
            }

            if (!Enum.IsDefined(value.GetType(), value))
            {
                return DependencyProperty.UnsetValue;
            }

            // Enum.Parse throws if the parameter does not name a member of the value's type.
            var enumParsed = Enum.Parse(value.GetType(), enumValue);
            return enumParsed.Equals(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var enumValue = parameter as string;
            // Only a true value is written back to the source; false gives UnsetValue.
            if (enumValue == null || (bool)value == false)
            {
                return DependencyProperty.UnsetValue;
            }

            return Enum.Parse(targetType, enumValue);
        }
    }
}
