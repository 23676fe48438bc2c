/*
 * View model contract for the events page: its view, the current library, a context object, and a
 * method that records an album cover as the menu context.
 */
#region Namespaces

using Alsarel.UI.Common.Interfaces;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Models;

#endregion

namespace Alsarel.UI.Images.Module.Common.ViewModel
{
    /// <summary>
    /// Interfaces expected of the events view model.
    /// </summary>
    public interface IEventsViewModel
    {
        IEventsView View { get; set; }
        ILibrary CurrentLibrary { get; set; }
        object MyContext { get; set; }
        void UpdateMenuContext(IAlbumCover menuContext);
    }
}
