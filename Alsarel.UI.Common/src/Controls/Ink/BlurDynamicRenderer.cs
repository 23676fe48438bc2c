using System.Windows;
using System.Windows.Ink;
using System.Windows.Input.StylusPlugIns;
using System.Windows.Media;

namespace Alsarel.UI.Common.Controls.Ink
{
    /// <summary>
    /// The blur brush of the depth editor. While drawing it shows the plain ink; the collected
    /// stroke becomes a BlurStroke that blurs the composite image under it.
    /// </summary>
    public class BlurDynamicRenderer : DynamicRenderer, IAlsarelDynamicRenderer
    {
        public BrushParameters BrushSettings { get; set; }

        public FrameworkElement CompositeImage { get; set; }

        public ImageBrush CompositeImageBrush { get; set; }

        public Stroke GetCustomStroke(Stroke origStroke, BrushParameters brushSettings)
        {
            return new BlurStroke(origStroke, origStroke.StylusPoints.Clone(), origStroke.DrawingAttributes,
                                  brushSettings, CompositeImage, null, CompositeImageBrush);
        }
    }
}
