/*
 * Library view model contract: a paired view, an untyped context, and UploadNewWebAlbum, which
 * takes an untyped dragged item.
 */
using Alsarel.UI.ModePanel.Module.Common.View;

namespace Alsarel.UI.ModePanel.Module.Common.ViewModel
{
    public interface ILibraryViewModel
    {
        ILibraryView View { get; set; }
        object MyContext { get; set; }

        void UploadNewWebAlbum(object draggedItem);
    }
}
