using System;
using System.Globalization;
using System.Windows.Data;
using Alsarel.UI.Common.Interfaces;
using Alsarel.UI.Models;

namespace Alsarel.UI.Common.Converters
{
    /// <summary>
    /// Picks one picture by a 1-based index taken from the converter parameter, out of a collection
    /// of albums, album covers or pictures.
    /// </summary>
    public class AlbumToThumbPathConverter : IValueConverter
    {
        // parameter is the index of the thumb to get if present
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // With no value or no parameter it returns a path and zero-float tuple for the
            // missing-thumbnail image rather than a picture.
            if (value != null && parameter != null)
            {
                // snag out the number entry to use
                int index = int.Parse((string)parameter);
                // we want to be able to accept albums, album covers or a single IPucture all just in case
                var pictureList = value as System.Collections.IEnumerable;

                // Counts loose pictures from 1 so it matches the 1-based index in the parameter.
                var count = 1;
                foreach (var item in pictureList)
                {
                    if (item is IAlbum)
                    {
                        // kick out the indexed picture off the album
                        var album = item as IAlbum;
                        // An album with too few pictures ends the whole search with null instead
                        // of trying the next item.
                        if (album.Pictures != null && album.Pictures.Count >= index)
                        {
                            var nextPic = 1;
                            foreach (var pic in album.Pictures)
                            {
                                if (nextPic == index)
                                    return pic;

                                nextPic++;
                            }
                            // Reached only when the album ran out before the index, which the
                            // count check rules out unless Pictures changes while it is
                            // enumerated.
                            continue;
                        }
                        return null;
                    }
                    else if (item is IAlbumCover)
                    {
                        // kick out the indexed picture off the album this cover has
                        var album = ((IAlbumCover) item).CurrentAlbum;
                        // CurrentAlbum is dereferenced without a check, so a cover with no album
                        // throws here.
                        if (album.Pictures != null && album.Pictures.Count >= index)
                        {
                            var nextPic = 1;
                            foreach (var pic in album.Pictures)
                            {
                                if (nextPic == index)
                                    return pic;

                                nextPic++;
                            }
                            continue;
                        }
                        return null;
                    }
                    else if (item is IPicture)
                    {
                        if (count == index)
                            return item as IPicture;
                        count++;
                    }
                }
                return null;
            }
            return new Tuple<string, float>("pack://application:,,,/Images/missingthumbnail.png", 0.0f);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
