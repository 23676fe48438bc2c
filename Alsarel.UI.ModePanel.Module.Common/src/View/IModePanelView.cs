/*
 * Mode panel view contract, exposing only its paired settable view model.
 */
using Alsarel.UI.ModePanel.Module.Common.ViewModel;
namespace Alsarel.UI.ModePanel.Module.Common.View
{
    public interface IModePanelView
    {
        IModePanelViewModel ViewModel { get; set; }
    }
}
