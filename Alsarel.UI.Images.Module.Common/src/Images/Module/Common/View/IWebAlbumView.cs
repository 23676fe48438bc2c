/*
 * Contract for a web album view that holds only a settable reference to its web album view model,
 * which WebAlbumViewModel assigns to itself in its constructor.
 */
#region Namespaces

using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Models;

#endregion //Namespaces

namespace Alsarel.UI.Images.Module.Common.View
{
    /// <summary>
    /// Interfaces expected of WebAlbumView.
    /// </summary>
    public interface IWebAlbumView
    {
        IWebAlbumViewModel ViewModel { get; set; }
    }
}
