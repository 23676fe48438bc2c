using System;
using System.Collections.Generic;
using Alsarel.UI.Models;

namespace LFWrapper
{
    public partial class NGPlaylist
    {
        public virtual string Id { get { throw new NotImplementedException(); } }
        public virtual string Name { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public virtual int PlaylistItemCount { get { throw new NotImplementedException(); } }
        public virtual IEnumerator<IPlaylistItem> GetPlaylistItemsEnumerator() { throw new NotImplementedException(); }
        public virtual IPlaylistItem CreatePlaylistItem(Alsarel.UI.Models.IAnimation animation, Alsarel.UI.Models.NGPlaylistItemTransition transition, float duration) { throw new NotImplementedException(); }
        public virtual IPlaylistItem GetPlaylistItem(int index) { throw new NotImplementedException(); }
        public virtual int IndexOfPlaylistItem(IPlaylistItem item) { throw new NotImplementedException(); }
        public virtual void AddPlaylistItem(IPlaylistItem item) { throw new NotImplementedException(); }
        public virtual void InsertPlaylistItem(int index, IPlaylistItem item) { throw new NotImplementedException(); }
        public virtual bool RemovePlaylistItem(IPlaylistItem item) { throw new NotImplementedException(); }
        public virtual bool RemovePlaylistItemAt(int index) { throw new NotImplementedException(); }
        public virtual void MovePlaylistItems(IList<IPlaylistItem> itemsToMove, IPlaylistItem itemNewPositionReference) { throw new NotImplementedException(); }
    }
}
