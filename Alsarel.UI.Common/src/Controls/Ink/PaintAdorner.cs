/*
 * Draws a ring of Radius around a position over the adorned element: a 2-pixel white circle with a
 * 1-pixel black one on top, so it shows on both light and dark content. The adorner adds itself to
 * the given layer on construction, and each change to Radius or position asks that layer to
 * re-render it.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Alsarel.UI.Common.Controls.Ink
{
    public class PaintAdorner : Adorner
    {
        double _leftOffset;
        double _topOffset;
        AdornerLayer _adornerLayer;
        /// <summary>
        /// Shared pens built once in the static constructor; freezing makes them read-only so every
        /// instance can use them.
        /// </summary>
        static Pen pen;
        static Pen outerpen;
        Point _position = new Point();

        private double _radius;
        public double Radius
        {
            get { return this._radius; }
            set
            {
                if (this._radius != value)
                {
                    this._radius = value;
                    this._adornerLayer.Update(this.AdornedElement);
                }
            }
        }

        static PaintAdorner()
        {
            pen = new Pen(Brushes.Black, 1.0);
            pen.Freeze();
            outerpen = new Pen(Brushes.White, 2.0);
            outerpen.Freeze();
        }

        public PaintAdorner(UIElement adornedElement, AdornerLayer adornerLayer, double radius)
            : base(adornedElement)
        {
            this._radius = radius;
            this._adornerLayer = adornerLayer;
            this._adornerLayer.Add(this);
            // Not hit-testable, so mouse and stylus input passes through to the element
            // underneath.
            this.IsHitTestVisible = false;
        }

        public void Detach()
        {
            this._adornerLayer.Remove(this);
        }

        public void UpdatePosition(double left, double top)
        {
            this._leftOffset = left;
            this._topOffset = top;
            this._position = new Point(this._leftOffset, this._topOffset);

            if (this._adornerLayer != null)
            {
                this._adornerLayer.Update(this.AdornedElement);
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawEllipse(null, outerpen, this._position, this._radius, this._radius);
            drawingContext.DrawEllipse(null, pen, this._position, this._radius, this._radius);
        }
    }
}
