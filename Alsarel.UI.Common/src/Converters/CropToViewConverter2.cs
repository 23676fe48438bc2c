/*
 * Sizes and centres a crop rectangle like the other view converter, but first takes the crop
 * extent as a fraction of the crop canvas size and then multiplies it by the zoomed image size. It
 * reads seven bound values in this order: crop start, crop end, canvas size as a Point, zoomed
 * width, zoomed height, view width and view height.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Alsarel.UI.Common.Converters
{
    public class CropToViewConverter2 : IMultiValueConverter
    {
        public object Convert(
            object[] values,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // In the XAML designer an empty Rect is returned, before any value is cast.
            if ((bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue)
            {
                return new Rect();
            }

            var cropStart = (Point)values[0];
            var cropEnd = (Point)values[1];
            var cropCanvasSize = (Point)values[2];

            var zoomedWidth = (double)values[3];
            var zoomedHeight = (double)values[4];

            var actualViewSizeX = (double)values[5];
            var actualViewSizeY = (double)values[6];

            var displayRect = new Rect();
            // Example: start (0,0), end (50,25), canvas (100,100) and a zoomed size of 400 by 300
            // give width 200 and height 75. In a 400 by 300 view that rect sits at X 100, Y 112.5.
            var width  = (cropEnd.X - cropStart.X) / cropCanvasSize.X * zoomedWidth;
            var height = (cropEnd.Y - cropStart.Y) / cropCanvasSize.Y * zoomedHeight;
            // A reversed crop gives a negative size, which is clamped to zero here because Rect
            // does not accept negative sizes.
            displayRect.Width  = width  >= 0 ? width  : 0;
            displayRect.Height = height >= 0 ? height : 0;
            displayRect.X = (actualViewSizeX / 2) - (displayRect.Width / 2);
            displayRect.Y = (actualViewSizeY / 2) - (displayRect.Height / 2);

            return displayRect;
        }

        public object[] ConvertBack(
            object value,
            Type[] targetTypes,
            object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
