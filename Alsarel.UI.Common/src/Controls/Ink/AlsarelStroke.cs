using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace Alsarel.UI.Common.Controls.Ink
{
    /// <summary>
    /// A stroke of the depth editor that keeps the brush it was drawn with and, for strokes that
    /// bring back the original picture, the brush of that picture.
    /// </summary>
    public abstract class AlsarelStroke : Stroke, IAlsarelStroke
    {
        protected BrushParameters _brushSettings;
        protected ImageBrush _origImage;

        protected AlsarelStroke(StylusPointCollection stylusPoints, DrawingAttributes da, BrushParameters brushSettings, ImageBrush origImage)
            : base(stylusPoints, da)
        {
            _brushSettings = brushSettings;
            _origImage = origImage;
        }

        public BrushParameters BrushSettings
        {
            get { return _brushSettings; }
        }

        public void UpdateImageBrush(ImageBrush imageBrush)
        {
            _origImage = imageBrush;
        }
    }
}
