/*
 * Contract pairing a post view model with its view and an untyped context object.
 */
using Alsarel.UI.App.Module.Common.View;

namespace Alsarel.UI.App.Module.Common.ViewModel
{
    public interface IPostViewModel
    {
        IPostView View { get; set; }
        object MyContext { get; set; }
    }
}
