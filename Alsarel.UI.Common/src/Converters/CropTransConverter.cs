/*
 * Gives one translation coordinate for the crop overlay. It scales the crop start by the zoom
 * factor and shifts it by a scaled offset, using Y when the parameter is "Top" and X otherwise.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Alsarel.UI.Common.Converters
{
    public class CropTransConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A null, empty or unset input returns 0.
            if (values == null || values.Count() == 0 || values[0] == DependencyProperty.UnsetValue)
                return 0;

            var cropStart = (Point)values[0];
            var zoomWidthScale = (double)values[1];
            var zoomHeightScale = (double)values[2];

            var differenceX = (double)values[3] * zoomWidthScale;
            var differenceY = (double)values[4] * zoomHeightScale;

            // Example: start (10,20), scales 2 and offsets 5 and 4 give 20*2-4*2 = 32 for "Top".
            // Any other or null parameter gives 10*2+5*2 = 30. Y subtracts its offset while X adds
            // it.
            return (((string)parameter == "Top") ? (cropStart.Y * zoomHeightScale) - differenceY : (cropStart.X * zoomWidthScale) + differenceX);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
