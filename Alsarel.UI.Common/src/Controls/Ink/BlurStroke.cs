/*
 * Paints an ink stroke as a blurred patch of a composite image. DrawCore hands off to DrawStroke.
 * DrawStroke renders the image brush once into a bitmap that the stamps sample from. It then draws
 * the image again, stamps a Gaussian-blurred brush at each stylus point, rasterizes the result and
 * draws only the stroke's part of it.
 */
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;

namespace Alsarel.UI.Common.Controls.Ink
{
	public class BlurStroke : AlsarelStroke
	{
		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="BlurStroke"/> class
		/// </summary>
		/// <param name="origStroke"><see cref="Stroke"/></param>
		public BlurStroke(Stroke origStroke, StylusPointCollection stylusPoints, DrawingAttributes da, BrushParameters brushSettings, FrameworkElement compositeImage, BitmapSource srcBmp, ImageBrush imgBrush)
			: base(stylusPoints, da, brushSettings, null)
		{
			// The element gives the image bounds and the brush gives its pixels; DrawStroke uses
			// both.
			_srcBmp = srcBmp;
			_compositeImage = compositeImage;
			_compositeImageBrush = imgBrush;
		}

		/// <summary>
		/// Draws the stroke with gaussian blur.
		/// </summary>
		/// <param name="drawingContext">The <see cref="DrawingContext"/></param>
		/// <param name="drawingAttributes">The <see cref="DrawingAttributes"/></param>
		protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
		{
			DrawStroke(drawingContext, drawingAttributes);
		}

		public static double GAUSSIANWEIGHT = 1.0;

		/// <summary>
		/// Draws the stroke using gaussian blur.
		/// </summary>
		/// <param name="drawingContext">The <see cref="DrawingContext"/></param>
		/// <param name="drawingAttributes">The <see cref="DrawingAttributes"/></param>
		private void DrawStroke(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
		{
			Point bottomRight = new Point(double.NegativeInfinity, double.NegativeInfinity);

			Rect sourceBounds;
			// These bounds size both full-image renders and limit the final crop.
			sourceBounds = VisualTreeHelper.GetDescendantBounds(_compositeImage);

			var ggroup = new DrawingGroup();
			using (var dc = ggroup.Open())
			{
				// Drawn at the origin, so the bitmap made from it lines up with stylus point
				// coordinates.
				dc.DrawRectangle(_compositeImageBrush, null, new Rect(new Point(), sourceBounds.Size));
			}
			ggroup.Freeze();

			var stencil = new DrawingImage(ggroup);
			WriteableBitmap tempimg = new WriteableBitmap(stencil.ToBitmapSource());

			var drawingGroup = new DrawingGroup();

			RenderOptions.SetEdgeMode(drawingGroup, EdgeMode.Aliased);

			var geometry = GetGeometry();

			// Clamping keeps the later crop inside the rendered image.
			var clampedBounds = geometry.Bounds.ClampBounds(sourceBounds);

			using (DrawingContext dc = drawingGroup.Open())
			{
				// Drawing the full image first means each stamp is composed over unchanged pixels
				// outside the stroke.
				dc.DrawRectangle(_compositeImageBrush, null, new Rect(new Point(), sourceBounds.Size));

				BrushSettings.SetOpacity(dc);
				var kernel = BlurFilter.CalculateGaussianKernel(BrushSettings.BrushBlur);
				var brushSize = new Size(drawingAttributes.Width, drawingAttributes.Width);
				var brushRect = new Rect(0, 0, drawingAttributes.Width, drawingAttributes.Width);
				// With fading, idx falls by 1/BrushFade per point; for BrushFade 4 the brushes get
				// 1, 0.75, 0.5 and 0.25, then idx reaches 0 and the loop stops after four stamps.
				double idx = 1;
				double delta = BrushSettings.IsFading ? 1.0 / BrushSettings.BrushFade : 0;
				// A full-hardness, non-fading brush skips GetBrush, so BlurStamp receives a null
				// brush.
				bool complex = BrushSettings.BrushHardness < BrushParameters.HardnessMax || BrushSettings.IsFading;
				for (int i = 0; i < StylusPoints.Count; i++)
				{
					var loc = (Point)StylusPoints[i];

					Brush brush = null; 
					if (complex)
					{
						brush = BrushSettings.GetBrush(idx);
						idx-=delta;
					}

					dc.BlurStamp(drawingAttributes, tempimg, loc, brushSize, brushRect, brush, kernel);
					if (idx <= 0) break;
				}

				// Pairs with SetOpacity above so the opacity does not outlast this drawing.
				BrushSettings.RemoveOpacity(dc);
			}

			drawingGroup.Freeze();
			var tempImage = new DrawingImage(drawingGroup);
			var inverted = new WriteableBitmap(tempImage.ToBitmapSource());

			WriteableBitmap cropped = inverted.Crop(clampedBounds);
			// The destination rectangle truncates the clamped bounds to whole pixels.
			drawingContext.DrawImage(cropped, new Rect((int)clampedBounds.X, (int)clampedBounds.Y, (int)clampedBounds.Width, (int)clampedBounds.Height));
		}
		
		FrameworkElement _compositeImage;
		WriteableBitmap _writeableBmp;
		BitmapSource _srcBmp;
		Stroke _originalStroke;
		ImageBrush _compositeImageBrush;
	}
}
