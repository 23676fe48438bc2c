// Stands in for the web service's offline account (LFWrapper.NullServerLibrary): used while no
// server connection exists, it is never signed in and holds no web albums or linked accounts.
using System;
using System.Collections.Generic;
using Alsarel.UI.Models;

namespace LFWrapper
{
    public class NullServerLibrary : IServerLibrary
    {
        public bool LoggedIn { get { return false; } }
        public string AuthenticationToken { get { return null; } }
        public string AvatarUrl { get { return null; } }
        public bool ConnectedToFacebook { get { return false; } }
        public string Token500px { get { return null; } }
        public string TokenSecret500px { get { return null; } }

        public IObservableNativeCollection<ISimpleWebAlbum> WebAlbums
        {
            get { throw new NotImplementedException(); }
        }

        public string GenerateFacebookLoginUri(string redirectUri)
        {
            throw new NotImplementedException();
        }

        public string Generate500pxLoginUri()
        {
            throw new NotImplementedException();
        }

        public IOperationStatus LoginWithAuthenticationToken(string authenticationToken)
        {
            throw new NotImplementedException();
        }

        public IOperationStatus LoginWithUserCredentials(string user, string password)
        {
            throw new NotImplementedException();
        }

        public IOperationStatus LoginWithFacebookToken(string facebookToken)
        {
            throw new NotImplementedException();
        }

        public IOperationStatus AttachFacebookAccountWithLogin(string facebookToken)
        {
            throw new NotImplementedException();
        }

        public IOperationStatus UploadPictures(IList<IPicture> pictures, string title, string description, NGFacebookContentType facebookPostType, NGFiveHundredPxContentType fiveHundredPxPostType, bool makePublic, ILibraryManager libraryManager)
        {
            throw new NotImplementedException();
        }

        public IOperationStatus UploadPictures(IList<IPicture> pictures, string webAlbumId, NGFacebookContentType facebookPostType, bool makePublic, ILibraryManager libraryManager)
        {
            throw new NotImplementedException();
        }
    }
}
