/*
 * Builds a thin horizontal bar, 2 units tall, for a binding from seven values: points, a scale, a
 * height and two offset factors. The bar sits one third or two thirds of the way from
 * offsetPoint.Y to cameraOffsetPoint.Y, scaled by height. The string parameter picks the position:
 * "Start1" and "Start2" begin 1 unit right of offsetPoint.X, while "End1" and "End2" begin at
 * cameraOffsetPoint.X. The result is a Rect, or a default Point when the first value is unset.
 */
using System;
using System.Globalization;
using Alsarel.UI.Common.Behaviors;
using System.Windows;
using System.Windows.Data;
using System.Linq;
using Alsarel.UI.Models;

namespace Alsarel.UI.Common.Converters
{
    public class HorzRectCrosshairsConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Only values[0] is checked here, so the casts below assume all seven values are
            // present with these exact types.
            if (values == null || values.Count() == 0 || Equals(values[0], DependencyProperty.UnsetValue))
            {
                return new Point();
            }
            Point rectPoint = (Point)values[0];
            Point offsetPoint = (Point)values[1];
            Point cameraOffsetPoint = (Point)values[2];
            double scale = (double)values[3];
            double height= (double)values[4];
            // X offsets are scaled by scale, while Y positions and offsetY are scaled by height.
            double offsetX = (double)values[5] * scale;
            double offsetY = (double)values[6]*height;

            Point startPoint = new Point();
            Rect updatedRect = new Rect();

          
            switch (((string)parameter))
            {
                case "Start1": 
                    // Example: offsetPoint.Y 0, cameraOffsetPoint.Y 0.9, height 100 and offsetY 0
                    // give (0 + 0.3) * 100 = 30.
                    startPoint.Y = (offsetPoint.Y + (cameraOffsetPoint.Y-offsetPoint.Y) / 3) * height - offsetY;
                       startPoint.X = offsetPoint.X * scale + (offsetX) + 1.0;
                    break;
                case "Start2": startPoint.Y = (offsetPoint.Y + (cameraOffsetPoint.Y - offsetPoint.Y) / 3 * 2) * height - offsetY;
                    startPoint.X = offsetPoint.X * scale + (offsetX) + 1.0;
                    break;

                case "End1": startPoint.Y = (offsetPoint.Y + (cameraOffsetPoint.Y - offsetPoint.Y) / 3) * height - offsetY;
                    startPoint.X = (cameraOffsetPoint.X) * scale + (offsetX);
                    break;

                case "End2": startPoint.Y = (offsetPoint.Y + (cameraOffsetPoint.Y - offsetPoint.Y) / 3 * 2) * height - offsetY;
                    startPoint.X = (cameraOffsetPoint.X) * scale + (offsetX);
                    break;
            }


            // With scale zero or negative the Rect stays empty, at location 0,0 with size 0.
            if (scale > 0.0)
            {
                updatedRect.Location = startPoint;
                // The width is scale minus 2, clamped at 0, so scale 10 gives 8.
                updatedRect.Size = new Size(Math.Max(0.0, scale - 2.0), 2.0);
            }

            return updatedRect;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
