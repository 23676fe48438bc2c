/*
 * Maps a multi-binding of a file path (values[0]) and an integer size (values[1]) to an image.
 * Existing files go through Utilities.LoadThumbWithProfile. Empty paths, absent files and
 * file-not-found errors give the shared missing thumbnail. The two built-in placeholder URIs are
 * loaded as they are, and any other failure gives the corrupt thumbnail.
 */
namespace Alsarel.UI.Common.Converters
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Windows.Data;
    using System.Windows.Media.Imaging;
    using Alsarel.UI.Common.Behaviors;

    /// <summary>
    /// Binds an image control to a file path and size and returns a BitmapSource
    /// </summary>
    public class ScaledCachedImageConverter : IMultiValueConverter
    {
        /// <summary>
        /// The cached missing thumbnail image
        /// </summary>
        private static BitmapImage _missingThumb;

        /// <summary>
        /// The image is built once for the type, so every missing case reuses the same instance.
        /// </summary>
        static ScaledCachedImageConverter()
        {
            _missingThumb = new BitmapImage(new Uri("pack://application:,,,/Images/missingthumbnail.png"));
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] == null || String.IsNullOrEmpty(values[0].ToString()))
            {
               return _missingThumb;
            }

            BitmapSource image = null;
            try
            {
                string pictureName = (string)values[0].ToString();
                int size = (int)values[1];

                // Placeholder pack URIs are not files on disk, so File.Exists would reject them;
                // they are matched by name, ignoring case, and loaded directly.
                if (pictureName.Equals("pack://application:,,,/Images/missingthumbnail.png", StringComparison.InvariantCultureIgnoreCase) || pictureName.Equals("pack://application:,,,/Images/corruptthumbnail.png", StringComparison.InvariantCultureIgnoreCase))
                {
                    return  new BitmapImage(new Uri(pictureName));
                }

                if (File.Exists(pictureName))
                {
                    image = Utilities.LoadThumbWithProfile(pictureName, size);
                }
                else
                {
                    return _missingThumb;
                }
            }
            catch (FileNotFoundException)
            {
                // This covers a file that is removed between the File.Exists check and the load.
                return _missingThumb;
            }
            catch (Exception)
            {
                // Any other error, including a size in values[1] that is not a boxed int, yields a
                // new corrupt-thumbnail image.
                return new BitmapImage(new Uri("pack://application:,,,/Images/corruptthumbnail.png"));
            }

            return image;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
