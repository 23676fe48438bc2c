/*
 * Turns a depth view mode into a BitmapImage of its menu icon, loaded from a pack URI among the
 * application's images.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;
using System.Windows.Media.Imaging;
using NG.Player;

namespace Alsarel.UI.Common.Converters
{
    public class DepthViewModeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The grayscale URI is the starting value, so any mode the switch does not match falls
            // back to the grayscale icon.
            var uri = "pack://application:,,,/Images/DepthEditor/grayscaleMenu.png";
            var mode = (DepthViewMode)value;
            switch (mode)
            {
                case DepthViewMode.GrayScale:
                    uri = "pack://application:,,,/Images/DepthEditor/grayscaleMenu.png";
                    break;
                case DepthViewMode.RedScale:
                    uri = "pack://application:,,,/Images/DepthEditor/redscaleMenu.png";
                    break;
                case DepthViewMode.BlueScale:
                    uri = "pack://application:,,,/Images/DepthEditor/bluescaleMenu.png";
                    break;
                case DepthViewMode.BlueRedScale:
                    uri = "pack://application:,,,/Images/DepthEditor/blueredscaleMenu.png";
                    break;
            }

            // A new BitmapImage is built on every call; it is neither frozen nor cached here.
            return new BitmapImage(new Uri(uri));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
