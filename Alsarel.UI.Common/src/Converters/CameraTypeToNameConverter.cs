/*
 * Builds a camera's display title from a multi-binding whose first value is the camera type and
 * whose second is its color. ILLUM_V1_GEN_1 cameras get one fixed title, and every other type gets
 * a title picked by color. ConvertBack throws, so the binding must be one-way.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Alsarel.UI.Models;

namespace Alsarel.UI.Common.Converters
{
    using Alsarel.Resources.Common.Properties;

    public class CameraTypeToNameConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Until the type binding has a value, WPF passes UnsetValue, and the title stays
            // empty.
            if(values[0] == DependencyProperty.UnsetValue)
            {
                return string.Empty;
            }
            
            string cameraTitle = Resources.Firefly_Default;
            // The values array needs at least two entries, because the color is read from index 1
            // for every type other than ILLUM_V1_GEN_1.
            var type = (NGUsbCameraType) values[0];
            if (type == NGUsbCameraType.ILLUM_V1_GEN_1)
            {
                // The color value is not read on this path, so every ILLUM_V1_GEN_1 camera gets
                // this one title.
                cameraTitle = Resources.ILLUM_Default;
            }
            else
            {
                NGUsbCameraColor color = NGUsbCameraColor.DefaultColor;
                // An unset or null color, or a value of any other type, fails the is-check and
                // keeps DefaultColor.
                if (values[1] is NGUsbCameraColor)
                {
                    color = (NGUsbCameraColor)values[1];
                }
                switch(color)
                {
                    case NGUsbCameraColor.DefaultColor:
                        cameraTitle = Resources.Firefly_Default;
                        break;
                    case NGUsbCameraColor.BLUE:                        
                        cameraTitle = Resources.Firefly_Blue;
                        break;
                    case NGUsbCameraColor.GREEN:
                        cameraTitle = Resources.Firefly_Green;
                        break;
                    // GRAPHITE is shown with the Firefly_Grey resource.
                    case NGUsbCameraColor.GRAPHITE:
                        cameraTitle = Resources.Firefly_Grey;
                        break;
                    case NGUsbCameraColor.ORANGE:
                        cameraTitle = Resources.Firefly_Orange;
                        break;
                    case NGUsbCameraColor.PINK:
                        cameraTitle = Resources.Firefly_Pink;
                        break;
                    case NGUsbCameraColor.RED:
                        cameraTitle = Resources.Firefly_Red;
                        break;
                    // Color values not named above also get the default title.
                    default:
                        cameraTitle = Resources.Firefly_Default;                        
                        break;
                }
            }     
            return cameraTitle;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
