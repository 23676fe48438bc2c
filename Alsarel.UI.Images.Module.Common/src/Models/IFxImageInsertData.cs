namespace Alsarel.UI.Models
{
    using System.Windows;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// The inserted image of an image-insert effect, as its overlay drags it: position in model
    /// units, scale in percent and rotation in degrees.
    /// </summary>
    public interface IFxImageInsertData
    {
        BitmapSource ImageBitmap { get; }
        Point ImagePosition { get; set; }
        float ImagePositionX { get; }
        float ImagePositionY { get; }
        float ImageRotationValue { get; set; }
        float ImageScaleValue { get; set; }
    }
}
