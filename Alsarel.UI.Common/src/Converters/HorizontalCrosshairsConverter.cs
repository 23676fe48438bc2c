/*
 * Places the crosshair markers on the crop overlay's start and end edges, at one third and two
 * thirds of the crop height. The parameter picks the marker: Start1 and Start2 sit on the start
 * edge, and End1 and End2 on the end edge. Crop points are scaled by the zoom factors and then
 * shifted by scaled offsets.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Alsarel.UI.Common.Converters
{
    public class HorizontalCrosshairsConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A null, empty or unset first value gives the origin.
            if (values == null || values.Count() == 0 || values[0] == DependencyProperty.UnsetValue)
                return new Point();

            var actualSize        = (Point)values[0];
            var cropStart         = (Point)values[1];
            var cropEnd           = (Point)values[2];
            var zoomWidthScale    = (double)values[3];
            var zoomHeightScale   = (double)values[4];
            var differenceX       = (double)values[5] * zoomWidthScale;
            var differenceY       = (double)values[6] * zoomHeightScale;
                
            var position          = new Point();

            // Example: start (0,0), end (300,150), scales 2 and offsets 0 put Start1 at (3, 100)
            // and End2 at (597, 200). An unknown parameter returns (0,0).
            switch ((string)parameter)
            {
                case "Start1":
                    position.Y = (cropStart.Y + ((cropEnd.Y - cropStart.Y) / 3)) * zoomHeightScale - differenceY;
                    // X is moved inward by the border width, added on the start edge and
                    // subtracted on the end edge, so the markers sit inside the border.
                    position.X = cropStart.X * zoomWidthScale + differenceX + _borderWidth;
                    break;

                case "Start2":
                    position.Y = (cropStart.Y + ((cropEnd.Y - cropStart.Y) / 3) * 2) * zoomHeightScale - differenceY;
                    position.X = cropStart.X * zoomWidthScale + differenceX + _borderWidth;
                    break;

                case "End1":
                    position.Y = (cropStart.Y + ((cropEnd.Y - cropStart.Y) / 3)) * zoomHeightScale - differenceY;
                    position.X = cropEnd.X * zoomWidthScale + differenceX - _borderWidth;
                    break;

                case "End2":
                    position.Y = (cropStart.Y + ((cropEnd.Y - cropStart.Y) / 3) * 2) * zoomHeightScale - differenceY;
                    position.X = cropEnd.X * zoomWidthScale + differenceX - _borderWidth;
                    break;
            }

            return position;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This static value is shared by all instances and is the inset applied to every marker's
        /// X.
        /// </summary>
        private static double _borderWidth = 3.0;
    }
}
