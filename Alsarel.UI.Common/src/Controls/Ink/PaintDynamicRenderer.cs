/*
 * Renders a stamped brush stroke live while the stylus moves and keeps what it drew so the stroke
 * can be replayed later. OnStylusDown resets per-stroke state, then OnDraw stamps brush images
 * along the path in steps of _spacing, carrying the leftover distance and fade level from one
 * batch of points to the next, and records each point it drew up to in _drawPts. GetCustomStroke
 * wraps those points, or the original stroke's points if none were recorded, in a PaintStroke,
 * whose DrawStroke replays the same stamping point by point, clipped to the bounds of
 * CompositeImage.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Linq;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Input.StylusPlugIns;

namespace Alsarel.UI.Common.Controls.Ink
{
    public class PaintDynamicRenderer : DynamicRenderer, IAlsarelDynamicRenderer
    {
        Point _prevPoint;                                   // Previous stylus point
        double _leftOverDistance;                           // # of stylus points since the last stamp (0, spacing) [i.e. not counting the point drawn upon]

        bool _firstPt = true;
        double _fadeLevel = 1;              // defaults to 1 (no fade), which also starts fade off at brush bitmap start
        double _fadeStep = 1;
        double _spacing = 1;

        FrameworkElement _CompositeImage;

        StylusPointCollection _drawPts = new StylusPointCollection();

        public BrushParameters BrushSettings { get; set; }

        protected override void OnStylusDown(RawStylusInput rawStylusInput)
        {
            this._firstPt = true;
            // Negative infinity marks that there is no previous point yet; _firstPt is what OnDraw
            // actually tests.
            this._prevPoint = new Point(Double.NegativeInfinity, Double.NegativeInfinity);
            this._leftOverDistance = 0.0;
            this._fadeLevel = 1.0;
            this._spacing = CanvasUtilities.GetSpacing(this.DrawingAttributes.Width);
            // e.g. BrushFade 20 gives 0.05; a brush that does not fade gets 0. The step and
            // _fadeLevel are handed to DrawLine, which receives the level by ref.
            this._fadeStep = this.BrushSettings.IsFading ? 1.0 / this.BrushSettings.BrushFade : 0.0;

            // Cleared per stroke, so GetCustomStroke only sees the points of the latest stroke.
            this._drawPts.Clear();

            base.OnStylusDown(rawStylusInput);
            // Requests the OnStylusDownProcessed callback, which runs on the UI thread after this
            // input has been processed.
            rawStylusInput.NotifyWhenProcessed(null);
        }

        protected override void OnStylusDownProcessed(object callbackData, bool targetVerified)
        {
            base.OnStylusDownProcessed(callbackData, targetVerified);

            ContainerVisual dynamicRendererRoot = this.RootVisual as ContainerVisual; // Cast the rendererRoot Visual as a ContainerVisual.
            if (dynamicRendererRoot != null)
            {
                dynamicRendererRoot.Opacity = this.BrushSettings.BrushOpacity;
            }
        }

        protected override void OnDraw(DrawingContext drawingContext, StylusPointCollection stylusPoints, Geometry geometry, Brush fillBrush)
        {
            Brush brush = CanvasUtilities.GetBrush(this.BrushSettings);

            bool redraw;
            Point? highestPt = null;
            // The first point of a stroke seeds _prevPoint and forces a draw; afterwards a point
            // counts only if it lies more than a quarter of the brush width from _prevPoint.
            // redraw holds the result for the last point of the batch, while highestPt keeps the
            // latest point that passed: with width 20 (threshold 5) and points 8 then 3 away,
            // highestPt is the first but redraw is false, so nothing is drawn.
            redraw = !_firstPt;
            for (int i = 0; i < stylusPoints.Count; i++) // Iterate through the stylusPoints
            {
                Point pt = (Point)stylusPoints[i];
                if (!_firstPt)
                {
                    redraw = Point.Subtract(_prevPoint, pt).Length > this.DrawingAttributes.Width * 0.25;
                    if (redraw)
                    {
                        highestPt = pt;
                    }
                }
                else
                {
                    _prevPoint = pt;
                    _firstPt = false;
                    redraw = true;
                }
            }

            if (redraw)
            {
                Point bmpOffset = new Point();
                double radius = this.DrawingAttributes.Width / 2.0;

                DrawingGroup dg = new DrawingGroup();
                // Aliased edges and high-quality bitmap scaling for the group that collects this
                // batch's stamps before it becomes a bitmap.
                RenderOptions.SetEdgeMode(dg, EdgeMode.Aliased);
                RenderOptions.SetBitmapScalingMode(dg, BitmapScalingMode.HighQuality);

                using (DrawingContext dc = dg.Open())
                {
                    if (highestPt.HasValue)
                    {
                        // The returned leftover distance and the by-ref _fadeLevel are stored in
                        // fields, so the next batch passes them back in and continues from them;
                        // bmpOffset lives only for this batch.
                        _leftOverDistance = CanvasUtilities.DrawLine(this.BrushSettings, brush, null,
                                                                     _prevPoint, highestPt.Value, _spacing,
                                                                     _leftOverDistance, this.DrawingAttributes,
                                                                     dc, _fadeStep,
                                                                     ref bmpOffset, ref _fadeLevel,
                                                                     false, true);

                        Point intPt = CanvasUtilities.ToIntPoint(highestPt.Value);
                        _prevPoint = highestPt.Value;

                        if (_leftOverDistance > 0)          // we didn't stop on an intercept point above, so if distance > 0, draw at the final point
                        {
                            // Pulls the image origin up and left so it also covers the final stamp
                            // at _prevPoint.
                            bmpOffset.X = Math.Min(bmpOffset.X, _prevPoint.X);
                            bmpOffset.Y = Math.Min(bmpOffset.Y, _prevPoint.Y);

                            BitmapSource stamp = CanvasUtilities.GetStampImage(brush, intPt, this.DrawingAttributes);
                            CanvasUtilities.PutStampImage(stamp, intPt, dc, this.DrawingAttributes.Width / 2.0);

                            // Reset because a stamp now sits exactly on the end point.
                            _leftOverDistance = 0.0;
                        }
                    }
                    else
                    {
                        // Only the first point passed, so one stamp goes at it and the image
                        // origin is that point.
                        Point intPt = CanvasUtilities.ToIntPoint(_prevPoint);
                        bmpOffset = _prevPoint;

                        BitmapSource stamp = CanvasUtilities.GetStampImage(brush, intPt, this.DrawingAttributes);
                        CanvasUtilities.PutStampImage(stamp, intPt, drawingContext, this.DrawingAttributes.Width/2.0);
                    }
                }

                dg.Freeze();

                DrawingImage bmpImg = new DrawingImage(dg);
                // An empty group yields a zero-sized image, which is skipped.
                if (bmpImg.Width > 0 && bmpImg.Height > 0)
                {
                    // The top-left is bmpOffset minus the radius, truncated to whole pixels: e.g.
                    // bmpOffset (40.7, 12.2) with width 10 lands at (35, 7).
                    drawingContext.DrawImage(CanvasUtilities.ToBitmapSource(bmpImg), new Rect((int)(bmpOffset.X - radius), (int)(bmpOffset.Y - radius), bmpImg.Width, bmpImg.Height));
                }

                // Records the end point of what was drawn; these points, not the raw stylus
                // points, become the replayable stroke.
                _drawPts.Add(new StylusPoint(_prevPoint.X, _prevPoint.Y));
            }
        }

        //
        // this function is used to save the state of the brush to the layer after composition so we can undo it later
        // see OnStylusUp() in AlsarelInkCanvas
        // We just package the point collection, color, and brush parameters in a Stroke. Could be anything.
        //
        public System.Windows.Ink.Stroke GetCustomStroke(System.Windows.Ink.Stroke origStroke, BrushParameters brushSettings)
        {
            // Clone copies the points, so clearing _drawPts on the next stylus down does not alter
            // the returned stroke; with no recorded points the original stroke's points are used.
            if (_drawPts == null || _drawPts.Count == 0)
            {
                return new PaintStroke(origStroke.StylusPoints.Clone(), origStroke.DrawingAttributes, brushSettings, CompositeImage);
            }
            else
            {
                return new PaintStroke(_drawPts.Clone(), origStroke.DrawingAttributes, brushSettings, CompositeImage);
            }
        }

        public FrameworkElement CompositeImage
        {
            get { return this._CompositeImage; }
            set { this._CompositeImage = value; }
        }
    }

    //
    // this stroke class is used to reconstruct the stroke on the layer after it is laid down
    // see Reapply() in AlsarelLayersViewModel
    //
    public class PaintStroke : AlsarelStroke
    {
        FrameworkElement _compositeImage = null;

        public PaintStroke(StylusPointCollection stylusPoints, DrawingAttributes da, BrushParameters brushSettings, FrameworkElement compositeImage)
            : base(stylusPoints, da, brushSettings, null)
        {
            this._compositeImage = compositeImage;
        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            DrawStroke(drawingContext, drawingAttributes);
        }

        private void DrawStroke(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            // Bounds of everything under CompositeImage; the whole replay is clipped to them.
            Rect visualBounds = VisualTreeHelper.GetDescendantBounds(this._compositeImage);

            Geometry g = this.GetGeometry(drawingAttributes);
            CanvasUtilities.ClampBounds(g.Bounds, visualBounds);

            // The clip pushed here is removed by the final Pop, and SetOpacity and RemoveOpacity
            // are called between them.
            drawingContext.PushClip(new RectangleGeometry(visualBounds));

            CanvasUtilities.SetOpacity(this._brushSettings, drawingContext);

            double leftOverDistance = 0.0;
            double fadeLevel = 1.0;
            // Same per-stroke setup as OnStylusDown, so the replay uses the same spacing and fade
            // step as the live stroke.
            double fadeStep = this._brushSettings.IsFading ? 1.0 / this._brushSettings.BrushFade : 0.0;
            double spacing = CanvasUtilities.GetSpacing(drawingAttributes.Width);
            double radius = this.DrawingAttributes.Width / 2.0;
            Brush brush = CanvasUtilities.GetBrush(this._brushSettings);

            // A Stroke cannot hold an empty point collection, so index 0 exists.
            Point pt = (Point)StylusPoints[0];
            Point bmpOffset = pt;
            Point pos = pt;

            for (int i = 0; i < StylusPoints.Count; i++)
            {
                Point nextPt = (Point)StylusPoints[i];

                // Each point gets its own group and bitmap, drawn onto the target before the next
                // point is handled.
                DrawingGroup dg = new DrawingGroup();
                RenderOptions.SetEdgeMode(dg, EdgeMode.Aliased);
                RenderOptions.SetBitmapScalingMode(dg, BitmapScalingMode.HighQuality);

                using (DrawingContext dc = dg.Open())
                {
                    // Index 0 stamps the first point; later indices draw the segment from the
                    // previous point pt to nextPt.
                    if (i == 0)
                    {
                        Point intPt = CanvasUtilities.ToIntPoint(pt);
                        BitmapSource stamp = CanvasUtilities.GetStampImage(brush, intPt, this.DrawingAttributes);
                        CanvasUtilities.PutStampImage(stamp, intPt, dc, radius);
                        bmpOffset = pt;
                        pos.X = (int)(intPt.X + radius);
                        pos.Y = (int)(intPt.Y + radius);
                    }
                    else
                    {
                        leftOverDistance = CanvasUtilities.DrawLine(this.BrushSettings, brush, null, pt, nextPt, spacing,
                                                                    leftOverDistance, this.DrawingAttributes, dc, fadeStep,
                                                                    ref bmpOffset, ref fadeLevel, false, true);                        
                    }
                    
                    Point from = CanvasUtilities.ToIntPoint(pt);
                    Point to = CanvasUtilities.ToIntPoint(nextPt);

                    // pos is the bottom-right extent of this segment plus the radius; e.g. from
                    // (10,30) to (25,12) with radius 5 gives (30,35).
                    pos.X = (int)(Math.Max(from.X, to.X) + radius);
                    pos.Y = (int)(Math.Max(from.Y, to.Y) + radius);

                    pt = nextPt;

                    // When DrawLine leaves a positive leftover, one more stamp goes on the end
                    // point using a brush made at the current fadeLevel, and the leftover resets.
                    if (leftOverDistance > 0)
                    {
                        bmpOffset.X = Math.Min(bmpOffset.X, pt.X);
                        bmpOffset.Y = Math.Min(bmpOffset.Y, pt.Y);

                        Brush alphaBrush = CanvasUtilities.GetBrush(this._brushSettings, fadeLevel);
                        BitmapSource stamp = CanvasUtilities.GetStampImage(alphaBrush, to, drawingAttributes);
                        CanvasUtilities.PutStampImage(stamp, to, dc, drawingAttributes.Width / 2.0);
                        leftOverDistance = 0.0;
                    }
                }

                // Guidelines at the whole-pixel origin and at pos snap the group's edges to device
                // pixels.
                double dx = (int)bmpOffset.X, dy = (int)bmpOffset.Y;
                dg.GuidelineSet = new GuidelineSet()
                {
                    GuidelinesX = { dx, pos.X },
                    GuidelinesY = { dy, pos.Y }
                };

                dg.Freeze();

                DrawingImage bmpImg = new DrawingImage(dg);
                if (bmpImg.Width > 0 && bmpImg.Height > 0)
                {
                    drawingContext.DrawImage(CanvasUtilities.ToBitmapSource(bmpImg), new Rect((int)(bmpOffset.X - radius), (int)(bmpOffset.Y - radius), bmpImg.Width, bmpImg.Height));
                }
            }

            CanvasUtilities.RemoveOpacity(this._brushSettings, drawingContext);

            drawingContext.Pop();
        }
    }
}
