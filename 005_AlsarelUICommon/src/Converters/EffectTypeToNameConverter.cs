using System;
using System.Globalization;
using System.Windows.Data;
using Alsarel.UI.Models;

namespace Alsarel.UI.Common.Converters
{
    /// <summary>
    /// Turns an animation effect into its localized display name.
    /// </summary>
    public class EffectTypeToNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be an NGAnimationEffect; a null or other type makes this cast throw.
            var effectType = (NGAnimationEffect)value;
            var effectName = string.Empty;
            // An effect without a case here yields an empty string, so every new NGAnimationEffect
            // member needs a case added to show a name.
            switch (effectType)     
            {
                case NGAnimationEffect.AUTO:
                    effectName = Resources.Common.Properties.Resources.Effect_Auto;
                    break;
                case NGAnimationEffect.BASIC:
                    effectName = Resources.Common.Properties.Resources.Effect_Basic;
                    break;
                case NGAnimationEffect.FOCUS_SWEEP_COMBO:
                    effectName = Resources.Common.Properties.Resources.Effect_FocusSweepCombo;
                    break;
                case NGAnimationEffect.ISOLATE:
                    effectName = Resources.Common.Properties.Resources.Effect_Isolate;
                    break;
                case NGAnimationEffect.LOOK_AROUND_FG_OBJ:
                    effectName = Resources.Common.Properties.Resources.Effect_LookAroundFgObj;
                    break;
                case NGAnimationEffect.POWER_FOCUS:
                    effectName = Resources.Common.Properties.Resources.Effect_PowerFocus;
                    break;
                case NGAnimationEffect.POWER_FOCUS_PAN_ZOOM:
                    effectName = Resources.Common.Properties.Resources.Effect_PowerFocusPanZoom;
                    break;
                case NGAnimationEffect.POWER_PAN:
                    effectName = Resources.Common.Properties.Resources.Effect_PowerPan;
                    break;
                case NGAnimationEffect.POWER_PAN_ZOOM:
                    effectName = Resources.Common.Properties.Resources.Effect_PowerPanZoom;
                    break;
                case NGAnimationEffect.REVEAL:
                    effectName = Resources.Common.Properties.Resources.Effect_Reveal;
                    break;
                case NGAnimationEffect.ROTATE:
                    effectName = Resources.Common.Properties.Resources.Effect_Rotate;
                    break;
                case NGAnimationEffect.SNAP_FOCUS:
                    effectName = Resources.Common.Properties.Resources.Effect_SnapFocus;
                    break;
                case NGAnimationEffect.SNAP_FOCUS_PAN_ZOOM:
                    effectName = Resources.Common.Properties.Resources.Effect_SnapFocusPanZoom;
                    break;
                case NGAnimationEffect.SNAP_PAN:
                    effectName = Resources.Common.Properties.Resources.Effect_SnapPan;
                    break;
                case NGAnimationEffect.SNAP_PAN_ZOOM:
                    effectName = Resources.Common.Properties.Resources.Effect_SnapPanZoom;
                    break;
                case NGAnimationEffect.TILT_SHIFT_SEPARATE:
                    effectName = Resources.Common.Properties.Resources.Effect_TiltShiftSeparate;
                    break;
                case NGAnimationEffect.WIGGLE:
                    effectName = Resources.Common.Properties.Resources.Effect_Wiggle;
                    break;
                case NGAnimationEffect.BASIC_PS:
                    effectName = Resources.Common.Properties.Resources.Effect_BasicPS;
                    break;
            }

            return effectName;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
