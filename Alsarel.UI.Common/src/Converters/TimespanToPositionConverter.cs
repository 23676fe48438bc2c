namespace Alsarel.UI.Common.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// Converts a timespan or a number of seconds to a display string of minutes,
    /// seconds and hundredths of a second.
    /// </summary>
    public class TimespanToPositionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var timespan = new TimeSpan();
            // Only TimeSpan and float are accepted; a double or int shows "0".
            if (value is TimeSpan)
            {
                timespan = (TimeSpan)value;
            }
            else if (value is float)
            {
                timespan = TimeSpan.FromSeconds((float)value);
            }
            else
            {
                return "0";
            }

            // Hours are dropped, so 1:02:03.456 shows as 02:03.45 with the culture's decimal
            // separator; hundredths are truncated, not rounded.
            string result = string.Format("{0:D2}:{1:D2}{3}{2:D2}", timespan.Minutes, timespan.Seconds, (int)(timespan.Milliseconds / 10.0), culture.NumberFormat.NumberDecimalSeparator);
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
