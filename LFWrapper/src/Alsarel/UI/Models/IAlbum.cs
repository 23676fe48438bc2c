/*
 * An album is an IPictureList that adds an owner UserId, name, description, visibility flags and
 * its owning library, plus single and batch operations to add, insert, move, duplicate and remove
 * pictures.
 */
using System;
using System.Collections.Generic;
using LFWrapper;

namespace Alsarel.UI.Models {
    public interface IAlbum : IPictureList {
        string UserId { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        DateTime CreationDate { get; }

        /// <summary>
        /// Unlike IsFlagged and IsVisible, IsPublic has no setter here, so callers cannot change it
        /// through this interface.
        /// </summary>
        bool IsPublic { get;  }
        bool IsFlagged { get; set; }
        bool IsVisible { get; set; }

        void AddPicture(IPicture item);
        void InsertPicture(int index, IPicture item);
        void MovePicture(IPicture item, int index);
        /// <summary>
        /// Returns the new copy as an IPicture, so the caller gets a handle to the duplicate.
        /// </summary>
        IPicture DuplicatePicture(IPicture item);

        void AddPictures(IList<IPicture> pictures);
        void MovePictures(IList<IPicture> pictures, int index);
        void InsertPictures(int index, IList<IPicture> pictures);

        /// <summary>
        /// Get the library that owns the album.
        /// </summary>
        /// <returns>Returns the library.</returns>
        ILibrary GetLibrary();

        /// <summary>
        /// These new members hide the IPictureList ones, so a call through IAlbum and a call
        /// through IPictureList bind to separate interface members; an implementation must satisfy
        /// both.
        /// </summary>
        new string Id { get; }
        new DateTime StartDate { get; }
        new DateTime EndDate { get; }
        new int PictureCount { get; }
        new NGPictureListFilter Filter { get; }
        new LFWrapper.IObservableNativeCollection<IPicture> Pictures { get; }
        new IEnumerator<IPicture> GetPicturesEnumerator();
        new IPicture GetPicture(int index);
        new bool ContainsPicture(IPicture item);
        new bool RemovePicture(IPicture item);
        /// <summary>
        /// Unlike RemovePicture, the batch form returns nothing, so callers get no per-picture
        /// success result.
        /// </summary>
        void RemovePictures(IList<IPicture> pictures);
    }
}
