/*
 * Album window view model, paired with its view, that exposes the current album, the parent shell
 * and select-all.
 */
namespace Alsarel.UI.Models
{
    public interface IAlbumWindowViewModel
    {
        // Properties
        IAlbumWindowView View { get; set; }
        IAlbum CurrentAlbum { get; set; }
        IShellViewModel Parent { get; set; }

        // Methods
        void SelectAll();
    }
}
