/*
 * An InkCanvas that swaps its stock DynamicRenderer for paint, blur or revert renderers. Brush
 * settings, the composite image and the original image brush are pushed into those renderers when
 * the matching properties change. When a stroke is collected while a custom renderer is active,
 * the stroke is replaced by the renderer's own stroke type before the base handling runs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input.StylusPlugIns;
using System.Windows.Media;
using System.Windows.Controls.Primitives;

using System.Windows.Media.Animation;


namespace Alsarel.UI.Common.Controls.Ink
{
    public class CustomRenderingInkCanvas : InkCanvas
    {
        /// <summary>
        /// A bindable property whose change callback forwards the new settings to all three custom
        /// renderers. A value that is not a BrushParameters arrives there as null.
        /// </summary>
        public static readonly DependencyProperty BrushSettingsProperty = DependencyProperty.Register("BrushSettings", typeof(BrushParameters), typeof(CustomRenderingInkCanvas), new PropertyMetadata(null, OnBrushChanged));
        public BrushParameters BrushSettings
        {
            get
            {
                return (BrushParameters)GetValue(BrushSettingsProperty);
            }
            set
            {
                SetValue(BrushSettingsProperty, value);
            }
        }
        private static void OnBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CustomRenderingInkCanvas rndInkCanvas;
            rndInkCanvas = d as CustomRenderingInkCanvas;
            if (rndInkCanvas != null)
            {
                rndInkCanvas.SetBrushParams(e.NewValue as BrushParameters);
            }
        }

        public static readonly DependencyProperty OriginalImageSourceProperty = DependencyProperty.Register("OriginalImageSource", typeof(ImageSource), typeof(CustomRenderingInkCanvas), new PropertyMetadata(null, OnOriginalChanged));
        public ImageSource OriginalImageSource
        {
            get
            {
                return (ImageSource)GetValue(OriginalImageSourceProperty);
            }
            set
            {
                SetValue(OriginalImageSourceProperty, value);
            }
        }
        private static void OnOriginalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CustomRenderingInkCanvas rndInkCanvas;
            rndInkCanvas = d as CustomRenderingInkCanvas;
            if (rndInkCanvas != null)
            {
                rndInkCanvas.UpdateImageBrush(e.NewValue as ImageSource);
            }
        }

        /// <summary>
        /// A plain CLR property, not a dependency property, so it cannot be a binding target.
        /// Assigning a different element pushes it to every custom renderer.
        /// </summary>
        private FrameworkElement _CompositeImage;
        public FrameworkElement CompositeImage
        {
            get
            {
                return _CompositeImage;
            }
            set
            {
                if (_CompositeImage != value)
                {
                    _CompositeImage = value;
                    SetCompositeImage();
                }
            }
        }

        /// <summary>
        /// The renderer InkCanvas created for itself, kept so SetDefault and DepthBrush.Default can
        /// restore it. OnStrokeCollected compares against it to decide whether to substitute
        /// strokes.
        /// </summary>
        private DynamicRenderer _origDR;
        private PaintDynamicRenderer _paintRenderer = new PaintDynamicRenderer();
        private BlurDynamicRenderer _blurRenderer = new BlurDynamicRenderer();
        private RevertDynamicRenderer _revertRenderer = new RevertDynamicRenderer();
        private ImageBrush _origImageBrush;

        public CustomRenderingInkCanvas()
            : base()
        {
            // The stock renderer must be captured before it is replaced, or it would be lost. The
            // canvas therefore starts in paint mode.
            _origDR = DynamicRenderer;
            DynamicRenderer = _paintRenderer;
        }

        public void SetDefault()
        {
            // Restores the stock renderer and re-pushes the current BrushSettings, so the custom
            // renderers stay in step when they are selected again later.
            DynamicRenderer = _origDR;
            SetBrushParams(BrushSettings);
        }

        public void SetBrushParams(BrushParameters brushSettings)
        {
            _paintRenderer.BrushSettings = brushSettings;
            _blurRenderer.BrushSettings = brushSettings;
            _revertRenderer.BrushSettings = brushSettings;
        }

        private void UpdateImageBrush(ImageSource imageSource)
        {
            // A null source leaves the previous brush in the revert renderer and in existing
            // strokes.
            if (imageSource != null)
            {
                _origImageBrush = GetImageBrush(imageSource);
                _revertRenderer.OriginalImageBrush = _origImageBrush;
                // Existing strokes are rebased on the new original image too, so reverting them
                // shows the new picture. Strokes that do not implement IAlsarelStroke are
                // skipped.
                foreach (Stroke collectedStroke in Strokes)
                {
                    IAlsarelStroke stroke = collectedStroke as IAlsarelStroke;
                    if (stroke != null)
                    {
                        stroke.UpdateImageBrush(_origImageBrush);
                    }
                }
            }
        }

        public void UpdateCompositeBrush(ImageBrush brush)
        {
            _blurRenderer.CompositeImageBrush = brush;
        }

        public void SetCompositeImage()
        {
            _blurRenderer.CompositeImage = _CompositeImage;
            _revertRenderer.CompositeImage = _CompositeImage;
            _paintRenderer.CompositeImage = _CompositeImage;
        }

        public void SetCustomDynamicRenderer(IAlsarelDynamicRenderer dynamicRenderer)
        {
            // An IAlsarelDynamicRenderer that is not also a DynamicRenderer is ignored, and the
            // current renderer stays. An accepted renderer gets the canvas
            // DefaultDrawingAttributes.
            DynamicRenderer renderer = dynamicRenderer as DynamicRenderer;
            if (renderer != null)
            {
                renderer.DrawingAttributes = this.DefaultDrawingAttributes;
                DynamicRenderer = renderer;
            }
        }
        /// <summary>
        /// Unlike the other overload, this one does not assign DrawingAttributes. A DepthBrush
        /// value without a case leaves the renderer unchanged.
        /// </summary>
        public void SetCustomDynamicRenderer(DepthBrush db)
        {
            switch (db)
            {
                case DepthBrush.Default:
                    DynamicRenderer = _origDR;
                    break;
                case DepthBrush.Paint:
                    DynamicRenderer = _paintRenderer;
                    break;
                case DepthBrush.Blur:
                    DynamicRenderer = _blurRenderer;
                    break;
                case DepthBrush.Revert:
                    DynamicRenderer = _revertRenderer;
                    break;
            }
        }

        protected override void OnStrokeCollected(InkCanvasStrokeCollectedEventArgs e)
        {
            // Every non-stock renderer must implement IAlsarelDynamicRenderer, or the cast below
            // yields null.
            if (DynamicRenderer != _origDR)
            {
                // The stock stroke is removed so only the substituted stroke stays in Strokes. The
                // base handler is then called with the new stroke, so StrokeCollected listeners
                // see it.
                Strokes.Remove(e.Stroke);
                Stroke str = (DynamicRenderer as IAlsarelDynamicRenderer).GetCustomStroke(e.Stroke, BrushSettings);
                Strokes.Add(str);
                InkCanvasStrokeCollectedEventArgs sce = new InkCanvasStrokeCollectedEventArgs(str);
                base.OnStrokeCollected(sce);
            }
            else
            {
                base.OnStrokeCollected(e);
            }
        }

        /// <summary>
        /// Produces a frozen brush that draws the image at native size from the top-left corner. It
        /// uses no stretching and no tiling, in an absolute, unbounded viewport, so pixels line up
        /// with canvas coordinates.
        /// </summary>
        public ImageBrush GetImageBrush(ImageSource imageSource)
        {
            ImageBrush ret = new ImageBrush(imageSource);
            ret.TileMode = TileMode.None;
            ret.Stretch = Stretch.None;
            ret.AlignmentX = AlignmentX.Left;
            ret.AlignmentY = AlignmentY.Top;
            ret.ViewportUnits = BrushMappingMode.Absolute;
            ret.Viewport = new Rect(0, 0, double.PositiveInfinity, double.PositiveInfinity);
            ret.Freeze();
            return ret;
        }
    }
}
