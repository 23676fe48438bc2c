using System;
using System.Collections.Generic;
using Alsarel.UI.Models;

namespace LFWrapper
{
    public abstract partial class NGLibrary2
    {
        public virtual IEnumerator<IAlbum> GetAlbumsEnumerator() { throw new NotImplementedException(); }
        public virtual bool ContainsAlbum(IAlbum item) { throw new NotImplementedException(); }
        public virtual void AddAlbum(IAlbum item) { throw new NotImplementedException(); }
        public virtual void InsertAlbum(int index, IAlbum item) { throw new NotImplementedException(); }
        public virtual IAlbum CreateAlbum(string name) { throw new NotImplementedException(); }
        public virtual bool RemoveAlbum(IAlbum item) { throw new NotImplementedException(); }
        public virtual IPictureList GetSpecialAlbum(NGPictureListFilter filter) { throw new NotImplementedException(); }
        public virtual string GetUniqueAlbumName(string suggestedName) { throw new NotImplementedException(); }
        public virtual void PerformConsistencyCheck() { throw new NotImplementedException(); }
    }
}
