/*
 * Defines a named playlist whose ordered items can be counted, read by index or through an
 * enumerator, created from an animation, transition and duration, then added, inserted, removed or
 * moved, with property changes reported through INotifyPropertyChanged.
 */
using LFWrapper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Alsarel.UI.Models
{
    public interface IPlaylist : INotifyPropertyChanged
    {
        String Id
        {
            get;            
        }

        String Name 
        {
            get;
            set;
        }

        int PlaylistItemCount
        {
            get;
        }

        IObservableNativeCollection<IPlaylistItem> PlaylistItems
        {
            get;
        }

        IEnumerator<IPlaylistItem> GetPlaylistItemsEnumerator();

        IPlaylistItem CreatePlaylistItem(Alsarel.UI.Models.IAnimation animation, Alsarel.UI.Models.NGPlaylistItemTransition transition, float duration);

        IPlaylistItem GetPlaylistItem(int index);

        int IndexOfPlaylistItem(IPlaylistItem item);

        void AddPlaylistItem(IPlaylistItem item);

        void InsertPlaylistItem(int index, IPlaylistItem item);

        /// <summary>
        /// The U1 attribute marshals this boolean result as a single byte when the call crosses
        /// into unmanaged code.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool RemovePlaylistItem(IPlaylistItem item);

        [return: MarshalAs(UnmanagedType.U1)]
        bool RemovePlaylistItemAt(int index);

        void MovePlaylistItems(IList<IPlaylistItem> itemsToMove, IPlaylistItem itemNewPositionReference);
    }
}
