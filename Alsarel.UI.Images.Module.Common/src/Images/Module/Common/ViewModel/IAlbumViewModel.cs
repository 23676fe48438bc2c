#region namespaces

using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Models;
using LFWrapper;

#endregion //namespaces


namespace Alsarel.UI.Images.Module.Common.ViewModel
{
    /// <summary>
    /// Contract for an album view model; MyContext identifies which window it belongs to.
    /// </summary>
    public interface IAlbumViewModel
    {
        /// <summary>
        /// Property to access the MVVM View set
        /// </summary>
        IAlbumView View { get; set; }

        /// <summary>
        /// Property to access the current album in focus set
        /// </summary>
        IAlbum CurrentAlbum { get; set; }

        /// <summary>
        /// Property to access the current base pic set
        /// </summary>
        IPicture CurrentPicture { get; set; }

        /// <summary>
        /// Property to access the current picture currently active
        /// </summary>
        IObservableNativeCollection<IPicture> CurrentPictures { get; set; }

        /// <summary>
        /// This is the context under which our ViewModel lives.  Used when duplicating to new windows.
        /// </summary>
        object MyContext { get; set; }

        /// <summary>
        /// Overlay display flag to show the user the sharing panel
        /// </summary>
        bool ShowSharePicker { get; set; }

        /// <summary>
        /// Overlay display flag to show the warning overlay
        /// </summary>
        bool ShowWarningView { get; set; }

        /// <summary>
        /// Applies new filter to pictures
        /// </summary>
        /// <param name="filterName">Name of new filter</param>
        void ApplyFilter(string filterName);

        /// <summary>
        /// Boolean to signify if we are a standalone a window not in the main app.
        /// </summary>
        bool IsStandaloneWindow { get; set; }

        /// <summary>
        /// Update the MenuContext, which is the Picture that was selected to open the overlay menu.
        /// </summary>
        /// <param name="menuContext"></param>
        void UpdateMenuContext(IPicture menuContext);
        /// <summary>
        /// Opens the given picture, as distinct from the CurrentPicture property.
        /// </summary>
        void ShowCurrentPicture(IPicture currPic);
    }
}
