/*
 * Maps an integer temperature to a logarithmic position and back, so equal position steps cover
 * growing temperature ranges. The bound value must be a boxed int.
 */
namespace Alsarel.UI.Common.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class TemperatureScaleConverter : IValueConverter
    {
        // based on K(x) = In((x-A)/B)/C
        // to convert back use K-1(x) = A + Be^Cx
        private double A = 1000, B = 1000, C = Math.Log(9);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double temp = (int)value;
            // With A = B = 1000 and C = ln 9, a value of 2000 maps to 0 and a value of 10000 maps
            // to 1.
            return Math.Log((temp - A) / B) / C;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double pos = (double)value;
            // The cast truncates. A position of 0.5 gives 1000 + 1000 × 3 = 4000.
            return (int)(A + B * Math.Exp(C* pos));
        }
    }
}
