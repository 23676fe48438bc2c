// Stands in for the web service (sign-in and upload service) behind IServerLibrary
// (LFWrapper.NGServerLibrary, made by the library manager's GetServerLibrary for an endpoint):
// signing in with user credentials, an authentication token or a Facebook token succeeds for
// non-empty values and fails otherwise. Each account keeps its web albums, with the pictures
// uploaded into them, in a folder under the one the App.config setting "WebServiceFolder" names
// (relative to the program's folder): a folder per album, holding album.json (title, description,
// public) and the pictures. The Facebook and 500px sign-in pages are on this machine and carry the
// tokens made here (the 500px page and API are stubs/Api500px's, at App.config's "500pxUserLimitUrl").
// Every call reports through an operation that is Done when it returns.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Text;
using Alsarel.UI.Models;

namespace LFWrapper
{
    public class NGServerLibrary : IServerLibrary
    {
        internal const string AlbumFileName = "album.json";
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
        /// The signed-in account's 500px tokens: its name and the name's SHA-1, in hex (the 500px
        /// stand-in reads the account from the token).
        /// </summary>
        public string Token500px { get { return LoggedIn ? Hex(Encoding.UTF8.GetBytes(m_user)) : null; } }
        public string TokenSecret500px { get { return LoggedIn ? Hex(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(m_user))) : null; } }

        public IObservableNativeCollection<ISimpleWebAlbum> WebAlbums
        {
            get { return m_webAlbums; }
        }

        /// <summary>
        /// A page on this machine, written here, whose address carries the callback's access_token
        /// for this machine's user; the login window closes on it.
        /// </summary>
        public string GenerateFacebookLoginUri(string redirectUri)
        {
            string page = Path.Combine(Path.GetTempPath(), "login_success.html");
            File.WriteAllText(page, "<html><body>Signed in.</body></html>");
            return new Uri(page).AbsoluteUri + "#access_token=" + Hex(Encoding.UTF8.GetBytes(Environment.UserName));
        }

        /// <summary>
        /// The 500px stand-in's sign-in page, with the account's tokens as the callback carries them.
        /// </summary>
        public string Generate500pxLoginUri()
        {
            return new Uri(new Uri(ConfigurationManager.AppSettings["500pxUserLimitUrl"]), "oauth/authorize").AbsoluteUri + "?oauth_token=" + Token500px + "&oauth_token_secret=" + TokenSecret500px;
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
                string folder = Directory.CreateDirectory(Path.Combine(account, Guid.NewGuid().ToString("N"))).FullName;
                NGSimpleWebAlbum album = new NGSimpleWebAlbum { m_title = title, m_description = description, m_isPublic = makePublic, FacebookPostType = facebookPostType.ToString(), FiveHundredPxPostType = fiveHundredPxPostType.ToString() };
                album.Open(folder).Save();
                CopyPictures(pictures, folder, operation);
                album.ListPictures();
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
                m_webAlbums.OfType<NGSimpleWebAlbum>().Single(a => a.Id == webAlbumId).ListPictures();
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
                            m_webAlbums.Add(((NGSimpleWebAlbum)new DataContractJsonSerializer(typeof(NGSimpleWebAlbum)).ReadObject(stream)).Open(folder));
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

        static string Hex(byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", string.Empty);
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
    /// A web album as album.json holds it, in its own folder (its id is the folder's name); its
    /// pictures are the other files there.
    /// </summary>
    [DataContract]
    internal class NGSimpleWebAlbum : ISimpleWebAlbum, IWebAlbum
    {
        string m_folder;
        ObservableNativeCollection<IWebPicture> m_webPictures;
        [DataMember(Name = "Title")] internal string m_title;
        [DataMember(Name = "Description")] internal string m_description;
        [DataMember(Name = "IsPublic")] internal bool m_isPublic;

        public string Id { get { return Path.GetFileName(m_folder); } }
        int IWebAlbum.Id { get { return Id.GetHashCode(); } }
        public string Title { get { return m_title; } set { m_title = value; Save(); } }
        public string Description { get { return m_description; } set { m_description = value; Save(); } }
        public bool IsPublic { get { return m_isPublic; } }
        public bool Public { get { return m_isPublic; } set { m_isPublic = value; Save(); } }
        [DataMember] public string FacebookPostType { get; set; }
        [DataMember] public string FiveHundredPxPostType { get; set; }
        public DateTime CreationDate { get { return Directory.GetCreationTime(m_folder); } }
        public string WebAlbumUrl { get { return new Uri(m_folder).AbsoluteUri; } }
        public int WebPictureCount { get { return m_webPictures.Count; } }
        public IObservableNativeCollection<IWebPicture> WebPictures { get { return m_webPictures; } }

        public IEnumerator<IWebPicture> GetWebPicturesEnumerator()
        {
            return m_webPictures.GetEnumerator();
        }

        public IOperationStatus UploadPictures(IList<IPicture> pictures, bool uploadPicturesToFacebook, IServerLibrary serverLibrary, ILibraryManager libraryManager)
        {
            return serverLibrary.UploadPictures(pictures, Id, uploadPicturesToFacebook ? NGFacebookContentType.Ngfbct_album : NGFacebookContentType.None, m_isPublic, libraryManager);
        }

        /// <summary>
        /// Deletes the pictures' files.
        /// </summary>
        public IOperationStatus RemoveWebPictures(IList<IWebPicture> webPictures)
        {
            NGOperation operation = new NGOperation(NGOperationDescriptionType.None, false, false);
            foreach (NGWebPicture picture in webPictures)
            {
                File.Delete(picture.m_path);
                m_webPictures.Remove(picture);
            }
            operation.Finish();
            return operation;
        }

        internal NGSimpleWebAlbum Open(string folder)
        {
            m_folder = folder;
            m_webPictures = new ObservableNativeCollection<IWebPicture>();
            ListPictures();
            return this;
        }

        /// <summary>
        /// Lists the files of the album's folder that are not listed yet.
        /// </summary>
        internal void ListPictures()
        {
            foreach (string file in Directory.GetFiles(m_folder).Where(f => Path.GetFileName(f) != NGServerLibrary.AlbumFileName && !m_webPictures.OfType<NGWebPicture>().Any(p => p.m_path == f)))
            {
                m_webPictures.Add(new NGWebPicture { m_path = file, m_album = this, Caption = Path.GetFileNameWithoutExtension(file) });
            }
        }

        internal void Save()
        {
            using (FileStream stream = File.Create(Path.Combine(m_folder, NGServerLibrary.AlbumFileName)))
            {
                new DataContractJsonSerializer(typeof(NGSimpleWebAlbum)).WriteObject(stream, this);
            }
        }
    }

    /// <summary>
    /// A web album's picture: a file in the album's folder, which no one has viewed or liked.
    /// </summary>
    internal class NGWebPicture : IWebPicture
    {
        internal string m_path;
        internal NGSimpleWebAlbum m_album;

        public int Id { get { return m_path.GetHashCode(); } }
        public string Caption { get; set; }
        public bool Public { get { return m_album.Public; } }
        public DateTime UploadedDate { get { return File.GetCreationTime(m_path); } }
        public int LikesCount { get { return 0; } }
        public int ViewsCount { get { return 0; } }
        public string ThumbnailUrl { get { return WebPictureUrl; } }
        public string WebPictureUrl { get { return new Uri(m_path).AbsoluteUri; } }
        public bool SelfLiked { get { return false; } }
    }
}
