/*
 * Adapts an IPlaylist to the ICollectionMarshaler<IPlaylistItem> collection interface by
 * forwarding operations to the matching playlist methods. Count, indexed reads, Add, Insert,
 * Remove, RemoveAt, IndexOf and enumeration each read or change the playlist directly, so results
 * follow its current contents. The wrapper stores no items itself, and the playlist given to the
 * constructor is its only state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Alsarel.UI.Models;
using LFWrapper;

namespace LFWrapper
{
    public class PlaylistItemCollectionMarshaler : ICollectionMarshaler<IPlaylistItem>
    {
        /// <summary>
        /// Every forwarded call goes through this field, and the constructor does not check it, so
        /// a null playlist surfaces only when a member is first used.
        /// </summary>
        private IPlaylist m_surrogate;
        public PlaylistItemCollectionMarshaler(IPlaylist playlist)
        {
            m_surrogate = playlist;
        }
        public virtual int Count
        {
            get
            {
                return m_surrogate.PlaylistItemCount;
            }
        }

        /// <summary>
        /// Reports the collection as writable because adds, inserts and removals are passed through
        /// to the playlist.
        /// </summary>
        public virtual bool IsReadOnly
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return false;
            }
        }

        public virtual IPlaylistItem this[int index]
        {
            get
            {
                return m_surrogate.GetPlaylistItem(index);
            }
            set
            {
                throw new NotImplementedException("ReplacePlaylistItem is not implemented on Playlist.");
            }
        }

        public virtual void Add(IPlaylistItem item)
        {
            m_surrogate.AddPlaylistItem(item);
        }

        public virtual void Clear()
        {
            throw new NotImplementedException("RemoveAllPlaylistItems is not implemented on Playlist.");
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool Contains(IPlaylistItem item)
        {
            throw new NotImplementedException("ContainsPlaylistItem is not implemented on Playlist.");
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool Remove(IPlaylistItem item)
        {
            return m_surrogate.RemovePlaylistItem(item);
        }

        public virtual int IndexOf(IPlaylistItem item)
        {
            return m_surrogate.IndexOfPlaylistItem(item);
        }

        public virtual void Insert(int index, IPlaylistItem item)
        {
            m_surrogate.InsertPlaylistItem(index, item);
        }

        public virtual void RemoveAt(int index)
        {
            m_surrogate.RemovePlaylistItemAt(index);
        }

        public virtual IEnumerator<IPlaylistItem> GetEnumerator()
        {
            return m_surrogate.GetPlaylistItemsEnumerator();
        }
    }
}
