/*
 * Info view model contract: a paired view, a name, an untyped context, and GetViewForContext,
 * which returns an untyped view object.
 */
using Alsarel.UI.ModePanel.Module.Common.View;
namespace Alsarel.UI.ModePanel.Module.Common.ViewModel
{
    public interface IInfoViewModel
    {
        IInfoView View { get; set; }
        string InfoViewName { get; set; }
        object GetViewForContext();
        object MyContext { get; set; }
    }
}
