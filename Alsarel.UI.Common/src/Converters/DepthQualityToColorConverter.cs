/*
 * Maps a picture depth quality value to the pack URI string of a depth score icon. It returns the
 * path string, not an image or a colour.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Alsarel.UI.Models;

namespace Alsarel.UI.Common.Converters
{
    public class DepthQualityToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var quality = (NGPictureDepthQuality)value;

            // Each known quality picks its own image: excellent gets the high icon, medium the
            // medium icon and low the low icon.
            var depthIcon = "";
            switch (quality)
            {
                case NGPictureDepthQuality.excellent:
                    depthIcon = @"pack://application:,,,/Images/depthScoreHigh.png";
                    break;
                case NGPictureDepthQuality.low:
                    depthIcon = @"pack://application:,,,/Images/depthScoreLow.png";
                    break;
                case NGPictureDepthQuality.medium:
                    depthIcon = @"pack://application:,,,/Images/depthScoreMedium.png";
                    break;
                // unknown and any value outside the listed cases share the plain depthScore icon.
                case NGPictureDepthQuality.unknown:
                    depthIcon = @"pack://application:,,,/Images/depthScore.png";
                    break;
                default:
                    depthIcon = @"pack://application:,,,/Images/depthScore.png";
                    break;
            }

            return depthIcon;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way binding is supported, and any write-back throws.
            throw new NotImplementedException();
        }
    }
}
