/*
 * Album window view contract: it holds its view model and can show and close itself.
 */
namespace Alsarel.UI.Models
{
    public interface IAlbumWindowView
    {
        IAlbumWindowViewModel ViewModel { get; set; }
        // Methods
        void CloseView();
        void ShowView();
    }
}
