/*
 * Select preset view model contract: a paired view, a context, the chosen preset and a result
 * flag; SelectPreset returns a bool, and SelectResult records how the view closed.
 */
using Alsarel.UI.ModePanel.Module.Common.View;
using Alsarel.UI.Models;

namespace Alsarel.UI.ModePanel.Module.Common.ViewModel
{
    public interface ISelectPresetViewModel
    {
        ISelectPresetView View { get; set; }
        object MyContext { get; set; }
        bool SelectResult { get; set; }
        AdjustmentPreset SelectedPreset { get; set; }

        bool SelectPreset();
    }
}
