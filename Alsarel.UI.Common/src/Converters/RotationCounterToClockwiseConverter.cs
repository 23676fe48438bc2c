/*
 * Turns a float angle into its negation for display, adding an optional integer offset from
 * ConverterParameter before negating; ConvertBack only negates.
 */
namespace Alsarel.UI.Common.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class RotationCounterToClockwiseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            float orientation = (float)value;
            if (parameter != null)
            {
                // For example, an angle of 30 with parameter "90" gives -120.
                int shift = int.Parse((String)parameter);
                orientation = orientation + shift;
            }

            return -orientation;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            float orientation = (float)value;
            return -orientation;       
        }
    }
}
