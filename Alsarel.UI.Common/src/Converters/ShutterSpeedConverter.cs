namespace Alsarel.UI.Common.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using Alsarel.UI.Models;

    /// <summary>
    /// Converts shutter speed applied to lfp to human readable value
    /// </summary>
    public class ShutterSpeedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            NGPictureFormattedShutterSpeed shutterSpeed = (NGPictureFormattedShutterSpeed)value;

            // A denominator of 1 shows the numerator as seconds; any other non-zero denominator
            // shows 1/denominator, ignoring the numerator, and zero shows "n/a".
            double nom = shutterSpeed.numerator;
            double den = shutterSpeed.denominator;

            if (den == 1)
            {
                return GetFormattedNumber(nom);
            }

            if (den != 0)
            {
                string ss = GetFormattedNumber(den);
                // The value is already a string, so the N0 format has no effect.
                return string.Format("1/{0:N0}", ss);
            }

            return "n/a";
        }

        /// <summary>
        /// Formats the number with up to two decimals and drops trailing zeroes
        /// </summary>
        /// <param name="number">The number.</param>
        private string GetFormattedNumber(double number)
        {
            // "####.##" rounds to two decimals and prints nothing for zero, so 0 gives an empty
            // string.
            string numberString = string.Format("{0:####.##}", number);
            // A number with no fractional part prints the same both ways and is returned as is.
            string integerString = string.Format("{0:####.##}", (int)number);

            if (numberString.Equals(integerString, StringComparison.InvariantCultureIgnoreCase))
            {
                return numberString;
            }

            string result = "";

            // Remove trailing zeroes but stop if we get to a decimal
            for (int i = numberString.Length - 1; i >= 0; i--)
            {
                if (numberString[i] == '.')
                {
                    return result = numberString.Substring(0, i);
                }

                if (numberString[i] != '0')
                {
                    return result = numberString.Substring(0, i + 1);
                }
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
