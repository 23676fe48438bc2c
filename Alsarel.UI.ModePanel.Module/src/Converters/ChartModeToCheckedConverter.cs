using System;
using System.Globalization;
using System.Windows.Data;
using Alsarel.UI.Models;

namespace Alsarel.UI.ModePanel.Module.Converters
{
    /// <summary>
    /// Converter to transform a histogram chart mode to corresponding depth editor tool ChartView in order
    /// to apply checked state to the corresponding radio button.
    /// </summary>
    public class ChartModeToCheckedConverter : IValueConverter
    {
        /// <summary>
        /// Converts chart mode to corresponding depth editor tool ChartView to apply selected state
        /// to corresponding radio button.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            HistogramChartMode hMode;
            // The parameter must be a mode name string. A non-string parameter throws on the cast,
            // and an unknown name returns false.
            if (System.Enum.TryParse((string)parameter, out hMode))
            {
                // Throws if the bound value is not a HistogramChartMode, for example when it is
                // null.
                HistogramChartMode depthEditorMode = (HistogramChartMode)value;
                return hMode == depthEditorMode;
            }

            return false;
        }

        /// <summary>
        /// Converts back from selected corresponding depth editor tool ChartView to chart mode.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value is ignored. Whatever the check state, the parameter's mode is
            // returned, or all when it does not parse.
            HistogramChartMode hMode;
            if (System.Enum.TryParse((string)parameter, out hMode))
            {
                return hMode;
            }

            return HistogramChartMode.all;
        }
    }
}
