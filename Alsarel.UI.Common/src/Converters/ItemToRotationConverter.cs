/*
 * Chooses rotation angles for items in a list. The item that is last in the array in values[1]
 * gets the negated Rotation of its picture. Every other item gets a fresh random angle from 0 up
 * to 360, so each re-evaluation gives it a new one. The single-value Convert returns a random
 * whole degree from 0 to 359. All instances share one static Random.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Linq;
using Alsarel.UI.Models;

namespace Alsarel.UI.Common.Converters
{
    public class ItemToRotationConverter : IMultiValueConverter
    {
        static Random _rand = new Random();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return _rand.Next(360);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }


        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Count() != 2)
            {
                return 0.0;
            }

            var items = values[1] as object[];
            if (items == null)
            {
                return 0.0;
            }

            // IndexOf compares with Equals. For an empty array it returns -1, which equals Count()
            // - 1, so the first branch runs.
            var itemIndex = System.Array.IndexOf(items, values[0]);
            if (itemIndex == items.Count() - 1)
            {
                IPicture pic = values[0] as IPicture;
                // Rotation is negated and returned as a double.
                return (double)-pic.Rotation;
            }
            else
            {
                return _rand.NextDouble() * 360.0;
            }

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }


}
