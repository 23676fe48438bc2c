/*
 * Code-behind for the adjustments panel. It draws the red, green and blue histograms as outlines
 * inside chartBorder, and builds clickable f-stop labels under the aperture slider that set the
 * view model's aperture. It also filters crop-size key presses and tells the view model when a
 * depth-of-field slider drag starts and ends. The last non-null histogram collection is kept in
 * _histogramCollection, so the Loaded and SizeChanged handlers can redraw it at the new size. The
 * _fStops table is shared by label creation and the click handler.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Common.Controls;
using Alsarel.UI.ModePanel.Module.Common.View;
using Alsarel.UI.ModePanel.Module.Common.ViewModel;

namespace Alsarel.UI.ModePanel.Module
{
    public partial class AdjustmentsView : UserControl, IAdjustmentsView
    {
        /// <summary>
        /// Ceiling for a normalized bin value; any bin above it is drawn flat at the top of the
        /// chart.
        /// </summary>
        private const float HISTOGRAM_MAX_VALUE = 1.0f;

        /// <summary>
        /// Stays null until UpdateHistograms gets a non-null collection; until then, resize redraws
        /// do nothing.
        /// </summary>
        private IHistogramCollection _histogramCollection = null;
        /// <summary>
        /// Maps label text to an aperture value. The keys must match the strings built in
        /// AddTickLabels exactly, because clicks are looked up by the TextBlock's text.
        /// </summary>
        private Dictionary<string, float> _fStops = new Dictionary<string, float>();
        /// <summary>
        /// Null when the FStopText resource is not a Style; labels then keep their default look.
        /// </summary>
        private Style fStopText;

        public AdjustmentsView()
        {
            InitializeComponent();
            fStopText = FindResource("FStopText") as Style;

            _fStops.Add("ƒ/16", 0.0f);
            _fStops.Add("ƒ/8", 0.25f);
            _fStops.Add("ƒ/4", 0.5f);
            _fStops.Add("ƒ/2", 1.0f);
            _fStops.Add("ƒ/1", 2.0f);
        }

        /// <summary>
        /// Gets/sets the view model.
        /// </summary>
        public IAdjustmentsViewModel ViewModel
        {
            // Null whenever the DataContext holds something other than an IAdjustmentsViewModel.
            get { return DataContext as IAdjustmentsViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Updates that histograms displayed.
        /// </summary>
        /// <param name="histogramCollection">The histograms.</param>
        public void UpdateHistograms(IHistogramCollection histogramCollection)
        {
            // A null argument is ignored, so the previously stored collection and drawn paths stay
            // as they were.
            if (histogramCollection == null)
            {
                return;
            }

            _histogramCollection = histogramCollection;
            UpdatePath(redPath, _histogramCollection.getHistogram(NGHistogramComponent.R));
            UpdatePath(greenPath, _histogramCollection.getHistogram(NGHistogramComponent.G));
            UpdatePath(bluePath, _histogramCollection.getHistogram(NGHistogramComponent.B));
        }

        private void chartBorder_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateHistogramChart();
        }

        private void chartBorder_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateHistogramChart();
        }

        private void cropSize_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handling Space in the preview phase means the KeyDown handler below never sees it.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        private void cropSize_KeyDown(object sender, KeyEventArgs e)
        {
            // Only the top-row digit keys are passed on; every other key, including numpad digits,
            // is marked handled.
            if (IsTextAllowed(e.Key))
            {
                // handle numeric keys in the popup
                Utils.HandleSpecialKeys(sender as TextBox, e);
            }
            else
            {
                e.Handled = true;
            }
        }

        private void apSlider_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            AddTickLabels();
        }

        private void TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TextBlock t = sender as TextBlock;
            // Clicks on text not in the table are ignored. For example, "ƒ/4" sets ApertureValue
            // to 0.5.
            if (t != null && _fStops.ContainsKey(t.Text))
            {
                ViewModel.ApertureValue = _fStops[t.Text];
            }
        }

        private void dofRangeSlider_Loaded(object sender, RoutedEventArgs e)
        {
            // The drag handlers are attached here rather than in XAML, once the slider has loaded.
            dofRangeSlider.DragStarted += dofRangeSlider_DragStarted;
            dofRangeSlider.DragCompleted += dofRangeSlider_DragCompleted;
        }

        private void dofRangeSlider_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            ViewModel.DOFSliding(false);
        }

        private void dofRangeSlider_DragStarted(object sender, DragStartedEventArgs e)
        {
            ViewModel.DOFSliding(true);
        }

        #region Histogram methods

        private void UpdateHistogramChart()
        {
            if (_histogramCollection != null)
            {
                UpdatePath(redPath, _histogramCollection.getHistogram(NGHistogramComponent.R));
                UpdatePath(greenPath, _histogramCollection.getHistogram(NGHistogramComponent.G));
                UpdatePath(bluePath, _histogramCollection.getHistogram(NGHistogramComponent.B));
            }
        }

        private void UpdatePath(PathFigure path, IHistogram histogram)
        {
            // Segments are cleared first, so an early return leaves an empty figure rather than a
            // stale one.
            path.Segments.Clear();

            // Before layout the border has zero size, and nothing is drawn; the Loaded and
            // SizeChanged handlers redraw once real dimensions exist.
            if (histogram == null || chartBorder.ActualHeight == 0 || chartBorder.ActualWidth == 0)
            {
                return;
            }

            // Calculate the chart point at the bottom/left of the chart where histogram data begins.
            float areaCovered = histogram.GetArea() * 0.02f;
            Point p = new Point(0, chartBorder.ActualHeight);
            path.StartPoint = p;
            // The figure starts at the bottom-left corner, so the outline rises from the baseline.
            path.Segments.Add(new LineSegment(p, true));

            int binCount = histogram.GetBinCount();
            // One point per bin, i = 0 through binCount - 1; the line below closes the path at the
            // right edge.
            for (int i = 0; i < binCount; i++)
            {
                Point p2 = new Point(ToChartX(i, binCount), ToChartY(histogram.GetAt(i) / areaCovered));
                path.Segments.Add(new LineSegment(p2, true));
            }

            // Add a line to the bottom/right of the chart.
            path.Segments.Add(new LineSegment(new Point(chartBorder.ActualWidth, chartBorder.ActualHeight), true));
        }

        private double ToChartX(double index, double binCount)
        {
            // Linear mapping from bin index to width. With 256 bins and width 512, bin 128 lands
            // at x = 256, and the last bin lands just short of the right edge.
            return index / binCount * chartBorder.ActualWidth;
        }

        private double ToChartY(float binValue)
        {
            // cap value to maximum height
            if (binValue > HISTOGRAM_MAX_VALUE)
            {
                binValue = HISTOGRAM_MAX_VALUE;
            }
            // WPF's y axis grows downward, so the value is subtracted from the height. A value of
            // 0.5 with height 100 gives y = 50.
            return chartBorder.ActualHeight - (binValue * chartBorder.ActualHeight);
        }
        #endregion

        private static bool IsTextAllowed(Key inputKey)
        {
            if (inputKey == Key.D0 || 
                inputKey == Key.D1 || 
                inputKey == Key.D2 || 
                inputKey == Key.D3 || 
                inputKey == Key.D4 || 
                inputKey == Key.D5 || 
                inputKey == Key.D6 || 
                inputKey == Key.D7 || 
                inputKey == Key.D8 || 
                inputKey == Key.D9)
            {
                return true;
            }

            return false;
        }

        private void ClearListeners()
        {
            // Handlers are detached before the children are cleared, so discarded labels keep no
            // subscription to this view.
            foreach (TextBlock t in tickLabels.Children)
            {
                t.MouseLeftButtonUp -= TextBlock_MouseLeftButtonUp;
            }
        }

        /// <summary>
        /// Runs only once the canvas has a width. The loop steps 0, 0.25, 0.5, 0.75 and 1.0, which
        /// is exactly five positions for the five labels. Each label is centered on its position
        /// using its measured width and placed 25 units from the top.
        /// </summary>
        private void AddTickLabels()         {             if (tickLabels.ActualWidth > 0)             {                 ClearListeners();                 tickLabels.Children.Clear();                 string[] labels = new string[] { "ƒ/16", "ƒ/8", "ƒ/4", "ƒ/2", "ƒ/1" };                 int index = 0;                 for (double i = 0; i <= 1.0; i = i + 0.25)                 {                     double xpos = tickLabels.ActualWidth * i;                     TextBlock t = new TextBlock();                     t.MouseLeftButtonUp += TextBlock_MouseLeftButtonUp;                     t.Cursor = Cursors.Hand;                     t.Text = labels[index];                     Size s = Utilities.MeasureString(t.Text, t);                     t.SetValue(Canvas.LeftProperty, xpos - s.Width / 2);                     t.SetValue(Canvas.TopProperty, 25.0);                      if (fStopText != null)                     {                         t.Style = fStopText;                     }                     tickLabels.Children.Add(t);                     index++;                 }             }         }    }
}
