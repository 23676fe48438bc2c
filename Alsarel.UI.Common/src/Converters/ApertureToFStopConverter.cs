/*
 * Converts aperture text to f-number text as 1 / (aperture × 0.5), and back. For example, "1"
 * shows as "2" and "0.25" as "8", and ConvertBack turns "2" into "1".
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Alsarel.UI.Common.Behaviors;

namespace Alsarel.UI.Common.Converters
{
    public class ApertureToFStopConverter : IValueConverter
    {
        private const double APERTURE_MIN = 0.125;
        private const double APERTURE_FSTOP_MULTIPLIER = 0.5;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // get the aperture value
            double aperture = 0.0;
            // Text that does not parse, and a parsed 0 below, fall back to 0.125, so the display
            // shows 16 instead of dividing by zero.
            if (!double.TryParse((string)value, out aperture))
            {
                aperture = APERTURE_MIN;
            }
            if (aperture == 0)
            {
                aperture = APERTURE_MIN;
            }
            return String.Format("{0:0.#}", 1 / (aperture * APERTURE_FSTOP_MULTIPLIER));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double fstop = 0.0;
            if (double.TryParse((string)value, out fstop))
            {
                return string.Format("{0}", 1.0 / fstop / APERTURE_FSTOP_MULTIPLIER);
            }
            // Unparseable f-number text leaves fstop at 0, so "0" is returned.
            return string.Format("{0}", fstop);
        }
    }
}
