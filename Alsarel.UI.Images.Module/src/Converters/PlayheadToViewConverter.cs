/*
 * Converts a playhead time and a collection of playlist items into a horizontal pixel offset on a
 * timeline where every item is 200 units wide whatever its duration. Unset, missing or wrongly
 * typed input yields 0.0, and ConvertBack is not supported.
 */
namespace Alsarel.UI.Images.Module.Converters
{
    using LFWrapper;
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;

    public class PlayheadToViewConverter : IMultiValueConverter
    {

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Count() == 0 || (System.Windows.DependencyProperty.UnsetValue == values[0]))
            {
                return 0.0;
            }

            double viewPos = 0;

            TimeSpan position = (TimeSpan)values[0];
            IObservableNativeCollection<Models.IPlaylistItem> items = values[1] as IObservableNativeCollection<Models.IPlaylistItem>;
            if (items == null)
            {
                return 0.0;
            }
            TimeSpan start = new TimeSpan(0, 0, 0);
            foreach(Models.IPlaylistItem item in items)
            {
                // Items are walked in order: each whole item before the position adds 200, and the
                // item containing it adds its fraction. For example, durations of 4 s and 6 s at
                // position 7 s give 200 + 3/6·200 = 300.
                if(position < start + TimeSpan.FromSeconds(item.Animation.Duration))
                {
                    viewPos += (position - start).TotalSeconds / item.Animation.Duration * 200.0;
                    break;
                }
                start += TimeSpan.FromSeconds(item.Animation.Duration);
                viewPos += 200.0;
            }

            return (Math.Floor(viewPos));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }
    }
}
