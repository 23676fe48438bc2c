using System.Collections.Generic;
using System.ComponentModel;
using LFWrapper;

namespace Alsarel.UI.Models {
    /// <summary>
    /// A library owns albums and pictures, and its album collection is observable.
    /// </summary>
    public interface ILibrary : INotifyPropertyChanged {
        // Library properties 
        string Id { get; }
        string Path { get; }
        int AlbumCount { get; }
        LFWrapper.IObservableNativeCollection<IAlbum> Albums { get; }
        IEnumerator<IAlbum> GetAlbumsEnumerator();

        // Library methods
        bool ContainsAlbum(IAlbum item);
        void AddAlbum(IAlbum item);
        void InsertAlbum(int index, IAlbum item);

        /// <summary>
        ///     Creates an empty album within the library.  The name passed in is guaranteed to be unique
        ///     within the libray.  Caller should be able to examine the name of the new album to see
        ///     what the name should eventually be.
        /// </summary>
        /// <param name="name">The suggested name.  If it is already in use by another album in the library, a "-copy" will be appended and possibly a number.</param>
        IAlbum CreateAlbum(string name);

        bool RemoveAlbum(IAlbum item);

        /// <summary>
        /// Returns a list built by a filter rather than a stored album.
        /// </summary>
        IPictureList GetSpecialAlbum(NGPictureListFilter filter);

        /// <summary>
        ///     Given a name, returns a modified (if necessary) that will be unique within the current library, when and
        ///     if it's used to create an album.  Display name does not change.
        /// </summary>
        /// <returns>The unique name.</returns>
        string GetUniqueAlbumName(string suggestedName);

        /// <summary>
        /// Performs a consistency check and repairs any problems that are found.  May modify physical files by 
        /// adding pictures to albums; clears flags; deletes torn items, etc.
        /// </summary>
        void PerformConsistencyCheck();
    }
}
