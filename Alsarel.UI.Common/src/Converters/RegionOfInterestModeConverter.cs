/*
 * Drives a choice of region-of-interest mode from a group of toggle controls. The
 * ConverterParameter names one enum member; Convert reports whether the bound mode equals it, and
 * ConvertBack hands that member back only when the control turns true.
 */
namespace Alsarel.UI.Common.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class RegionOfInterestModeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            NG.Player.NGPlayerRegionOfInterestMode valueSet;

            if (Enum.TryParse((string)parameter, out valueSet))
            {
                NG.Player.NGPlayerRegionOfInterestMode defaultValue = (NG.Player.NGPlayerRegionOfInterestMode)value;
                return valueSet == defaultValue;
            }
                
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            NG.Player.NGPlayerRegionOfInterestMode valueSet;

            // A false value is ignored so that unchecking one control does not overwrite the mode
            // just set by another.
            if (value is bool && !(bool)value)
            {
                return Binding.DoNothing;
            }

            if (Enum.TryParse((string)parameter, out valueSet))
            {
                return valueSet;
            }
            
            return NG.Player.NGPlayerRegionOfInterestMode.NGPlayerRegionOfInterestModeAuto;
        }

    }
}
