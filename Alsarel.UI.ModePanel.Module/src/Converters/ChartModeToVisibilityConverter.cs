using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Alsarel.UI.Models;

namespace Alsarel.UI.ModePanel.Module.Converters
{
    /// <summary>
    /// Converter to transform a depth editor chart mode to corresponding depth editor tool ChartView
    /// value in order to control visibility.
    /// </summary>
    public class ChartModeToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Converts chart mode to corresponding depth editor tool ChartView to control
        /// visibility.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            HistogramChartMode hMode;
            if (System.Enum.TryParse((string)parameter, out hMode))
            {
                HistogramChartMode tMode = (HistogramChartMode)value;
                // The mode all shows every tool view. Otherwise only the view whose parameter
                // matches the mode is visible.
                if (tMode == HistogramChartMode.all || tMode == hMode)
                {
                    return Visibility.Visible;
                }
            }

            // An unparseable parameter always collapses the view.
            return Visibility.Collapsed;
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
