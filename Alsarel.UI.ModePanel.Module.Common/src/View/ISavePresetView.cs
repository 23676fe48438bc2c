/*
 * Save preset view contract: it is shown with a context, returns a bool, and closes on request.
 */
using Alsarel.UI.ModePanel.Module.Common.ViewModel;

namespace Alsarel.UI.ModePanel.Module.Common.View
{
    public interface ISavePresetView
    {
        ISavePresetViewModel ViewModel { get; set; }
        void CloseView();
        bool ShowView(object MyContext);
    }
}
