/*
 * Binds a toggle control's checked state to a depth map mode. The converter parameter names the
 * mode that the control stands for.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace Alsarel.UI.Common.Converters
{
    public class DepthModeToCheckedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            NG.Player.NGDepthMapMode mode;
            // If the parameter does not parse as a mode, the control shows as unchecked.
            if (Enum.TryParse<NG.Player.NGDepthMapMode>((string)parameter, out mode))
            {
                var currentMode = (NG.Player.NGDepthMapMode)value;
                return mode == currentMode;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unchecking leaves the source untouched, so only checking a control writes its mode
            // back. If the parameter does not parse, the enum's default is written.
            if (value is bool && !(bool)value)
            {
                return Binding.DoNothing;
            }
            NG.Player.NGDepthMapMode mode;
            if (Enum.TryParse<NG.Player.NGDepthMapMode>((string)parameter, out mode))
            {
                return mode;
            }
            return default(NG.Player.NGDepthMapMode);
        }
    }
}
