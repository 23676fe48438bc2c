using Microsoft.Practices.Prism;
using System;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Input;
using System.Linq;
using System.Reflection;


namespace Alsarel.UI.Common.Controls.Ink
{
    /// <summary>
    /// Stamp-based stroke rendering: a stroke is drawn as circles placed every few pixels along its
    /// path, with optional fading, blurring or restoring of the original.
    /// </summary>
    public static class CanvasUtilities
    {
        #region public methods
        /// <summary>
        /// set opacity
        /// </summary>
        /// <param name="brushSettings">The <see cref="BrushParameters"/>.</param>
        /// <param name="drawingContext">The <see cref="DrawingContext"/>.</param>
        public static void SetOpacity(this BrushParameters brushSettings, DrawingContext drawingContext)
        {
            // Must stay in step with RemoveOpacity, which pops only under the same condition; the
            // two calls need the same settings or the context stack goes out of balance.
            if (brushSettings.BrushOpacity < 1)
            {
                drawingContext.PushOpacity(brushSettings.BrushOpacity);
            }

        }

        /// <summary>
        /// remove opacity from context
        /// </summary>
        /// <param name="brushSettings">The <see cref="BrushParameters"/>.</param>
        /// <param name="drawingContext">The <see cref="DrawingContext"/>.</param>
        public static void RemoveOpacity(this BrushParameters brushSettings, DrawingContext drawingContext)
        {
            if (brushSettings.BrushOpacity < 1)
            {
                drawingContext.Pop();
            }
        }

        // for OnDraw in renderers
        /// <summary>
        /// Reverse Draw operation
        /// </summary>
        /// <param name="brushSettings">The <see cref="BrushParameters"/>.</param>
        /// <param name="brush">The <see cref="Brush"/>.</param>
        /// <param name="stylusPoints">The <see cref="StylusPointCollection"/>.</param>
        /// <param name="drawingAttributes">The <see cref="DrawingAttributes"/>.</param>
        /// <param name="drawingContext">The <see cref="DrawingContext"/>.</param>
        /// <returns></returns>
        public static double Revert(BrushParameters brushSettings, Brush brush, StylusPointCollection stylusPoints, DrawingAttributes drawingAttributes, DrawingContext drawingContext)
        {
            // Spacing influances the blurring of the brushed area.
            // If brushSize is large, maybe we should relax spacing a bit. 
            double spacing = GetSpacing(drawingAttributes.Width);

            // We have some leftover distance from the last time we did a draw. Start with it.
            double leftOverDistance = 0;

            // Save the initial point - to allow brush to fade
            Point fadeStartPoint = (Point)stylusPoints[0];

            // Revert keeps one opacity mask pushed for the whole stroke; DrawLine replaces it at
            // each stamp, and the final Pop below removes the last one.
            bool isFading = brushSettings.IsFading;

            double fadeLevel = 1.0;
            // Fade step per stamp; for example BrushFade 50 gives 0.02, so strength reaches 0
            // after 50 stamps.
            double fadeStep = isFading ? 1.0 / brushSettings.BrushFade : 0;
            // Create the first brush
            Brush opacityMask = GetBrush(brushSettings, fadeLevel);
            drawingContext.PushOpacityMask(opacityMask);

            Point minPt = new Point();
            // Initial image stamping even if we have only 1 point!
            Stamp(brush, fadeStartPoint, drawingContext, drawingAttributes);
            // Loop through the points.
            for (int it = 1; it < stylusPoints.Count; it++)
            {
                // Take the next point
                Point nextPoint = (Point)stylusPoints[it];
                leftOverDistance = DrawLine(brushSettings, brush, opacityMask, fadeStartPoint, nextPoint, spacing, leftOverDistance,
                                            drawingAttributes, drawingContext, fadeStep, ref minPt, ref fadeLevel,
                                            true);
                // The next segment starts off where we're done.
                fadeStartPoint = nextPoint;
            }

            drawingContext.Pop();
            return leftOverDistance;
        }

        /// <summary>
        /// Draw operation
        /// </summary>
        /// <param name="brushSettings">The <see cref="BrushParameters"/>.</param>
        /// <param name="brush">The <see cref="Brush"/>.</param>
        /// <param name="stylusPoints">The <see cref="StylusPointCollection"/>.</param>
        /// <param name="drawingAttributes">The <see cref="DrawingAttributes"/>.</param>
        /// <param name="drawingContext">The <see cref="DrawingContext"/>.</param>
        /// <param name="fadeLevel"></param>
        /// <returns></returns>
        public static double Draw(BrushParameters brushSettings, Brush brush, StylusPointCollection stylusPoints, DrawingAttributes drawingAttributes, DrawingContext drawingContext, 
                                  ref double fadeLevel)
        {
            // Spacing influances the blurring of the brushed area.
            // If brushSize is large, maybe we should relax spacing a bit. 
            double spacing = GetSpacing(drawingAttributes.Width);

            // We have some leftover distance from the last time we did a draw. Start with it.
            double leftOverDistance = 0;

            // Save the initial point - to allow brush to fade
            Point fadeStartPoint = (Point)stylusPoints[0];
            // Unlike Revert, fadeLevel is passed by reference so the caller can carry the fade on
            // across successive calls for the same stroke.
            bool isFading = brushSettings.IsFading;
            double fadeStep = isFading ? 1.0 / brushSettings.BrushFade : 0;
            Brush fadedBrush = GetBrush(brushSettings, fadeLevel);

            // Initial image stamping even if we have only 1 point!
            Stamp(fadedBrush, fadeStartPoint, drawingContext, drawingAttributes);

            Point minPt = new Point();
            // Loop through the points.
            for (int it = 1; it < stylusPoints.Count; it++)
            {
                // Take the next point
                Point nextPoint = (Point)stylusPoints[it];
                leftOverDistance = DrawLine(brushSettings, fadedBrush, null, fadeStartPoint, nextPoint, spacing, leftOverDistance,
                                            drawingAttributes, drawingContext, fadeStep, ref minPt, ref fadeLevel);
                // The next segment starts off where we're done.
                fadeStartPoint = nextPoint;
            }
            return leftOverDistance;
        }

        /// <summary>
        /// drawl line on canvas
        /// </summary>
        /// <param name="brushSettings">The <see cref="BrushParameters"/>.</param>
        /// <param name="brush">The <see cref="Brush"/>.</param>
        /// <param name="opacityMask">The <see cref="Brush"/> opacity mask.</param>
        /// <param name="startPoint">The <see cref="Point"/>.</param>
        /// <param name="endPoint">The <see cref="Point"/>.</param>
        /// <param name="spacing">The <see cref="double"/>.</param>
        /// <param name="leftOverDistance">The <see cref="double"/>.</param>
        /// <param name="drawingAttributes">The <see cref="DrawingAttributes"/>.</param>
        /// <param name="drawingContext">The <see cref="DrawingContext"/>.</param>
        /// <param name="fadeStep">The <see cref="double"/>.</param>
        /// <param name="minPt">The <see cref="Point"/>.</param>
        /// <param name="fadeLevel">The <see cref="double"/>.</param>
        /// <param name="isRevert">is the drawing performed to revert the stroke brushing?</param>
        /// <param name="isImageStamping">indicates if we are drawing images instead of circles</param>
        /// <returns>left over distance</returns>
        public static double DrawLine(BrushParameters brushSettings, Brush brush, Brush opacityMask, Point startPoint, Point endPoint, double spacing,
            double leftOverDistance, DrawingAttributes drawingAttributes, DrawingContext drawingContext, double fadeStep, ref Point minPt,
            ref double fadeLevel, bool isRevert = false, bool isImageStamping = false)
        {
            // Once a stroke has fully faded, nothing more is drawn and no distance is carried
            // over.
            if (fadeLevel == 0)
            {
                return 0;
            }

            // How far is this line segment?
            double x = endPoint.X - startPoint.X;
            double y = endPoint.Y - startPoint.Y;
            // For a zero-length segment the direction stays (0,0), so any stamps land on the start
            // point.
            double distance = Math.Sqrt((x * x) + (y * y));

            // Calculate the x and y values per unit length.
            double dirX = 0;
            double dirY = 0;
            if (distance > 0)
            {
                double inverseDistance = 1 / distance;
                dirX = x * inverseDistance;
                dirY = y * inverseDistance;
            }

            // Measure from the start point to the end point.
            double posX = 0;
            double posY = 0;

            // Go the remaining distance from last Stamp.
            double remainDist = leftOverDistance + distance;
            bool initMinMax = true;
            double mRadius = drawingAttributes.Width / 2;

            // create brush once outside the while loop
            Brush currBrush = brush;
            // create image for stamping once
            BitmapSource img = GetStampImage(currBrush, new Point(startPoint.X + posX, startPoint.Y + posY), drawingAttributes);

            // as long as we haven't ran out of spacing move the spacing distance and stamp.
            while (remainDist >= spacing)
            {
                // If this is the first stamp on the line, only draw the
                // remaining distance from the previous draw.
                if (leftOverDistance > 0)
                {
                    // Draw the remaining distance and decrement it.
                    posX += dirX * (spacing - leftOverDistance);
                    posY += dirY * (spacing - leftOverDistance);
                    // This makes leftOverDistance zero or negative, so every later stamp in the
                    // loop steps a full spacing.
                    leftOverDistance -= spacing;
                }
                else
                {
                    // The first stamp is done, draw a full spacing.
                    posX += dirX * spacing;
                    posY += dirY * spacing;
                }

                var stampAt = new Point(startPoint.X + posX, startPoint.Y + posY);

                //extend bounding rect
                if (initMinMax)
                {
                    initMinMax = false;
                    // minPt tracks the top-left-most stamp centre on this segment, handed back to
                    // the caller through the ref parameter.
                    minPt = stampAt;
                }
                else
                {
                    minPt.X = Math.Min(minPt.X, stampAt.X);
                    minPt.Y = Math.Min(minPt.Y, stampAt.Y);
                }
                // Stamp the ink.
                if (isRevert)
                {
                    // we'll need to create a new opacity mask for every brush
                    drawingContext.Pop(); // discard opacity mask
                    opacityMask = GetBrush(brushSettings, fadeLevel);
                    drawingContext.PushOpacityMask(opacityMask);
                    img = GetStampImage(currBrush, stampAt.ToIntPoint(), drawingAttributes);
                    // while reverting an image brush we still need to stamp it
                    PutStampImage(img, stampAt.ToIntPoint(), drawingContext, mRadius);
                }
                else
                {
                    // Brush and stamp image are rebuilt only while fading, because the brush alpha
                    // changes with every stamp.
                    if (brushSettings.IsFading)
                    {
                        currBrush = GetBrush(brushSettings, fadeLevel);
                        img = GetStampImage(currBrush, stampAt.ToIntPoint(), drawingAttributes);
                    }
                    if (isImageStamping)
                        PutStampImage(img, stampAt.ToIntPoint(), drawingContext, mRadius);
                    else
                        Stamp(currBrush, stampAt, drawingContext, drawingAttributes);
                }

                // if brushSettings.BrushFade is 300 than no fad is happening
                if (brushSettings.IsFading)
                {
                    fadeLevel -= fadeStep;
                    if (fadeLevel < 0)
                    {
                        fadeLevel = 0;
                    }
                }
                // The return value is the distance past the last stamp, which the next segment
                // carries on from.
                remainDist -= spacing;
                if (fadeLevel == 0)
                {
                    break;
                }
            }

            return remainDist;
        }

        /// <summary>
        /// Draw a circle on the canvas
        /// </summary>
        /// <param name="stampBrush">The <see cref="Brush"/>.</param>
        /// <param name="stampAt">The <see cref="Point"/>.</param>
        /// <param name="drawingContext">The <see cref="DrawingContext"/>.</param>
        /// <param name="drawingAttributes">The <see cref="DrawingAttributes"/>.</param>
        public static void Stamp(Brush stampBrush, Point stampAt, DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            // Width is the stamp's diameter.
            double mRadius = drawingAttributes.Width / 2;
            drawingContext.DrawEllipse(stampBrush, null, stampAt, mRadius, mRadius);
        }

        /// <summary>
        /// Draw an image on the canvas
        /// </summary>
        /// <param name="img">The <see cref="BitmapSource"/>.</param>
        /// <param name="stampAt">The <see cref="Point"/>.</param>
        /// <param name="drawingContext">The <see cref="DrawingContext"/>.</param>
        /// <param name="mRadius">The stamp radius.</param>
        public static void PutStampImage(BitmapSource img, Point stampAt, DrawingContext drawingContext, double mRadius)
        {
            // The origin is truncated to whole pixels and the image is drawn at its own pixel
            // size, so stamps do not get resampled.
            drawingContext.DrawImage(img, new Rect((int)(stampAt.X - mRadius), (int)(stampAt.Y - mRadius), img.PixelWidth, img.PixelHeight));
        }

        /// <summary>
        /// Return an image rendered by a brush
        /// </summary>
        /// <param name="stampBrush">The <see cref="Brush"/>.</param>
        /// <param name="stampAt">The <see cref="Point"/>.</param>
        /// <param name="drawingAttributes">The <see cref="DrawingAttributes"/>.</param>
        public static BitmapSource GetStampImage(Brush stampBrush, Point stampAt, DrawingAttributes drawingAttributes)
        {
            double mRadius = drawingAttributes.Width / 2;
            DrawingGroup group = new DrawingGroup();
            // Aliased edges and guidelines snap the rendered circle to whole pixels.
            RenderOptions.SetEdgeMode(group, EdgeMode.Aliased);
            RenderOptions.SetBitmapScalingMode(group, BitmapScalingMode.HighQuality);
            group.GuidelineSet = new GuidelineSet
            {
                GuidelinesX = { (int)(stampAt.X - mRadius), (int)(stampAt.X + mRadius) },
                GuidelinesY = { (int)(stampAt.Y - mRadius), (int)(stampAt.Y + mRadius) }
            };

            // Retrieve the DrawingContext in order to create new drawing content.
            using (DrawingContext drawingContext = group.Open())
            {
                drawingContext.DrawEllipse(stampBrush, null, stampAt.ToIntPoint(), mRadius, mRadius);
            }
            // Frozen so it can be rendered into a bitmap and shared.
            group.Freeze();

            DrawingImage di = new DrawingImage(group);
            return di.ToBitmapSource();
        }

        private static ImageBrush GetImageBrush(ImageSource imageSource)
        {
            ImageBrush ret = new ImageBrush(imageSource);
            ret.TileMode = TileMode.None;
            ret.Stretch = Stretch.None;
            ret.AlignmentX = AlignmentX.Left;
            ret.AlignmentY = AlignmentY.Top;
            ret.ViewportUnits = BrushMappingMode.Absolute;
            // Absolute viewport at 0,0 with no stretch maps image pixels one-to-one onto canvas
            // coordinates.
            ret.Viewport = new Rect(0, 0, double.PositiveInfinity, double.PositiveInfinity);
            ret.Freeze();
            return ret;
        }

        private static Rect ToIntRect(Rect inRect)
        {
            return new Rect((int)inRect.X,
                            (int)inRect.Y,
                            (int)inRect.Width,
                            (int)inRect.Height);
        }

        public static Point ToIntPoint(this Point pt)
        {
            return new Point((int)pt.X, (int)pt.Y);
        }

        /// <summary>
        /// Blurs the circular area under one stamp. The blurred pixels are drawn into the context
        /// under the opacity mask and are also written back into writeableBmp, so later stamps blur
        /// the result that is already blurred.
        /// </summary>
        public static void BlurStamp(this DrawingContext drawingContext, DrawingAttributes drawingAttributes, WriteableBitmap writeableBmp, Point pt, Size drawingSize, Rect srcRect, Brush opacityMask, float[] kernel)
        {
            // Shifts from the stamp centre to the top-left corner of the stamp square.
            pt.X -= drawingAttributes.Width / 2;
            pt.Y -= drawingAttributes.Width / 2;
            Rect rect = ToIntRect(new Rect(pt, drawingSize));

            WriteableBitmap source = writeableBmp.Crop(rect); // we need to store original colors to pass to renderer to emulate blur of all layers
            // Copy taken before blurring; it holds the original colours that fill the area outside
            // the ellipse.
            WriteableBitmap blurred = source.Clone();
            var originalImageBrush = GetImageBrush(blurred);

            EllipseGeometry ellipseMask = new EllipseGeometry(rect);
            // Clip and optional mask are pushed and then popped in reverse order; this balance
            // must hold.
            drawingContext.PushClip(ellipseMask);
            source = BlurFilter.GaussianBlur(source, kernel);
            if (opacityMask != null) drawingContext.PushOpacityMask(opacityMask);
            drawingContext.DrawImage(source, rect);
            if (opacityMask != null) drawingContext.Pop();
            drawingContext.Pop();

            // random background fill required for blurring
            DrawingGroup group = new DrawingGroup();
            RenderOptions.SetEdgeMode(group, EdgeMode.Aliased);
            using (DrawingContext dCtx = group.Open())
            {
                // The original fills the whole rectangle first, and the blurred image is drawn
                // only inside the ellipse, so the corners keep their old pixels.
                dCtx.DrawRectangle(originalImageBrush, null, srcRect);
                EllipseGeometry ellipseMask0 = new EllipseGeometry(srcRect);
                dCtx.PushClip(ellipseMask0);
                dCtx.DrawImage(source, srcRect);
                dCtx.Pop();
            }
            group.Freeze();

            DrawingImage di = new DrawingImage(group);
            WriteableBitmap wb = new WriteableBitmap(di.ToBitmapSource());
            // BlendMode.None replaces the pixels outright, whereas the double-kernel overload
            // below blends with alpha.
            writeableBmp.Blit(rect, wb, srcRect, WriteableBitmapExtensions.BlendMode.None);
        }

        /// <summary>
        /// Same as the float-kernel overload, except that it uses a 2-D convolution kernel and
        /// draws the original inside the ellipse clip before the blurred image.
        /// </summary>
        public static void BlurStamp(this DrawingContext drawingContext, DrawingAttributes drawingAttributes, WriteableBitmap writeableBmp, Point pt, Size drawingSize, Rect srcRect, Brush opacityMask, double[,] kernel)
        {

            pt.X -= drawingAttributes.Width / 2;
            pt.Y -= drawingAttributes.Width / 2;
            Rect rect = ToIntRect(new Rect(pt, drawingSize));

            WriteableBitmap source = writeableBmp.Crop(rect); // we need to store original colors to pass to renderer to emulate blur of all layers
            WriteableBitmap blurred = source.Clone();
            var originalImageBrush = GetImageBrush(blurred);

            EllipseGeometry ellipseMask = new EllipseGeometry(rect);
            drawingContext.PushClip(ellipseMask);
            source = BlurFilter.Convolute2(source, kernel, 1, 0);
            if (opacityMask != null) drawingContext.PushOpacityMask(opacityMask);
            drawingContext.DrawImage(source, rect);
            if (opacityMask != null) drawingContext.Pop();
            drawingContext.Pop();
            // random background fill required for blurring
            DrawingGroup group = new DrawingGroup();
            RenderOptions.SetEdgeMode(group, EdgeMode.Aliased);
            using (DrawingContext dCtx = group.Open())
            {
                EllipseGeometry ellipseMask0 = new EllipseGeometry(srcRect);
                dCtx.PushClip(ellipseMask0);
                dCtx.DrawRectangle(originalImageBrush, null, srcRect);
                dCtx.DrawImage(source, srcRect);
                dCtx.Pop();
            }
            group.Freeze();
            DrawingImage di = new DrawingImage(group);
            WriteableBitmap wb = new WriteableBitmap(di.ToBitmapSource());
            writeableBmp.Blit(rect, wb, srcRect, WriteableBitmapExtensions.BlendMode.Alpha);
        }

        /// <summary>
        /// obtain a brush from brush settings parameters
        /// </summary>
        /// <param name="brushSettings">The <see cref="BrushParameters"/>.</param>
        /// <param name="fadeLevel">The <see cref="double"/>.</param>
        /// <returns></returns>
        public static Brush GetBrush(this BrushParameters brushSettings, double fadeLevel = 1)
        {
            Brush brush = null;
            if (brushSettings.BrushHardness < BrushParameters.HardnessMax)
            {
                // Alpha at the hard edge is fadeLevel*200. For example, fadeLevel 0.5 gives 100;
                // fadeLevel above 1.275 exceeds 255 and wraps in the byte cast.
                double alpha = fadeLevel * 2 * 100;
                // For example, hardness 60 keeps the full colour out to 60% of the radius and then
                // falls off to transparent at the rim.
                double stop = brushSettings.BrushHardness / 100;
                brush = new RadialGradientBrush
                {
                    GradientStops
                    =
                    {
                        new GradientStop(Color.FromArgb((byte)(fadeLevel * 255), brushSettings.BrushColor, brushSettings.BrushColor, brushSettings.BrushColor), 0),
                        new GradientStop(Color.FromArgb((byte)(fadeLevel * 255), brushSettings.BrushColor, brushSettings.BrushColor, brushSettings.BrushColor), stop),
                        new GradientStop(Color.FromArgb((byte)(alpha), brushSettings.BrushColor, brushSettings.BrushColor, brushSettings.BrushColor), stop),
                        new GradientStop(Color.FromArgb((byte)0, brushSettings.BrushColor, brushSettings.BrushColor, brushSettings.BrushColor), 1),
                    }
                };
            }
            else
            {
                // For example, fadeLevel 0.5 gives alpha 127.
                double opacity = (fadeLevel) * 255;
                brush = new SolidColorBrush(Color.FromArgb((byte)(opacity), brushSettings.BrushColor, brushSettings.BrushColor, brushSettings.BrushColor));
            }

            return brush;
        }

        /// <summary>
        /// get spacing from brush width
        /// </summary>
        /// <param name="brushWidth">The <see cref="double"/>.</param>
        /// <returns>spacing</returns>
        public static double GetSpacing(double brushWidth)
        {
            // Spacing influances the blurring of the brushed area.
            // If brushSize is 5, spacing will be 0.75
            // If brushSize is large, maybe we should relax spacing a bit. 
            double spacing = brushWidth * 0.15;
            if (spacing < 0.5)
            {
                spacing = 0.5;
            }

            return spacing;
        }

        /// <summary>
        /// clamp to related bounds
        /// </summary>
        /// <param name="bounds">The <see cref="Rect"/>.</param>
        /// <param name="BoundingBounds">The <see cref="Rect"/>.</param>
        /// <returns></returns>
        public static Rect ClampBounds(this Rect bounds, Rect BoundingBounds)
        {
            // If the rectangles do not overlap, Rect.Intersect makes the result Rect.Empty.
            bounds.Intersect(BoundingBounds);

            return bounds;
        }

        /// <summary>
        /// convert/render DrawingImage (XAML Element) to bitmap image
        /// </summary>
        /// <param name="source">The <see cref="DrawingImage"/>.</param>
        /// <returns>The <see cref="BitmapSource"/>.</returns>
        public static BitmapSource ToBitmapSource(this DrawingImage source)
        {
            
            DrawingVisual drWVisual = new DrawingVisual();

            RenderOptions.SetEdgeMode(drWVisual, EdgeMode.Aliased);
            
            // Sets the non-public VisualEdgeMode through reflection so the visual renders without
            // anti-aliasing; this fails if the property is absent from the running framework.
            PropertyInfo VEdgeModePropertyInfo = typeof(Visual).GetProperty("VisualEdgeMode", BindingFlags.NonPublic | BindingFlags.Instance);
            VEdgeModePropertyInfo.SetValue(drWVisual, EdgeMode.Aliased);
            using (DrawingContext dc = drWVisual.RenderOpen())
            {
                dc.DrawImage(source, new Rect(new Point(0, 0), new Size(source.Width, source.Height)));
            }

            // Size is truncated to whole pixels at 96 dpi, so one unit equals one pixel.
            RenderTargetBitmap bmpWSource = new RenderTargetBitmap((int)source.Width, (int)source.Height, 96, 96, PixelFormats.Default);
            RenderOptions.SetEdgeMode(bmpWSource, EdgeMode.Aliased);

            bmpWSource.Render(drWVisual);

            return bmpWSource;
        }
        #endregion
    }
}
