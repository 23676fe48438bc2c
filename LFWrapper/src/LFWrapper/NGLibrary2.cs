/*
 * Exposes a library's id, path, album count and album collection over NativeLibraryBase; Albums
 * returns m_albums as stored and never creates it.
 */
using Alsarel.UI.Models;

namespace LFWrapper
{
    public abstract partial class NGLibrary2 : NativeLibraryBase, ILibrary
    {
        IObservableNativeCollection<IAlbum> m_albums;
        public virtual string Id
        {
            get;
        }
        public virtual string Path
        {
            get;
        }
        public virtual int AlbumCount
        {
            get;
        }
        public virtual IObservableNativeCollection<IAlbum> Albums
        {
            get
            {
                return this.m_albums;
            }
        }
    }
}
