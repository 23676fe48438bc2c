/*
 * Web album contract with an editable title, description and public flag, plus a read-only id,
 * creation date, URL and picture count. Web pictures come as an IObservableNativeCollection and
 * through an enumerator.
 */
using LFWrapper;
using System;
using System.Collections.Generic;

namespace Alsarel.UI.Models
{
    public interface IWebAlbum
    {
        int Id { get; }
        string Title { get; set; }
        string Description { get; set; }
        bool Public { get; set; }
        DateTime CreationDate { get; }
        string WebAlbumUrl { get; }
        int WebPictureCount { get; }

        IObservableNativeCollection<IWebPicture> WebPictures { get; }
        IEnumerator<IWebPicture> GetWebPicturesEnumerator();
        /// <summary>
        /// Upload and removal both return an IOperationStatus, and upload also takes a Facebook
        /// flag, a server library and a library manager.
        /// </summary>
        IOperationStatus UploadPictures(IList<IPicture> pictures, bool uploadPicturesToFacebook, IServerLibrary serverLibrary, ILibraryManager libraryManager);
        IOperationStatus RemoveWebPictures(IList<IWebPicture> webPictures);
    }
}
