/*
 * Turns flash metadata into a localized flash mode label by switching on its mode member.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using NG;

namespace Alsarel.UI.Common.Converters
{
    public class FlashModeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The None label is the starting value, so any mode without a case below also shows as
            // None.
            var mode = Resources.Common.Properties.Resources.FlashMode_None;
            var flashMetadata = (NGLfpFlashMetadata) value;
            switch (flashMetadata.mode)
            {
                // On shows the same label as Off.
                case NGLfpFlashMetadata.Mode.Off:
                case NGLfpFlashMetadata.Mode.On:
                    mode = Resources.Common.Properties.Resources.FlashMode_None;
                    break;
                // Ttl mode is shown with the TTL label.
                case NGLfpFlashMetadata.Mode.Ttl:
                    mode = Resources.Common.Properties.Resources.FlashMode_TTL;
                    break;
                // Multi and Manual each have a label of their own.
                case NGLfpFlashMetadata.Mode.Multi:
                    mode = Resources.Common.Properties.Resources.FlashMode_Multi;
                    break;
                case NGLfpFlashMetadata.Mode.Manual:
                    mode = Resources.Common.Properties.Resources.FlashMode_Manual;
                    break;
            }

            return mode;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way binding is supported, and any write-back throws.
            throw new NotImplementedException();
        }
    }
}
