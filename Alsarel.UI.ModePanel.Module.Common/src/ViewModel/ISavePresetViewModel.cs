/*
 * Save preset view model contract: a paired view, a context, the preset and a save-result flag;
 * SavePreset takes a picture, a copy flag and saved adjustments, and returns a bool.
 */
using Alsarel.UI.ModePanel.Module.Common.View;
using Alsarel.UI.Models;

namespace Alsarel.UI.ModePanel.Module.Common.ViewModel
{
    public interface ISavePresetViewModel
    {
        ISavePresetView View { get; set; }
        object MyContext { get; set; }
        bool SaveResult { get; set; }
        AdjustmentPreset Preset { get; set; }
        bool SavePreset(IPicture picToCopy, bool isCopy, AdjustmentsSaved preset);
    }
}
