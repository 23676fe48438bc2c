/*
 * Draws the depth histogram from DepthEditorVM.DepthHistogram into depthPath and positions the min
 * and max range markers across the slider area. Redraws happen on Loaded, on SizeChanged and when
 * UpdateHistograms is called. No histogram is cached; each redraw reads the view model again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Alsarel.UI.Common.Controls.Ink;
using Alsarel.UI.ModePanel.Module.Common.View;
using Alsarel.UI.ModePanel.Module.Common.ViewModel;

namespace Alsarel.UI.ModePanel.Module
{
    public partial class DepthEditorToolbarView : UserControl, IDepthEditorToolbarView
    {
        private const float HISTOGRAM_MAX_VALUE = 1.0f;

        public DepthEditorToolbarView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets/sets the view model.
        /// </summary>
        public IDepthEditorToolbarViewModel ViewModel
        {
            get { return DataContext as IDepthEditorToolbarViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Updates that histograms displayed.
        /// </summary>
        public void UpdateHistograms()
        {
            UpdateHistogramChart();
        }

        #region Event Handlers

        private void chartBorder_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateHistogramChart();
        }

        private void chartBorder_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateHistogramChart();
        }
        #endregion

        #region Private Methods

        private void UpdateHistogramChart()
        {
            // When there is no depth editor view model, neither the path nor the range markers are
            // touched.
            if (ViewModel.DepthEditorVM != null)
            {
                // Without RedValues the old path is left in place, but the range markers are still
                // repositioned.
                if (ViewModel.DepthEditorVM.DepthHistogram.RedValues != null)
                {
                    UpdatePath(depthPath, ViewModel.DepthEditorVM.DepthHistogram);
                }
                UpdateHistogramRange();
            }
        }

        private void UpdateHistogramRange()
        {
            // Treats the histogram limits as 0–255 values. For example, a MinValue of 51 with a
            // width of 200 puts the marker at x = 40.
            minColorRange.SetValue(Canvas.LeftProperty, ((double)ViewModel.DepthEditorVM.DepthHistogram.MinValue / 255.0) * depthSliderParent.ActualWidth);
            maxColorRange.SetValue(Canvas.LeftProperty, ((double)ViewModel.DepthEditorVM.DepthHistogram.MaxValue / 255.0) * depthSliderParent.ActualWidth);
        }

        private void UpdatePath(PathFigure path, HistogramData histogram)
        {
            path.Segments.Clear();

            if (histogram == null || chartBorder.ActualHeight == 0 || chartBorder.ActualWidth == 0)
            {
                return;
            }

            // Calculate the chart point at the bottom/left of the chart where histogram data begins.
            int binCount = (int)histogram.RedValues.Length;
            // Bins are divided by the total pixel count, so a bin's height is its fraction of all
            // pixels. For example, 250 of 1000 pixels plots a quarter of the way up.
            float areaCovered = histogram.TotalPixels;
            Point p = new Point(0, chartBorder.ActualHeight);
            path.StartPoint = p;
            path.Segments.Add(new LineSegment(p, true));

            float minValue = 0;
            float maxValue = (float)binCount;
            // With auto contrast on, GetCompositeHistogramData overwrites minValue and maxValue
            // through ref; otherwise every bin is plotted across the full width.
            if (ViewModel.DepthEditorVM.AutoContrastOn)
                ViewModel.DepthEditorVM.GetCompositeHistogramData((WriteableBitmap)null, ref  minValue,ref maxValue);

            // Starts at bin minValue and covers maxValue bins. Subtracting minValue places the
            // first plotted bin at the left edge. With the defaults and 256 bins at width 512, bin
            // 128 lands at x = 256.
            for (int i = (int)minValue; i < (int)(minValue + maxValue); i++)
            {
                Point p2 = new Point(ToChartX(i - minValue, maxValue), ToChartY(histogram.RedValues[i] / (float)areaCovered));
                path.Segments.Add(new LineSegment(p2, true));
                // Tracks the last plotted point, so the closing segment drops straight down from
                // it rather than from the right edge.
                p = p2;
            }

            // Add a line to the bottom/right of the chart.
            path.Segments.Add(new LineSegment(new Point(p.X, chartBorder.ActualHeight), true));
        }

        private double ToChartX(double index, double binCount)
        {
            return index / binCount * chartBorder.ActualWidth;
        }

        private double ToChartY(float binValue)
        {
            // cap value to maximum height
            if (binValue > HISTOGRAM_MAX_VALUE)
            {
                binValue = HISTOGRAM_MAX_VALUE;
            }
            return chartBorder.ActualHeight - (binValue * chartBorder.ActualHeight);
        }
        #endregion      
    }
}
