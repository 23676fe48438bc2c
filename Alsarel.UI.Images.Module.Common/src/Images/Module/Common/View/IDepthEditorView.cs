/*
 * Contract for a depth editor view that its view model drives. It covers drawing history through
 * undo and redo, brush and renderer setup, and picking modes. It also reads back the stroke
 * histogram and exports the composite image as a bitmap or a PNG file.
 */
#region Namespaces

using System.Windows.Media.Imaging;
using Alsarel.UI.Common;
using Alsarel.UI.Images.Module.Common.ViewModel;

#endregion

namespace Alsarel.UI.Images.Module.Common.View
{
    /// <summary>
    /// Interfaces expected of DepthEditorView.
    /// </summary>
    public interface IDepthEditorView
    {
        IDepthEditorViewModel ViewModel { get; set; }
        /// <summary>
        /// resetZoom defaults to true, so a caller must pass false to clear while keeping the zoom.
        /// </summary>
        void Clear(bool resetZoom = true);
        void Undo(); 
        void Redo(bool autoContrastOn, float colormin, float colormax);
        void SetRenderer(DepthBrush db);
        WriteableBitmap GetCompositeImage();
        void ColorPicking(bool pickingColor);
        void GetStrokeHistogram(ref float sMin, ref float sMax);
        void SavePNG(string picPath);
        void SetTemporaryPicker(bool isOn);
        void UpdateBrush();
    }
}
