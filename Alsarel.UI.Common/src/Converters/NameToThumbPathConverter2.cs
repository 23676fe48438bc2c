using System;
using System.Windows.Data;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Collections;

namespace Alsarel.UI.Common.Converters
{
    /// <summary>
    /// Maps the index of an album to a thumbnail file from a fixed folder, by position.
    /// </summary>
    public class NameToThumbPathConverter2 : IMultiValueConverter
    {
        static string[] _files;
        static int _fileCount = 0;
        /// <summary>
        /// Runs once per process. If the folder is missing, the file list is left empty.
        /// </summary>
        static NameToThumbPathConverter2()
        {
            String filter = "*.png;*.jpg;*.bmp";
            String folder = "C:\\Temp\\pics_thumbs";
            // Directory.GetFiles takes only one pattern, so the filter list is split and the
            // results joined.
            _files = !Directory.Exists(folder) ? new string[0] : filter.Split(';')
                .SelectMany(f => Directory.GetFiles(folder, f))
                .ToArray();

            _fileCount = _files.Count();
        }


        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var albums = values[1] as IEnumerable<object>;
            if (_fileCount == 0)
            {
                return null;
            }
            if (albums == null)
            {
                return new Uri(_files[0]);
            }
            for (int i = 0; i < albums.Count(); i++)
            {
                // Album i gets file i; an album past the last file gets the first file. An album
                // not in the list gets the first file.
                if (albums.ElementAt(i) == values[0])
                {
                    return new Uri(_files[i < _fileCount ? i : 0]);
                }
            }
            return new Uri(_files[0]);
        }

       public object[] ConvertBack(object value, Type[]targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
   
}
