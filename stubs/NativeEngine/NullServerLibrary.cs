// Stands in for the web service's offline account (LFWrapper.NullServerLibrary): used while no
// server connection exists, it is never signed in and holds no web albums or linked accounts;
// signing in and uploading report a failed operation. Its Facebook sign-in page is the web
// service stand-in's, on this machine.
using System;
using System.Collections.Generic;
using Alsarel.UI.Models;

namespace LFWrapper
{
    public class NullServerLibrary : IServerLibrary
    {
        readonly ObservableNativeCollection<ISimpleWebAlbum> m_webAlbums = new ObservableNativeCollection<ISimpleWebAlbum>();

        public bool LoggedIn { get { return false; } }
        public string AuthenticationToken { get { return null; } }
        public string AvatarUrl { get { return null; } }
        public bool ConnectedToFacebook { get { return false; } }
        public string Token500px { get { return null; } }
        public string TokenSecret500px { get { return null; } }

        public IObservableNativeCollection<ISimpleWebAlbum> WebAlbums
        {
            get { return m_webAlbums; }
        }

        public string GenerateFacebookLoginUri(string redirectUri)
        {
            return new NGServerLibrary(null).GenerateFacebookLoginUri(redirectUri);
        }

        public string Generate500pxLoginUri()
        {
            return "http://localhost/login/500px";
        }

        public IOperationStatus LoginWithAuthenticationToken(string authenticationToken)
        {
            return Failed(NGOperationDescriptionType.None, NGOperationError.UserLoginError);
        }

        public IOperationStatus LoginWithUserCredentials(string user, string password)
        {
            return Failed(NGOperationDescriptionType.None, NGOperationError.UserLoginError);
        }

        public IOperationStatus LoginWithFacebookToken(string facebookToken)
        {
            return Failed(NGOperationDescriptionType.None, NGOperationError.FacebookLoginError);
        }

        public IOperationStatus AttachFacebookAccountWithLogin(string facebookToken)
        {
            return Failed(NGOperationDescriptionType.None, NGOperationError.FacebookLoginError);
        }

        public IOperationStatus UploadPictures(IList<IPicture> pictures, string title, string description, NGFacebookContentType facebookPostType, NGFiveHundredPxContentType fiveHundredPxPostType, bool makePublic, ILibraryManager libraryManager)
        {
            return Failed(NGOperationDescriptionType.UploadPicturesBatch, NGOperationError.UserLoginError);
        }

        public IOperationStatus UploadPictures(IList<IPicture> pictures, string webAlbumId, NGFacebookContentType facebookPostType, bool makePublic, ILibraryManager libraryManager)
        {
            return Failed(NGOperationDescriptionType.UploadPicturesBatch, NGOperationError.UserLoginError);
        }

        static IOperationStatus Failed(NGOperationDescriptionType descriptionType, NGOperationError error)
        {
            NGOperation operation = new NGOperation(descriptionType, false, false);
            operation.Fail(error);
            operation.Finish();
            return operation;
        }
    }
}
