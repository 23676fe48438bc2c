/*
 * Maps an NGPictureCameraMode value to its localized display name for one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Alsarel.UI.Models;

namespace Alsarel.UI.Common.Converters
{
    using Alsarel.Resources.Common.Properties;

    public class CameraModeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Fallback for enum values not listed below, so an unknown mode reads as undefined.
            string cameraModeText = Resources.UndefinedCameraMode;
            // A null value makes this unboxing cast throw, so the binding must always supply a
            // mode.
            switch ((NGPictureCameraMode)value)
            {
                case NGPictureCameraMode.Creative:
                    cameraModeText = Resources.CreativeCameraMode;
                    break;
                case NGPictureCameraMode.Everyday:
                    cameraModeText = Resources.EverydayCameraMode;
                    break;
                // Undefined is listed explicitly but yields the same text as the fallback.
                case NGPictureCameraMode.Undefined:
                    cameraModeText = Resources.UndefinedCameraMode;
                    break;
                case NGPictureCameraMode.IsoPriorityExposure:
                    cameraModeText = Resources.IsoPriorityExposureCameraMode;
                    break;
                case NGPictureCameraMode.ManualExposure:
                    cameraModeText = Resources.ManualExposureCameraMode;
                    break;
                case NGPictureCameraMode.ProgramExposure:
                    cameraModeText = Resources.ProgramExposureCameraMode;
                    break;
                case NGPictureCameraMode.ShutterPriorityExposure:
                    cameraModeText = Resources.ShutterPriorityExposureCameraMode;
                    break;
            }
            return cameraModeText;
        }

        /// <summary>
        /// No mapping exists from display text back to a mode, so a two-way binding fails here.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
