/*
 * Contract an album view implements: it holds its view model and offers selecting all, unselecting
 * all, showing one picture and updating thumbnails.
 */
#region Namespaces

using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Models;

#endregion //Namespaces

namespace Alsarel.UI.Images.Module.Common.View
{
    /// <summary>
    /// Interfaces expected of AlbumView.
    /// </summary>
    public interface IAlbumView
    {
        IAlbumViewModel ViewModel { get; set; }
        void SelectAll();
        void UnSelectAll();
        void ShowPicture(IPicture currentPicture);
        void UpdateThumbs();
    }
}
