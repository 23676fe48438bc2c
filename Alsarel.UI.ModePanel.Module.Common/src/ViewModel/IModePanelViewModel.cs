/*
 * Mode panel view model contract, holding only its paired view and an untyped context.
 */
using Alsarel.UI.ModePanel.Module.Common.View;
namespace Alsarel.UI.ModePanel.Module.Common.ViewModel
{
    public interface IModePanelViewModel
    {
        IModePanelView View { get; set; }
        object MyContext { get; set; }
    }
}
