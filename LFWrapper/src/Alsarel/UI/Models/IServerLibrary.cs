using System.Collections.Generic;
using LFWrapper;

namespace Alsarel.UI.Models
{
    /// <summary>
    /// The web service account: sign-in, linked Facebook and 500px accounts, web albums and
    /// uploads. Every call that talks to the service reports through the status it returns.
    /// </summary>
    public interface IServerLibrary
    {
        bool LoggedIn { get; }
        string AuthenticationToken { get; }
        string AvatarUrl { get; }
        bool ConnectedToFacebook { get; }
        string Token500px { get; }
        string TokenSecret500px { get; }
        IObservableNativeCollection<ISimpleWebAlbum> WebAlbums { get; }

        string GenerateFacebookLoginUri(string redirectUri);
        string Generate500pxLoginUri();

        IOperationStatus LoginWithAuthenticationToken(string authenticationToken);
        IOperationStatus LoginWithUserCredentials(string user, string password);
        IOperationStatus LoginWithFacebookToken(string facebookToken);
        IOperationStatus AttachFacebookAccountWithLogin(string facebookToken);

        /// <summary>
        /// Posts the pictures as a new web album.
        /// </summary>
        IOperationStatus UploadPictures(IList<IPicture> pictures, string title, string description, NGFacebookContentType facebookPostType, NGFiveHundredPxContentType fiveHundredPxPostType, bool makePublic, ILibraryManager libraryManager);

        /// <summary>
        /// Adds the pictures to the web album with the given id.
        /// </summary>
        IOperationStatus UploadPictures(IList<IPicture> pictures, string webAlbumId, NGFacebookContentType facebookPostType, bool makePublic, ILibraryManager libraryManager);
    }
}
