using Alsarel.UI.Images.Module.Common.ViewModel;

namespace Alsarel.UI.Images.Module.Common.View
{
    /// <summary>
    /// Interface for a playlist view.
    /// </summary>
    /// <remarks>
    /// A playlist view shows the details of a playlist with thumbnails, details, transitions, duration,
    /// and provides a mechanism to edit the playlist.
    /// </remarks>
    //
    // Summary:
    //     This interface gives access to the View Model, and public members for a UI Playlist View.
    public interface IPlaylistView
    {
        /// <summary>
        /// The playlist's view model.
        /// </summary>
        IPlaylistViewModel ViewModel { get; set; }

        /// <summary>
        /// Called after every change to the timeline length or order so the view can redraw the
        /// playhead.
        /// </summary>
        void UpdatePlayhead();
        /// <summary>
        /// Called on each playback tick so the view can scroll the moving playhead into sight.
        /// </summary>
        void KeepPlayheadInView();
    }
}
