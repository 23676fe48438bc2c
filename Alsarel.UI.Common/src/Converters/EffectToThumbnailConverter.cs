/*
 * Picks the thumbnail image for an animation frame. The first bound value is the frame, and the
 * second is a collection that pairs frames with thumbnail file paths. The frame's path is looked
 * up and loaded if the file exists. In every other case a bundled empty placeholder is returned.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Models;

namespace Alsarel.UI.Common.Converters
{
    public class EffectToThumbnailConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A null, empty or unset first value returns null instead of the placeholder.
            if (values == null || values.Count() == 0 || values[0] == DependencyProperty.UnsetValue)
                return null;

            var thumbPath = string.Empty;

            var frame = (IAnimationFrame)values[0];
            // A second value that is not of exactly this collection type becomes null, which leads
            // to the placeholder.
            var effectCol = values[1] as ObservableCollection<KeyValuePair<IAnimationFrame, string>>;

            if (frame != null && effectCol != null)
            {
                foreach (var pair in effectCol)
                {
                    // On the interface type, == compares references, so the frame must be the very
                    // instance stored as a key. The first matching pair wins.
                    if (frame == pair.Key)
                    {
                        thumbPath = pair.Value;
                        break;
                    }
                }

                // A blank path, or a file missing on disk, falls through to the placeholder.
                if (!string.IsNullOrWhiteSpace(thumbPath) && File.Exists(thumbPath))
                {
                    var thumb = Utilities.LoadThumbWithProfile(thumbPath, 200);

                    return thumb;
                }
            }

            // The placeholder is decoded at 200 pixels wide, the same width passed for real
            // thumbnails. OnLoad reads the image during EndInit, and Freeze makes it read-only and
            // usable across threads.
            var image = new BitmapImage();
            image.BeginInit();

            image.UriSource = new Uri("pack://application:,,,/Images/bottomBar/animationThumbEmpty.png");
            image.DecodePixelWidth = 200;
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.EndInit();
            image.Freeze();

            return image;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
