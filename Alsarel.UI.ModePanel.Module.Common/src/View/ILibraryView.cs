/*
 * Library view contract: it holds its view model and lets callers select all albums, all pictures
 * or an album filtered by tag, start renaming local or web albums, and show one album.
 */
using Alsarel.UI.ModePanel.Module.Common.ViewModel;
using Alsarel.UI.Models;
namespace Alsarel.UI.ModePanel.Module.Common.View
{
    public interface ILibraryView
    {
        ILibraryViewModel ViewModel { get; set; }

        void SelectAllAlbums();
        void SelectAllPictures();
        void SelectFilteredAlbum(string tag);
        void InitiateRename(IAlbum album);
        void InitiateWebAlbumRename(IWebAlbum album);
        void ShowAlbum(IAlbum album);
    }
}
