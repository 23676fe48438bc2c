using System;
using System.Linq;
using System.Windows.Data;

namespace Alsarel.UI.Common.Converters
{
    using Alsarel.Resources.Common.Properties;

    /// <summary>
    /// Pass an int as the value, pass a string in the parameter as a formatted combination like below
    /// singular,plural,prefix to add like Selected or Import or Process
    /// when you want actual picture or album counts you pass something to say what type of things you are counting
    /// 
    /// Example:
    /// album,albums
    /// album,albums,Import
    /// albumpic,albumpics,Selected
    /// 
    /// Will post X with no specified prefixes as picture or pictures
    /// 
    /// You can pass whatever you want though - but picture,pictures picture or pictures is wired in as the default
    /// when you pass something else these are the only default connections
    /// 
    /// album,albums
    /// picture to share,pictures to share
    /// picture to export,pictures to export
    /// picture to import,pictures to import
    /// 
    /// </summary>
    public class CountFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The cast sits outside the try, so a non-int value throws instead of falling back.
            int count = (int)value;
            try
            {
                String singularText = Resources.SinglePicture;
                String pluralText = Resources.MultiplePictures;
                // A null parameter throws inside the try, and the raw count is returned.
                var countString = (String)parameter;

                // Only these exact pairs, ignoring case, pick other resource texts; any other
                // singular and plural pair falls back to picture or pictures.
                if (countString.Equals("album,albums", StringComparison.InvariantCultureIgnoreCase))
                {
                    singularText = Resources.SingleAlbum;
                    pluralText = Resources.MultipleAlbums;
                }
                else if (countString.Equals("picture to share,pictures to share", StringComparison.InvariantCultureIgnoreCase))
                {
                    singularText = Resources.SinglePicsToPost;
                    pluralText = Resources.MultiplePicsToPost;
                }
                else if (countString.Equals("picture to export,pictures to export", StringComparison.InvariantCultureIgnoreCase))
                {
                    singularText = Resources.SinglePicsToExport;
                    pluralText = Resources.MultiplePicsToExport;
                }
                else if (countString.Equals("picture to import,pictures to import", StringComparison.InvariantCultureIgnoreCase))
                {
                    singularText = Resources.SinglePicsToImport;
                    pluralText = Resources.MultiplePicsToImport;
                }

                // The parameter texts themselves are never shown; only the third part, a prefix
                // keyword, is read.
                var formatBits = ((String)parameter).Split(',');
                var prefix = string.Empty;
                var suffix = string.Empty;
                var format = "{0}{1} {2} {3}";

                if (formatBits.Count() == 3)
                {
                    // Import and Process match with or without surrounding spaces.
                    if (formatBits[2].Trim().Equals("Import", StringComparison.InvariantCultureIgnoreCase))
                    {
                        prefix = Resources.ImportPrefix;
                        // Import and Process swap in a resource format, which receives the same
                        // four arguments.
                        format = Resources.ImportButtonFormat;
                    }
                    else if (formatBits[2].Equals("Selected", StringComparison.InvariantCultureIgnoreCase))
                    {
                        suffix = Resources.SelectedPostfix;
                    }
                    else if (formatBits[2].Trim().Equals("Process", StringComparison.InvariantCultureIgnoreCase))
                    {
                        prefix = Resources.ProcessPrefix;
                        format = Resources.ImportButtonFormat;
                    }
                }
                var actualText = pluralText;
                // Only exactly 1 is singular, so 0 uses the plural text.
                if (count == 1)
                {
                    actualText = singularText;
                }

                // The default format puts the prefix and count together with no space, then the
                // noun, then the suffix, so with no suffix the text ends in a space.
                return string.Format(format, prefix, count, actualText, suffix);
            }
            catch (Exception)
            {
                // Any formatting failure shows the bare count.
                return count;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
