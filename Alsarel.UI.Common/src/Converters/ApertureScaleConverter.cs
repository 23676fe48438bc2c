/*
 * Maps an aperture value onto a 0-to-1 logarithmic scale and back. _rangeLog is ln(2.0/0.125) = ln
 * 16 ≈ 2.77, so Convert sends 0.125 to 0, 0.5 to 0.5 and 2.0 to 1, and ConvertBack inverts that
 * curve.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Alsarel.UI.Common.Behaviors;

namespace Alsarel.UI.Common.Converters
{
    public class ApertureScaleConverter : IValueConverter
    {
        #region Members

        private double _boost = 0.125;
        private const double MaxAperture = 2.0;
        private const double MinAperture = 0.5;
        private double _scaleMin = 0.0;
        private double _rangeLog = Math.Log(MaxAperture / 0.125);

        #endregion Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double internalAperture = (double)value;
            double normalAperture = (internalAperture - _scaleMin) / _boost;
            // Inputs at or below _scaleMin, 0 included, would give the log of zero or of a
            // negative number, and NaN stays NaN, so all of these clamp to 0.
            if (normalAperture <= 0 || double.IsNaN(normalAperture))
            {
                return 0.0;
            }
            else
            {
                return Math.Log(normalAperture) / _rangeLog;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double normalValue = (double)value;
            // A scale value of exactly 0 returns 0 rather than _boost (0.125), the same value
            // Convert clamps to. For example, 0.5 gives 0.125 × e^(2.77 × 0.5) = 0.5.
            if (normalValue == 0.0)
            {
                return 0.0;
            }
            else
            {
                return _scaleMin + _boost * Math.Exp(_rangeLog * normalValue);
            }
        }
    }
}
