/*
 * Maps a filtered album key string to its localized display name, taken from the common resource
 * strings.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Alsarel.UI.Common.Converters
{
    public class FilteredAlbumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Because the name starts as an empty string, a null or unrecognised key shows as
            // blank text.
            var name = string.Empty;
            var type = (string)value;
            // Keys are matched exactly and with case: All, PerspectiveShiftExists, LastImported,
            // Flagged, Rejected, LastWeek, LastMonth and Unprocessed. A value that is not a string
            // fails the cast.
            switch (type)
            {
                case "All":
                    name = Resources.Common.Properties.Resources.AllPicturesFilteredAlbum;
                    break;
                case "PerspectiveShiftExists":
                    name = Resources.Common.Properties.Resources.PerspectiveShiftExistsFilteredAlbum;
                    break;
                case "LastImported":
                    name = Resources.Common.Properties.Resources.LastImportedFilteredAlbum;
                    break;
                case "Flagged":
                    name = Resources.Common.Properties.Resources.FlaggedFilteredAlbum;
                    break;
                case "Rejected":
                    name = Resources.Common.Properties.Resources.RejectedFilteredAlbum;
                    break;
                case "LastWeek":
                    name = Resources.Common.Properties.Resources.LastWeekFilteredAlbum;
                    break;
                case "LastMonth":
                    name = Resources.Common.Properties.Resources.LastMonthFilteredAlbum;
                    break;
                case "Unprocessed":
                    name = Resources.Common.Properties.Resources.UnprocessedFilteredAlbum;
                    break;
            }

            return name;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way binding is supported, and any write-back throws.
            throw new NotImplementedException();
        }
    }
}
