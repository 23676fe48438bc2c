using System.Windows;
using System.Windows.Media;

namespace Alsarel.UI.Common.Controls
{
    /// <summary>
    /// The time axis above the playlist timeline: a baseline with a tick at the start of every
    /// item slot of ItemWidth pixels.
    /// </summary>
    public class TimelineAxis : FrameworkElement
    {
        public static readonly DependencyProperty ItemWidthProperty = DependencyProperty.Register("ItemWidth", typeof(double), typeof(TimelineAxis),
            new FrameworkPropertyMetadata(200.0, FrameworkPropertyMetadataOptions.AffectsRender));

        public double ItemWidth
        {
            get { return (double)GetValue(ItemWidthProperty); }
            set { SetValue(ItemWidthProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Pen pen = new Pen(Brushes.Gray, 1);
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(0, 0, ActualWidth, ActualHeight));
            drawingContext.DrawLine(pen, new Point(0, ActualHeight), new Point(ActualWidth, ActualHeight));
            for (double x = 0; ItemWidth > 0 && x <= ActualWidth; x += ItemWidth)
            {
                drawingContext.DrawLine(pen, new Point(x, 0), new Point(x, ActualHeight));
            }
        }
    }
}
