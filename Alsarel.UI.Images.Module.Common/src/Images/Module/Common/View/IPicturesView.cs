/*
 * Contract for a pictures grid view with the same operations as the album view: select-all,
 * unselect-all, showing one picture and updating thumbnails.
 */
#region Namespaces

using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Models;

#endregion

namespace Alsarel.UI.Images.Module.Common.View
{
    public interface IPicturesView
    {
        IPicturesViewModel ViewModel { get; set; }
        void SelectAll();
        void UnSelectAll();
        void ShowPicture(IPicture currentPicture);
        void UpdateThumbs();
    }
}
