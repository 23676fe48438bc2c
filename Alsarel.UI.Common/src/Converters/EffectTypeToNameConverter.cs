/*
 * Maps an NGAnimationEffect value to a display string for WPF bindings, reading each name from the
 * Common project's string resources. Convert unboxes the bound value, picks one resource property
 * through a switch and returns that string as the target value. The parameter, targetType and
 * culture arguments play no part in the result, and conversion only runs from source to target.
 */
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
            // Starting from empty means an effect that no case matches, including a boxed value
            // outside the defined members, falls through the switch and returns an empty string
            // rather than null.
            var effectName = string.Empty;
            // An effect without a case here yields an empty string, so every new NGAnimationEffect
            // member needs a case added to show a name.
            switch (effectType)     
            {
                case NGAnimationEffect.kAuto:
                    effectName = Resources.Common.Properties.Resources.Effect_Auto;
                    break;
                // kNone is labelled with the Basic string rather than a None string, so the
                // no-effect choice is shown as the basic animation.
                case NGAnimationEffect.kNone:
                    effectName = Resources.Common.Properties.Resources.Effect_Basic;
                    break;
                case NGAnimationEffect.kFocusSweepCombo:
                    effectName = Resources.Common.Properties.Resources.Effect_FocusSweepCombo;
                    break;
                case NGAnimationEffect.kIsolate:
                    effectName = Resources.Common.Properties.Resources.Effect_Isolate;
                    break;
                case NGAnimationEffect.kLookAroundFgObj:
                    effectName = Resources.Common.Properties.Resources.Effect_LookAroundFgObj;
                    break;
                case NGAnimationEffect.kPowerFocus:
                    effectName = Resources.Common.Properties.Resources.Effect_PowerFocus;
                    break;
                case NGAnimationEffect.kPowerFocusPanZoom:
                    effectName = Resources.Common.Properties.Resources.Effect_PowerFocusPanZoom;
                    break;
                case NGAnimationEffect.kPowerPan:
                    effectName = Resources.Common.Properties.Resources.Effect_PowerPan;
                    break;
                case NGAnimationEffect.kPowerPanZoom:
                    effectName = Resources.Common.Properties.Resources.Effect_PowerPanZoom;
                    break;
                case NGAnimationEffect.kReveal:
                    effectName = Resources.Common.Properties.Resources.Effect_Reveal;
                    break;
                case NGAnimationEffect.kRotate:
                    effectName = Resources.Common.Properties.Resources.Effect_Rotate;
                    break;
                case NGAnimationEffect.kSnapFocus:
                    effectName = Resources.Common.Properties.Resources.Effect_SnapFocus;
                    break;
                case NGAnimationEffect.kSnapFocusPanZoom:
                    effectName = Resources.Common.Properties.Resources.Effect_SnapFocusPanZoom;
                    break;
                case NGAnimationEffect.kSnapPan:
                    effectName = Resources.Common.Properties.Resources.Effect_SnapPan;
                    break;
                case NGAnimationEffect.kSnapPanZoom:
                    effectName = Resources.Common.Properties.Resources.Effect_SnapPanZoom;
                    break;
                case NGAnimationEffect.kTiltShiftSeparate:
                    effectName = Resources.Common.Properties.Resources.Effect_TiltShiftSeparate;
                    break;
                case NGAnimationEffect.kWiggle:
                    effectName = Resources.Common.Properties.Resources.Effect_Wiggle;
                    break;
                // kNonePS follows the kNone pattern and takes the BasicPS string.
                case NGAnimationEffect.kNonePS:
                    effectName = Resources.Common.Properties.Resources.Effect_BasicPS;
                    break;
            }

            // The string is returned as object, so a binding to a string property such as text
            // content can use it directly.
            return effectName;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any two-way binding that pushes a value back from the target reaches this throw, so
            // the converter suits only one-way bindings.
            throw new NotImplementedException();
        }
    }
}
