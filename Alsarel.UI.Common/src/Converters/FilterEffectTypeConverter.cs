/*
 * Turns a FilterEffectType into its localized display name, taken from the common resource
 * strings, so the type of a filter effect can be shown.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Alsarel.UI.Common.Converters
{
    public class FilterEffectTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The Saturation name is the starting value, so any type without a case below is shown
            // as Saturation.
            var name = Resources.Common.Properties.Resources.EffectType_Saturation;
            var type = (FilterEffectType)value;

            // Each listed type maps to the resource entry with the same suffix. A new type needs
            // both a case here and a resource string, or it will be labelled Saturation.
            switch (type)
            {
                case FilterEffectType.Saturation:
                    name = Resources.Common.Properties.Resources.EffectType_Saturation;
                    break;
                case FilterEffectType.Hue:
                    name = Resources.Common.Properties.Resources.EffectType_Hue;
                    break;
                case FilterEffectType.Contrast:
                    name = Resources.Common.Properties.Resources.EffectType_Contrast;
                    break;
                case FilterEffectType.Exposure:
                    name = Resources.Common.Properties.Resources.EffectType_Exposure;
                    break;
                case FilterEffectType.Colorize:
                    name = Resources.Common.Properties.Resources.EffectType_Colorize;
                    break;
                case FilterEffectType.Color:
                    name = Resources.Common.Properties.Resources.EffectType_Color;
                    break;
                case FilterEffectType.ImageInsert:
                    name = Resources.Common.Properties.Resources.EffectType_ImageInsert;
                    break;
            }

            return name;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way binding is supported, and any write-back throws.
            throw new NotImplementedException();
        }
    }
}
