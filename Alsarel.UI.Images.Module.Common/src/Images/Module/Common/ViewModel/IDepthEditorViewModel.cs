/*
 * State and operations behind the depth editor: the edited picture, brush settings and primary
 * color, the depth histogram, auto contrast and opacity, and whether undo and redo are available.
 * Its histogram calls mirror the ref-based histogram method on the depth editor view.
 */
#region Namespaces

using System.Windows.Media.Imaging;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Controls.Ink;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Models;

#endregion

namespace Alsarel.UI.Images.Module.Common.ViewModel
{
    /// <summary>
    /// Interfaces expected of the depth editor view model.
    /// </summary>
    public interface IDepthEditorViewModel
    {
        IDepthEditorView View { get; set; }
        object MyContext { get; set; }
        IPicture CurrentPicture { get; set; }
        BrushParameters BrushSettings { get; set; }
        byte PrimaryColor { get; set; }
        HistogramData DepthHistogram { get; set; }
        PictureMode PictureMode { get; set; }
        DepthBrush SelectedDepthBrush { get; set; }
        bool AutoContrastOn { get; set; }
        double Opacity { get; set; }
        bool CanUndo { get; }
        bool CanRedo { get; }

        void ExitMode();
        void UpdateStrokes(int undoCount, int redoCount);
        /// <summary>
        /// Reads a WriteableBitmap and writes the minimum and spread through ref parameters, so the
        /// caller's variables must be initialized before the call.
        /// </summary>
        void GetCompositeHistogramData(WriteableBitmap nWB, ref float innerMin, ref float innerSpread);
        /// <summary>
        /// Uses the same ref pattern: the new color value can update colorMin and colorMax in
        /// place.
        /// </summary>
        void UpdateHistogramSpread(byte newcolor, ref float colorMin, ref float colorMax);
        void TogglePicker(bool isOn);
        void Save();
    }
}
