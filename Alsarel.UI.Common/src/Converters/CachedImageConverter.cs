/*
 * Turns a file path or pack URI into an image for a binding. The two built-in placeholder URIs are
 * loaded directly, an existing file is loaded through Utilities.LoadThumbWithProfile, and a
 * missing or failing file yields the missing or corrupt placeholder.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Alsarel.UI.Common.Behaviors;

namespace Alsarel.UI.Common.Converters
{
    public class CachedImageConverter : IValueConverter
    {
        /// <summary>
        /// Static, so every instance shares it; it is created once, and each missing file returns
        /// this same object.
        /// </summary>
        private static BitmapImage _missingThumb = new BitmapImage(new Uri("pack://application:,,,/Images/missingthumbnail.png"));

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || string.IsNullOrEmpty(value.ToString()))
            {
                return null;
            }

            BitmapSource retImg = null;

            try
            {
                var valueString = value.ToString();
                // Placeholder URIs are matched case-insensitively before the file check, because
                // File.Exists reports them as absent.
                if( valueString.Equals("pack://application:,,,/Images/missingthumbnail.png",StringComparison.InvariantCultureIgnoreCase) || valueString.Equals("pack://application:,,,/Images/corruptthumbnail.png",StringComparison.InvariantCultureIgnoreCase))
                {
                    return new BitmapImage(new Uri(valueString));
                }

                if (File.Exists(valueString))
                {
                    retImg = Utilities.LoadThumbWithProfile(valueString, 300);
                }
                else
                {
                    return _missingThumb;
                }
            }
            catch (FileNotFoundException)
            {
                // A file that disappears between the Exists check and the load lands here and gets
                // the missing placeholder.
                return _missingThumb;
            }
            catch (Exception)
            {
                // Any other load failure gets the corrupt placeholder, created fresh on each call.
                return new BitmapImage(new Uri("pack://application:,,,/Images/corruptthumbnail.png"));
            }
            return retImg;

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
