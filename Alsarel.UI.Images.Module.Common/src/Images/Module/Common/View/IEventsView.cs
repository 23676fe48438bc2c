/*
 * Contract for an events view: it holds its view model, starts renaming a given album cover and
 * refreshes thumbnails.
 */
#region Namespaces

using Alsarel.UI.Common.Interfaces;
using Alsarel.UI.Images.Module.Common.ViewModel;

#endregion

namespace Alsarel.UI.Images.Module.Common.View
{
    /// <summary>
    /// Interfaces expected of EventsPage.
    /// </summary>
    public interface IEventsView
    {
        IEventsViewModel ViewModel { get; set; }
        void InitiateRename(IAlbumCover _currentAlbum);
        void RefreshThumbs();
    }
}
