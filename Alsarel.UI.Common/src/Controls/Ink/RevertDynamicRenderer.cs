/*
 * Restores pixels from OriginalImageBrush along a stylus path: stamps are cut from that image
 * rather than painted in a color, and a brush built from the brush settings acts as an opacity
 * mask over them. RevertDynamicRenderer draws live as the stylus moves, with the same per-stroke
 * reset, quarter-width point filter and spacing carry-over as PaintDynamicRenderer, and records
 * drawn points in _drawPts. GetCustomStroke packs those points with the image brush into a
 * RevertStroke, whose DrawStroke replays the stamping point by point, clipped to the bounds of
 * CompositeImage.
 */
using System;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Input;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Windows.Input.StylusPlugIns;

namespace Alsarel.UI.Common.Controls.Ink
{
    //
    // dynamic renderer is used during paint stroke <- MouseDown - MouseMove - MouseUp ->
    //
    public class RevertDynamicRenderer : DynamicRenderer, IAlsarelDynamicRenderer
    {
        Point _prevPoint;                                   // Previous stylus point
        double _leftOverDistance;                           // # of stylus points since the last stamp (0, spacing) [i.e. not counting the point drawn upon]
        bool _firstPt = true;
        double _fadeLevel = 1;              // defaults to 1 (no fade), which also starts fade off at brush bitmap start
        double _fadeStep = 1;
        double _spacing = 1;

        FrameworkElement _CompositeImage;
        BitmapSource _srcBmp;

        StylusPointCollection _drawPts = new StylusPointCollection();

        public BrushParameters BrushSettings { get; set; }
        public ImageBrush OriginalImageBrush { get; set; }

        //
        // this function is used to save the state of the brush to the layer after composition so we can undo it later
        // see OnStylusUp() in AlsarelInkCanvas
        // We just package the point collection, color, and brush parameters in a Stroke. Could be anything.
        //
        public System.Windows.Ink.Stroke GetCustomStroke(System.Windows.Ink.Stroke origStroke, BrushParameters brushSettings)
        {
            // Falls back to the original stroke's points when nothing was recorded; Clone keeps
            // the returned stroke apart from _drawPts, which the next OnStylusDown clears.
            if (_drawPts == null || _drawPts.Count == 0)
            {
                return new RevertStroke(origStroke.StylusPoints.Clone(), origStroke.DrawingAttributes,
                                        brushSettings, this.OriginalImageBrush, CompositeImage, this._srcBmp);
            }
            else
            {
                return new RevertStroke(_drawPts.Clone(), origStroke.DrawingAttributes,
                                        brushSettings, this.OriginalImageBrush, CompositeImage, this._srcBmp);
            }
        }

        public FrameworkElement CompositeImage
        {
            get { return this._CompositeImage; }
            set { this._CompositeImage = value; }
        }

        //
        // StylusDown event lets us reset the last point and also reset asynch rendering callback to notify when stroke is processed
        //
        protected override void OnStylusDown(RawStylusInput rawStylusInput)
        {
            this._firstPt = true;
            // Negative infinity means there is no previous point yet; OnDraw relies on _firstPt.
            this._prevPoint = new Point(Double.NegativeInfinity, Double.NegativeInfinity);
            this._leftOverDistance = 0.0;
            this._fadeLevel = 1.0;
            this._spacing = CanvasUtilities.GetSpacing(this.DrawingAttributes.Width);
            // e.g. BrushFade 4 gives 0.25; the value is 0 when the brush does not fade, so
            // _fadeLevel starts the stroke at 1.
            this._fadeStep = this.BrushSettings.IsFading ? 1.0 / this.BrushSettings.BrushFade : 0.0;

            this._drawPts.Clear();

            base.OnStylusDown(rawStylusInput);
            // Asks for OnStylusDownProcessed to be called on the UI thread once this input has
            // been processed.
            rawStylusInput.NotifyWhenProcessed(null);
        }

        protected override void OnStylusDownProcessed(object callbackData, bool targetVerified)
        {
            base.OnStylusDownProcessed(callbackData, targetVerified);

            ContainerVisual dynamicRendererRoot = this.RootVisual as ContainerVisual; // Cast the rendererRoot Visual as a ContainerVisual.
            if (dynamicRendererRoot != null)
            {
                // Brush opacity is applied to the whole live root visual once per stroke.
                dynamicRendererRoot.Opacity = this.BrushSettings.BrushOpacity;
            }
        }

        protected override void OnDraw(DrawingContext drawingContext, StylusPointCollection stylusPoints, Geometry geometry, Brush fillBrush)
        {
            // After the first point, redraw reflects only the last point of this batch, while
            // highestPt keeps the latest point farther than a quarter brush width from _prevPoint.
            // e.g. width 12 gives threshold 3: points 4 then 2 away set highestPt but leave redraw
            // false, so the batch draws nothing.
            bool redraw = !_firstPt;
            Point? highestPt = null;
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
                double radius = this.DrawingAttributes.Width / 2.0;
                Point bmpOffset = new Point();

                DrawingGroup dg = new DrawingGroup();
                RenderOptions.SetEdgeMode(dg, EdgeMode.Aliased);
                RenderOptions.SetBitmapScalingMode(dg, BitmapScalingMode.HighQuality);

                using (DrawingContext dc = dg.Open())
                {
                    // The mask is built at the current _fadeLevel, so the stroke keeps fading from
                    // where the last batch ended; it is pushed before any stamp and popped after
                    // all of them.
                    Brush alphaBrush = CanvasUtilities.GetBrush(this.BrushSettings, _fadeLevel);
                    dc.PushOpacityMask(alphaBrush);

                    if (highestPt.HasValue)
                    {
                        // The segment from _prevPoint to highestPt is cut from OriginalImageBrush
                        // with alphaBrush also passed. The leftover and _fadeLevel are kept in
                        // fields for the next batch, while bmpOffset serves only this one.
                        _leftOverDistance = CanvasUtilities.DrawLine(this.BrushSettings, this.OriginalImageBrush, alphaBrush,
                                                                     _prevPoint, highestPt.Value, _spacing, _leftOverDistance, this.DrawingAttributes, 
                                                                     dc, _fadeStep, ref bmpOffset, ref _fadeLevel, true, true);
                        Point intPt = CanvasUtilities.ToIntPoint(highestPt.Value);
                        _prevPoint = highestPt.Value;

                        if (_leftOverDistance > 0)
                        {
                           // Extends the image origin to cover the end stamp, then resets the
                           // leftover because a stamp now sits on the end point.
                           bmpOffset.X = Math.Min(bmpOffset.X, _prevPoint.X);
                           bmpOffset.Y = Math.Min(bmpOffset.Y, _prevPoint.Y);

                           BitmapSource stamp = CanvasUtilities.GetStampImage(this.OriginalImageBrush, intPt, this.DrawingAttributes);
                           CanvasUtilities.PutStampImage(stamp, intPt, dc, radius);
                           _leftOverDistance = 0.0;
                        }
                    }
                    else
                    {
                        // Only the first point passed: a single stamp goes there, with the image
                        // origin at that point.
                        Point intPt = CanvasUtilities.ToIntPoint(_prevPoint);
                        bmpOffset = _prevPoint;

                        BitmapSource stamp = CanvasUtilities.GetStampImage(this.OriginalImageBrush, intPt, this.DrawingAttributes);
                        CanvasUtilities.PutStampImage(stamp, intPt, dc, radius);
                    }

                    dc.Pop();
                }

                dg.Freeze();

                DrawingImage bmpImg = new DrawingImage(dg);
                if (bmpImg.Width > 0 && bmpImg.Height > 0)
                {
                    // Placed at bmpOffset minus the radius, truncated: e.g. bmpOffset (20.5, 9.9)
                    // with width 8 gives (16, 5).
                    drawingContext.DrawImage(CanvasUtilities.ToBitmapSource(bmpImg), new Rect((int)(bmpOffset.X - radius), (int)(bmpOffset.Y - radius), bmpImg.Width, bmpImg.Height));
                }

                // Stores the latest drawn-to point; GetCustomStroke turns this list into the
                // replayable stroke.
                _drawPts.Add(new StylusPoint(_prevPoint.X, _prevPoint.Y));
            }
        }
    }

    /// <summary>
    /// Replays a stroke from recorded points; origImage goes to the base and is read back as
    /// _origImage for stamping.
    /// </summary>
    public class RevertStroke : AlsarelStroke
    {
        FrameworkElement _compositeImage = null;
        BitmapSource _srcBmp = null;

        public RevertStroke(StylusPointCollection stylusPoints, DrawingAttributes da, BrushParameters brushSettings,
                            ImageBrush origImage, FrameworkElement compositeImage, BitmapSource srcBmp) : 
                            base(stylusPoints, da, brushSettings, origImage)
        {
            this._srcBmp = srcBmp;
            this._compositeImage = compositeImage;
        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            DrawStroke(drawingContext, drawingAttributes);
        }

        private void DrawStroke(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            // The replay is clipped to the bounds of everything under CompositeImage, and the last
            // Pop removes that clip.
            Rect visualBounds = VisualTreeHelper.GetDescendantBounds(this._compositeImage);

            Geometry g = this.GetGeometry(drawingAttributes);
            CanvasUtilities.ClampBounds(g.Bounds, visualBounds);

            drawingContext.PushClip(new RectangleGeometry(visualBounds));

            CanvasUtilities.SetOpacity(this._brushSettings, drawingContext);

            // Built without a fade level and used unchanged as every group's opacity mask, unlike
            // the live renderer's mask, which follows _fadeLevel.
            Brush brush = CanvasUtilities.GetBrush(this._brushSettings);

            double leftOverDistance = 0.0;
            double fadeLevel = 1.0;
            double fadeStep = this._brushSettings.IsFading ? 1.0 / this._brushSettings.BrushFade : 0.0;
            double spacing = CanvasUtilities.GetSpacing(drawingAttributes.Width);
            double radius = this.DrawingAttributes.Width / 2.0;

            // Index 0 exists because a Stroke cannot hold an empty point collection.
            Point pt = (Point)StylusPoints[0];
            Point bmpOffset = pt;
            Point pos = pt;

            for (int i = 0; i < StylusPoints.Count; i++)
            {
                Point nextPt = (Point)StylusPoints[i];

                DrawingGroup dg = new DrawingGroup();
                RenderOptions.SetEdgeMode(dg, EdgeMode.Aliased);
                RenderOptions.SetBitmapScalingMode(dg, BitmapScalingMode.HighQuality);

                using (DrawingContext dc = dg.Open())
                {
                    dc.PushOpacityMask(brush);                       // use alpha brush luminance values as an opacity mask for drawing content

                    // The first iteration stamps the first point and sets the origin there; each
                    // later one draws from the previous point to nextPt out of _origImage.
                    if (i == 0)
                    {
                        Point intPt = CanvasUtilities.ToIntPoint(pt);
                        BitmapSource stamp = CanvasUtilities.GetStampImage(this._origImage, intPt, this.DrawingAttributes);
                        CanvasUtilities.PutStampImage(stamp, intPt, dc, radius);
                        bmpOffset = pt;
                        pos.X = (int)(intPt.X + radius);
                        pos.Y = (int)(intPt.Y + radius);
                    }
                    else
                    {
                        leftOverDistance = CanvasUtilities.DrawLine(this.BrushSettings, this._origImage, null, pt, nextPt, spacing,
                                                                    leftOverDistance, this.DrawingAttributes, dc, fadeStep,
                                                                    ref bmpOffset, ref fadeLevel, true, true);
                    }

                    Point from = CanvasUtilities.ToIntPoint(pt);
                    Point to = CanvasUtilities.ToIntPoint(nextPt);

                    // Bottom-right extent plus radius: e.g. from (4,9) to (7,2) with radius 3
                    // gives (10,12).
                    pos.X = (int)(Math.Max(from.X, to.X) + radius);
                    pos.Y = (int)(Math.Max(from.Y, to.Y) + radius);

                    pt = nextPt;

                    // A positive leftover gets one more stamp at the end point, with the origin
                    // widened to include it.
                    if (leftOverDistance > 0)
                    {
                        bmpOffset.X = Math.Min(bmpOffset.X, pt.X);
                        bmpOffset.Y = Math.Min(bmpOffset.Y, pt.Y);

                        BitmapSource stamp = CanvasUtilities.GetStampImage(this._origImage, to, drawingAttributes);
                        CanvasUtilities.PutStampImage(stamp, to, dc, radius);
                        leftOverDistance = 0.0;
                    }

                    dc.Pop();
                }

                // Guidelines at the whole-pixel origin and at pos make the group snap to device
                // pixels.
                double dx = (int)bmpOffset.X, dy = (int)bmpOffset.Y;

                dg.GuidelineSet = new GuidelineSet()
                {
                    GuidelinesX = { dx, pos.X },
                    GuidelinesY = { dy, pos.Y }
                };

                dg.Freeze();

                DrawingImage bmpImg = new DrawingImage(dg);
                // Zero-sized images, from groups with nothing drawn, are skipped.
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
