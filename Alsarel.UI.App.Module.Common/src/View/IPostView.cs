/*
 * Contract for a post view that holds a settable reference to its view model.
 */
using Alsarel.UI.App.Module.Common.ViewModel;

namespace Alsarel.UI.App.Module.Common.View
{
    public interface IPostView
    {
        IPostViewModel ViewModel { get; set; }
    }
}
