using System.Windows.Ink;
using System.Windows.Media;

namespace Alsarel.UI.Common.Controls.Ink
{
    public interface IAlsarelStroke
    {
        void UpdateImageBrush(ImageBrush imageBrush);
    }

    /// <summary>
    /// A renderer of CustomRenderingInkCanvas: it turns the collected stroke into its own kind of
    /// stroke.
    /// </summary>
    public interface IAlsarelDynamicRenderer
    {
        Stroke GetCustomStroke(Stroke origStroke, BrushParameters brushSettings);
    }
}
