/*
 * Returns the earliest or latest capture date in a bound list of pictures, so that a date range
 * can be shown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

using Alsarel.UI.Models;

namespace Alsarel.UI.Common.Converters
{
    public class DateRangeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var pictures = value as IList<IPicture>;
            // Only the string "true", in any letter case, selects the maximum. A null or any other
            // string selects the minimum, and a parameter that is not a string fails the cast.
            var findMax = parameter != null ? ((string)parameter).Equals("true", StringComparison.InvariantCultureIgnoreCase) : false;

            // The list must be non-null and non-empty, since Max and Min throw on an empty
            // sequence. Otherwise DateTime.MinValue is returned, which also covers a value that is
            // not an IList<IPicture>.
            if (pictures != null && pictures.Count > 0)
            {
                if (findMax)
                    return pictures.Select(p => p.CaptureDate).Max();
                else
                    return pictures.Select(p => p.CaptureDate).Min();
            }
            else
                return DateTime.MinValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
