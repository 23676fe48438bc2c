using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;
using Alsarel.UI.Models;

namespace Alsarel.UI.App.Module.Common.Converters
{
    /// <summary>
    /// Convert between an AppMode and a boolean settings based on the converter
    /// parameter.
    /// </summary>
    public class ModeToCheckedConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Returns true only when the bound mode matches the mode named by the parameter, so each
        /// toggle button passes its own mode name. A parameter that is null or names no AppMode
        /// member gives false.
        /// </summary>
        public object Convert(object value, 
                                                        Type targetType, 
                                                        object parameter, 
                                                        CultureInfo culture)
        {
            // parse into desired mode

            AppMode newMode;
            if (Enum.TryParse((string)parameter, out newMode))
            {
                // return if current mode is equal to the desired mode

                AppMode curMode = (AppMode)value;
                return (newMode == curMode);
            }
            else
            {
                // if the converter can't parse the converter parameter, always
                // return false
                return false;
            }
        }

        /// <summary>
        /// Checking a toggle yields the mode named by its parameter. The value being converted back
        /// is never read, so unchecking also returns that mode.
        /// </summary>
        public object ConvertBack(
                                    object value, 
                                    Type targetType, 
                                    object parameter, 
                                    CultureInfo culture)
        {
            AppMode newMode;
            if (Enum.TryParse((string)parameter, out newMode))
            {
                return newMode;
            }
            else
            {
                // An unparseable parameter falls back to IDLE rather than failing the binding.
                return AppMode.IDLE;
            }
        }

        #endregion
    }
}
