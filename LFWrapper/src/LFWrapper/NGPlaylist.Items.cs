using System;
using System.Collections.Generic;
using System.Linq;
using Alsarel.UI.Models;

namespace LFWrapper
{
    /// <summary>
    /// A slideshow: animations shown one after another, each with its transition.
    /// </summary>
    public partial class NGPlaylist
    {
        /// <summary>
        /// The id is set once per instance and never changes, unlike Name.
        /// </summary>
        readonly string m_id = NGLibrary2.NewId();
        string m_name;

        public NGPlaylist()
        {
            ObservableNativeCollection<IPlaylistItem> items = new ObservableNativeCollection<IPlaylistItem>();
            m_playlistItems = items;
            // Native change notices for this list arrive under the name "PlaylistItems", so the
            // name must stay the same on both sides.
            RegisterObservableCollection("PlaylistItems", items);
            // Every change to the items raises PlaylistItemCount.
            items.CollectionChanged += (sender, e) => this.Raise("PlaylistItemCount");
        }

        public virtual string Id { get { return m_id; } }
        public virtual string Name { get { return m_name; } set { m_name = value; this.Raise("Name"); } }
        public virtual int PlaylistItemCount { get { return m_playlistItems.Count; } }

        public virtual IEnumerator<IPlaylistItem> GetPlaylistItemsEnumerator()
        {
            return m_playlistItems.GetEnumerator();
        }

        /// <summary>
        /// The item is not in the playlist until it is added or inserted.
        /// </summary>
        public virtual IPlaylistItem CreatePlaylistItem(Alsarel.UI.Models.IAnimation animation, Alsarel.UI.Models.NGPlaylistItemTransition transition, float duration)
        {
            // The setters raise changes here, but nothing listens to the new item yet.
            return new NGPlaylistItem { Animation = animation, Transition = transition, TransitionDuration = duration };
        }

        /// <summary>
        /// GetPlaylistItem and InsertPlaylistItem pass the index straight to the list.
        /// RemovePlaylistItemAt below checks it first.
        /// </summary>
        public virtual IPlaylistItem GetPlaylistItem(int index) { return m_playlistItems[index]; }
        public virtual int IndexOfPlaylistItem(IPlaylistItem item) { return m_playlistItems.IndexOf(item); }
        public virtual void AddPlaylistItem(IPlaylistItem item) { m_playlistItems.Add(item); }
        public virtual void InsertPlaylistItem(int index, IPlaylistItem item) { m_playlistItems.Insert(index, item); }
        public virtual bool RemovePlaylistItem(IPlaylistItem item) { return m_playlistItems.Remove(item); }

        public virtual bool RemovePlaylistItemAt(int index)
        {
            // An out-of-range index, including a negative one, returns false and leaves the list
            // unchanged.
            if (index < 0 || index >= m_playlistItems.Count)
            {
                return false;
            }
            m_playlistItems.RemoveAt(index);
            return true;
        }

        /// <summary>
        /// The items go, in the order given, before the reference item (to the end when it is null
        /// or one of them).
        /// </summary>
        public virtual void MovePlaylistItems(IList<IPlaylistItem> itemsToMove, IPlaylistItem itemNewPositionReference)
        {
            // The input is copied first so the removals do not change the sequence being walked.
            // An item not in the playlist is simply not found here and is still inserted below, so
            // a move can also add items.
            foreach (IPlaylistItem item in itemsToMove.ToList())
            {
                m_playlistItems.Remove(item);
            }
            // The reference is looked up after the removals, so its index counts only the items
            // left. A reference that was itself one of the moved items is no longer found and
            // gives -1.
            int at = itemNewPositionReference == null ? -1 : m_playlistItems.IndexOf(itemNewPositionReference);
            foreach (IPlaylistItem item in itemsToMove)
            {
                m_playlistItems.Insert(at, item);
                if (at >= 0)
                {
                    // Each item goes right after the one before it, so the given order is kept.
                    // For example, with the reference at 2, moving A then B puts A at 2, B at 3
                    // and the reference at 4.
                    at++;
                }
            }
        }
    }

    /// <summary>
    /// A playlist entry; each property raises its change on every set, even with an unchanged
    /// value.
    /// </summary>
    public class NGPlaylistItem : NativeModelBase, IPlaylistItem
    {
        readonly string m_id = NGLibrary2.NewId();
        IAnimation m_animation;
        NGPlaylistItemTransition m_transition;
        float m_transitionDuration;

        public virtual string Id { get { return m_id; } }
        public virtual IAnimation Animation { get { return m_animation; } set { m_animation = value; this.Raise("Animation"); } }
        public virtual NGPlaylistItemTransition Transition { get { return m_transition; } set { m_transition = value; this.Raise("Transition"); } }
        public virtual float TransitionDuration { get { return m_transitionDuration; } set { m_transitionDuration = value; this.Raise("TransitionDuration"); } }
    }
}
