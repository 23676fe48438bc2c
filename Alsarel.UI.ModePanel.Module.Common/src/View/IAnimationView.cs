/*
 * Animation view contract, exposing only the settable view model it pairs with.
 */
using Alsarel.UI.ModePanel.Module.Common.ViewModel;
namespace Alsarel.UI.ModePanel.Module.Common.View
{
    public interface IAnimationView
    {
        IAnimationViewModel ViewModel { get; set; }
    }
}
