/*
 * Adds the PlaylistItems property from IPlaylist to the partial NGPlaylist class, returning the
 * collection held in m_playlistItems.
 */
using Alsarel.UI.Models;
using LFWrapper;
using BelsaTia;

namespace LFWrapper
{
    public partial class NGPlaylist : NativeModelBase, Alsarel.UI.Models.IPlaylist    {
        private IObservableNativeCollection<IPlaylistItem> m_playlistItems;
        public virtual IObservableNativeCollection<IPlaylistItem> PlaylistItems
        {
            get
            {
                return m_playlistItems;
            }
        }
    }
}
