/*
 * Sizes a crop rectangle and centres it in a view, as a WPF multi-binding converter. It reads six
 * bound values in this order: crop start point, crop end point, X scale, Y scale, view width and
 * view height. The crop extent is scaled, and the Rect is placed so that its centre matches the
 * view's centre.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Alsarel.UI.Common.Converters
{
    public class CropToViewConverter : IMultiValueConverter
    {
        public object  Convert(
            object[]    values,
            Type        targetType,
            object      parameter,
            CultureInfo culture)
        {
            // In the XAML designer an empty Rect is returned, before any of the values are cast.
            if ((bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue)
                return new Rect();

            var cropStart      = (Point)values[0];
            var cropEnd        = (Point)values[1];
            var scaleX         = (double)values[2];
            var scaleY         = (double)values[3];
            var actualViewSizeX    = (double)values[4];
            var actualViewSizeY    = (double)values[5];

            var displayRect = new Rect();
            // A crop end left of or above the start gives a negative difference, so the absolute
            // value is taken because Rect throws on a negative Width or Height.
            displayRect.Width  = Math.Abs((cropEnd.X - cropStart.X) * scaleX);
            displayRect.Height = Math.Abs((cropEnd.Y - cropStart.Y) * scaleY);
            // Centring example: start (10,10), end (110,60), scales 2 and 2 and a 400 by 300 view
            // give a 200 by 100 rect at X 100, Y 100. A rect wider than the view gets a negative
            // X.
            displayRect.X = (actualViewSizeX / 2) - (displayRect.Width / 2);
            displayRect.Y = (actualViewSizeY / 2) - (displayRect.Height / 2);
            return displayRect;
        }

        public object[]  ConvertBack(
            object        value,
            Type[]        targetTypes,
            object        parameter,
            CultureInfo   culture)
        {
            // Only one-way binding is supported, and any write-back throws.
            throw new NotImplementedException();
        }
    }
}
