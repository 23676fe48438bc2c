using System.Windows;
using System.Windows.Media;

namespace Alsarel.UI.Common.Controls
{
    /// <summary>
    /// The current-time marker of the playlist timeline: a vertical line over its whole height.
    /// The view places it in a Canvas and reads its offset there.
    /// </summary>
    public class Playhead : FrameworkElement
    {
        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register("Stroke", typeof(Brush), typeof(Playhead),
            new FrameworkPropertyMetadata(Brushes.Red, FrameworkPropertyMetadataOptions.AffectsRender));

        public Brush Stroke
        {
            get { return (Brush)GetValue(StrokeProperty); }
            set { SetValue(StrokeProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // A transparent band wider than the line keeps the playhead easy to grab.
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(-3, 0, 6, ActualHeight));
            drawingContext.DrawLine(new Pen(Stroke, 1), new Point(0, 0), new Point(0, ActualHeight));
        }
    }
}
