// Stands in for the web service (sign-in and upload service) behind IServerLibrary
// (LFWrapper.NGServerLibrary, made by the library manager's GetServerLibrary for an endpoint):
// signing in with user credentials, an authentication token or a Facebook token succeeds for
// non-empty values and fails otherwise. Each account keeps its web albums, with the pictures
// uploaded into them, in a folder under the one the App.config setting "WebServiceFolder" names
// (relative to the program's folder): a folder per album, holding album.json and the pictures.
// Every call reports through an operation that is Done when it returns.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Text;
using Alsarel.UI.Models;

namespace LFWrapper
{
    public class NGServerLibrary : IServerLibrary
    {
        const string AlbumFileName = "album.json";
        const string FacebookFileName = "facebook.txt";

        readonly string m_endpointName;
        readonly ObservableNativeCollection<ISimpleWebAlbum> m_webAlbums = new ObservableNativeCollection<ISimpleWebAlbum>();
        string m_user;
        string m_authenticationToken;

        public NGServerLibrary(string endpointName)
        {
            m_endpointName = endpointName ?? string.Empty;
        }

        public bool LoggedIn { get { return m_user != null; } }
        public string AuthenticationToken { get { return m_authenticationToken; } }

        /// <summary>
        /// The account's avatar.png, where there is one.
        /// </summary>
        public string AvatarUrl
        {
            get
            {
                string avatar = LoggedIn && GetAccountFolder() != null ? Path.Combine(GetAccountFolder(), "avatar.png") : null;
                return avatar != null && File.Exists(avatar) ? new Uri(avatar).AbsoluteUri : null;
            }
        }

        public bool ConnectedToFacebook
        {
            get { return LoggedIn && GetAccountFolder() != null && File.Exists(Path.Combine(GetAccountFolder(), FacebookFileName)); }
        }

        /// <summary>
        /// No 500px account is linked through this service.
        /// </summary>
        public string Token500px { get { return null; } }
        public string TokenSecret500px { get { return null; } }

        public IObservableNativeCollection<ISimpleWebAlbum> WebAlbums
        {
            get { return m_webAlbums; }
        }

        public string GenerateFacebookLoginUri(string redirectUri)
        {
            return "http://localhost/" + Uri.EscapeDataString(m_endpointName) + "/login/facebook?redirect_uri=" + Uri.EscapeDataString(redirectUri ?? string.Empty);
        }

        public string Generate500pxLoginUri()
        {
            return "http://localhost/" + Uri.EscapeDataString(m_endpointName) + "/login/500px";
        }

        /// <summary>
        /// The token names the account it was given for (see LoginWithUserCredentials).
        /// </summary>
        public IOperationStatus LoginWithAuthenticationToken(string authenticationToken)
        {
            string user = null;
            if (!string.IsNullOrWhiteSpace(authenticationToken))
            {
                try
                {
                    user = Encoding.UTF8.GetString(Convert.FromBase64String(authenticationToken));
                }
                catch (FormatException)
                {
                    user = authenticationToken;
                }
            }
            return Login(user, NGOperationError.UserLoginError);
        }

        public IOperationStatus LoginWithUserCredentials(string user, string password)
        {
            return Login(string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password) ? null : user, NGOperationError.UserLoginError);
        }

        /// <summary>
        /// The account of a Facebook token is named after the token, and is linked to Facebook.
        /// </summary>
        public IOperationStatus LoginWithFacebookToken(string facebookToken)
        {
            NGOperation operation = Login(string.IsNullOrWhiteSpace(facebookToken) ? null : "facebook-" + BitConverter.ToString(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(facebookToken)), 0, 4).Replace("-", string.Empty), NGOperationError.FacebookLoginError);
            if (LoggedIn)
            {
                LinkFacebook(facebookToken);
            }
            return operation;
        }

        public IOperationStatus AttachFacebookAccountWithLogin(string facebookToken)
        {
            NGOperation operation = new NGOperation(NGOperationDescriptionType.None, false, false);
            if (!LoggedIn || string.IsNullOrWhiteSpace(facebookToken) || !LinkFacebook(facebookToken))
            {
                operation.Fail(NGOperationError.FacebookLoginError);
            }
            operation.Finish();
            return operation;
        }

        /// <summary>
        /// Posts the pictures as a new web album of the account.
        /// </summary>
        public IOperationStatus UploadPictures(IList<IPicture> pictures, string title, string description, NGFacebookContentType facebookPostType, NGFiveHundredPxContentType fiveHundredPxPostType, bool makePublic, ILibraryManager libraryManager)
        {
            NGOperation operation = new NGOperation(NGOperationDescriptionType.UploadPicturesBatch, false, false);
            string account = LoggedIn ? GetAccountFolder() : null;
            if (account == null)
            {
                operation.Fail(NGOperationError.UserLoginError);
            }
            else
            {
                NGSimpleWebAlbum album = new NGSimpleWebAlbum { m_id = Guid.NewGuid().ToString("N"), Title = title, Description = description, IsPublic = makePublic, FacebookPostType = facebookPostType.ToString(), FiveHundredPxPostType = fiveHundredPxPostType.ToString() };
                string folder = Directory.CreateDirectory(Path.Combine(account, album.m_id)).FullName;
                using (FileStream stream = File.Create(Path.Combine(folder, AlbumFileName)))
                {
                    new DataContractJsonSerializer(typeof(NGSimpleWebAlbum)).WriteObject(stream, album);
                }
                CopyPictures(pictures, folder, operation);
                m_webAlbums.Add(album);
            }
            operation.Finish();
            return operation;
        }

        /// <summary>
        /// Adds the pictures to a web album of the account.
        /// </summary>
        public IOperationStatus UploadPictures(IList<IPicture> pictures, string webAlbumId, NGFacebookContentType facebookPostType, bool makePublic, ILibraryManager libraryManager)
        {
            NGOperation operation = new NGOperation(NGOperationDescriptionType.UploadPicturesBatch, false, false);
            string folder = LoggedIn && GetAccountFolder() != null && !string.IsNullOrEmpty(webAlbumId) ? Path.Combine(GetAccountFolder(), webAlbumId) : null;
            if (folder == null || !File.Exists(Path.Combine(folder, AlbumFileName)))
            {
                operation.Fail(NGOperationError.UserLoginError);
            }
            else
            {
                CopyPictures(pictures, folder, operation);
            }
            operation.Finish();
            return operation;
        }

        /// <summary>
        /// Signs in to the account (none when user is null) and lists its web albums.
        /// </summary>
        NGOperation Login(string user, NGOperationError error)
        {
            NGOperation operation = new NGOperation(NGOperationDescriptionType.None, false, false);
            m_user = user;
            m_authenticationToken = user == null ? null : Convert.ToBase64String(Encoding.UTF8.GetBytes(user));
            m_webAlbums.Clear();
            if (user == null)
            {
                operation.Fail(error);
            }
            else if (GetAccountFolder() != null)
            {
                foreach (string folder in Directory.GetDirectories(GetAccountFolder()))
                {
                    string file = Path.Combine(folder, AlbumFileName);
                    if (File.Exists(file))
                    {
                        using (FileStream stream = File.OpenRead(file))
                        {
                            NGSimpleWebAlbum album = (NGSimpleWebAlbum)new DataContractJsonSerializer(typeof(NGSimpleWebAlbum)).ReadObject(stream);
                            album.m_id = Path.GetFileName(folder);
                            m_webAlbums.Add(album);
                        }
                    }
                }
            }
            operation.Finish();
            return operation;
        }

        bool LinkFacebook(string facebookToken)
        {
            string account = GetAccountFolder();
            if (account != null)
            {
                File.WriteAllText(Path.Combine(account, FacebookFileName), facebookToken);
            }
            return account != null;
        }

        static void CopyPictures(IList<IPicture> pictures, string folder, NGOperation operation)
        {
            int done = 0;
            foreach (IPicture picture in pictures ?? new List<IPicture>())
            {
                File.Copy(picture.Path, Path.Combine(folder, Path.GetFileName(picture.Path)), true);
                operation.Step(++done, pictures.Count);
            }
        }

        /// <summary>
        /// The signed-in account's folder, made when missing; null without the setting.
        /// </summary>
        string GetAccountFolder()
        {
            string root = ConfigurationManager.AppSettings["WebServiceFolder"];
            if (string.IsNullOrWhiteSpace(root) || m_user == null)
            {
                return null;
            }
            string name = m_user;
            foreach (char invalid in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(invalid, '_');
            }
            return Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, root, name)).FullName;
        }
    }

    /// <summary>
    /// A web album as album.json holds it; its id is its folder's name.
    /// </summary>
    [DataContract]
    internal class NGSimpleWebAlbum : ISimpleWebAlbum
    {
        internal string m_id;

        public string Id { get { return m_id; } }
        [DataMember] public string Title { get; set; }
        [DataMember] public string Description { get; set; }
        [DataMember] public bool IsPublic { get; set; }
        [DataMember] public string FacebookPostType { get; set; }
        [DataMember] public string FiveHundredPxPostType { get; set; }
    }
}
