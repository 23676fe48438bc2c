/*
 * Minimal crop view contract that carries only a settable reference to its crop view model.
 */
#region Using Statements

using Alsarel.UI.Images.Module.Common.ViewModel;

#endregion // Using Statements

namespace Alsarel.UI.Images.Module.Common.View
{
    public interface ICropView
    {
        ICropViewModel ViewModel { get; set; }
    }
}
