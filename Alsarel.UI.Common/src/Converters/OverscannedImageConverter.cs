/*
 * Loads the thumbnail at the path in values[0] and trims a border from each side. The border size
 * is the Size in values[1]: its Width comes off left and right, its Height off top and bottom.
 * Either placeholder pack URI passes through unchanged as a string. A missing file returns the
 * missing placeholder URI and any other exception the corrupt one. The target therefore receives a
 * string, a BitmapSource, or null when the loader returns null.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.IO;
using Alsarel.UI.Common.Behaviors;


namespace Alsarel.UI.Common.Converters
{
    public class OverscannedImageConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            BitmapSource cropBitmap = null;
            try
            {
                var path = values[0].ToString();
                // Comparison ignores case, so placeholder paths that differ only in case also pass
                // through.
                if (path.Equals("pack://application:,,,/Images/missingthumbnail.png",StringComparison.InvariantCultureIgnoreCase) ||
                    path.Equals("pack://application:,,,/Images/corruptthumbnail.png", StringComparison.InvariantCultureIgnoreCase))
                {
                    return path;
                }

                var sourceBitmap = Utilities.LoadThumbWithProfile(path);
                if (sourceBitmap != null)
                {
                    var offset = (Size)values[1];
                    // Example: a 100x80 image with offset 5x4 gives a crop rect at (5, 4), 90 wide
                    // and 72 tall.
                    var cropRect = new Int32Rect((int)offset.Width,
                                                 (int)offset.Height,
                                                 (int)(sourceBitmap.PixelWidth - (offset.Width * 2)),
                                                 (int)(sourceBitmap.PixelHeight - (offset.Height * 2)));
                    cropBitmap = new CroppedBitmap(sourceBitmap, cropRect);
                }
            }
            catch (FileNotFoundException)
            {
                // C# requires this more specific catch to come before the general Exception catch.
                return "pack://application:,,,/Images/missingthumbnail.png";
            }
            catch (Exception)
            {
                return "pack://application:,,,/Images/corruptthumbnail.png";
            }
            return cropBitmap;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
