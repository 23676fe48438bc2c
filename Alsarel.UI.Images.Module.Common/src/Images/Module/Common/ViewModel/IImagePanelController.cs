/*
 * Controller contract that is initialized for either a shell window or an album window and holds a
 * context object.
 */
namespace Alsarel.UI.Images.Module.Common.ViewModel
{
    public enum ImagePanelMode { ShellWindow, AlbumWindow };

    public interface IImagePanelController
    {
        object MyContext { get; set; }
        void Init(ImagePanelMode mode);
    }
}
