/*
 * Holds the state that the program's windows and view models share and bind to. Fields back the
 * properties that last only for the run, and every other property reads and writes straight
 * through the injected IAppSettings. Setters raise PropertyChanged only on a real change,
 * comparing objects by reference and strings and plain values by value; RecentLibraries always
 * raises. The clipboard properties are read-only and filled only by the two Copy methods. The
 * recent-library and firmware-skip helpers edit the stored lists in place and then assign them
 * back through their setters.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Alsarel.UI.Common;
using LFWrapper;
using NG.Player;

namespace Alsarel.UI.Models
{
    /// <summary>
    /// The one application model (a container singleton). The user settings are not copied: each
    /// reads and writes App's settings store, which App saves at exit. Everything else lives for
    /// the run only.
    /// </summary>
    public class AppModel : ModelBase, IAppModel
    {
        /// <summary>
        /// The settings-backed properties query this store on every get and set, so this model
        /// keeps no copy of those values, and a getter returns whatever the store holds at that
        /// moment.
        /// </summary>
        private readonly IAppSettings _settings;
        /// <summary>
        /// Both window lists are created once and never replaced. As plain lists, they raise no
        /// notification when windows are added or removed, and no property event is raised for them
        /// either.
        /// </summary>
        private readonly IList<Window> _appWindows = new List<Window>();
        private readonly IList<Window> _openWindows = new List<Window>();
        private object _activeWindow;
        private object _startupView;
        private IApp _currentAppInstance;
        /// <summary>
        /// These collection fields start null and stay null until assigned, so readers of
        /// Libraries, Devices, ServerEndpointList, WebAlbums and DFXPresets see null before the
        /// first assignment.
        /// </summary>
        private IObservableNativeCollection<ILibrary> _libraries;
        private IObservableNativeCollection<IUsbCamera> _devices;
        private bool _devicesConnected;
        private bool _userCheckingForUpdates;
        /// <summary>
        /// Starts as a NullServerLibrary instead of null, so ServerLibrary returns null only if
        /// null is assigned to it.
        /// </summary>
        private IServerLibrary _serverLibrary = new NullServerLibrary();
        private ObservableCollection<string> _serverEndpointList;
        private string _selectedEndpoint;
        private bool _loggedIn;
        private string _avatarURL;
        /// <summary>
        /// The avatar URL and the two sharing-service tokens live only in these fields for the run.
        /// AuthenticationToken and AvatarData, by contrast, go to the settings store.
        /// </summary>
        private string _facebookToken;
        private string _token500px;
        private string _tokenSecret500px;
        private ObservableCollection<IWebAlbum> _webAlbums;
        private AdjustmentPreset _copiedPreset;
        private ObservableCollection<DFXPreset> _dfxPresets;
        /// <summary>
        /// The three clipboard fields have no setters; CopyToAppClipboard and
        /// CopyFxDataToAppClipboard are their only writers, and each field is null until its first
        /// copy.
        /// </summary>
        private IList<IPicture> _copiedPics;
        private IAlbum _sourceAlbum;
        private IList<ModelBase> _copiedFxData;

        /// <summary>
        /// No value is read from the settings here. The store is queried at each access, so values
        /// App puts into it before or after construction are both seen.
        /// </summary>
        public AppModel(IAppSettings settings)
        {
            _settings = settings;
        }

        public IList<Window> AppWindows
        {
            get { return _appWindows; }
        }

        public IList<Window> OpenWindows
        {
            get { return _openWindows; }
        }

        /// <summary>
        /// Typed as object, so any window or view can be recorded. The reference comparison means
        /// that assigning the same object again raises nothing, while any other instance raises a
        /// change.
        /// </summary>
        public object ActiveWindow
        {
            get { return _activeWindow; }
            set
            {
                if (!ReferenceEquals(_activeWindow, value))
                {
                    _activeWindow = value;
                    OnPropertyChanged("ActiveWindow");
                }
            }
        }

        public object StartupView
        {
            get { return _startupView; }
            set
            {
                if (!ReferenceEquals(_startupView, value))
                {
                    _startupView = value;
                    OnPropertyChanged("StartupView");
                }
            }
        }

        public IApp CurrentAppInstance
        {
            get { return _currentAppInstance; }
            set
            {
                if (!ReferenceEquals(_currentAppInstance, value))
                {
                    _currentAppInstance = value;
                    OnPropertyChanged("CurrentAppInstance");
                }
            }
        }

        /// <summary>
        /// Replacing the collection raises Libraries, but changes inside it are reported only by
        /// the collection itself. GetSessionPaths reads whichever collection is held when it is
        /// called.
        /// </summary>
        public IObservableNativeCollection<ILibrary> Libraries
        {
            get { return _libraries; }
            set
            {
                if (!ReferenceEquals(_libraries, value))
                {
                    _libraries = value;
                    OnPropertyChanged("Libraries");
                }
            }
        }

        public IObservableNativeCollection<IUsbCamera> Devices
        {
            get { return _devices; }
            set
            {
                if (!ReferenceEquals(_devices, value))
                {
                    _devices = value;
                    OnPropertyChanged("Devices");
                }
            }
        }

        /// <summary>
        /// Changes only when assigned; nothing here derives it from the Devices collection.
        /// </summary>
        public bool DevicesConnected
        {
            get { return _devicesConnected; }
            set
            {
                if (_devicesConnected != value)
                {
                    _devicesConnected = value;
                    OnPropertyChanged("DevicesConnected");
                }
            }
        }

        /// <summary>
        /// A run-only flag that is never written to the store, unlike the AutoCheck settings
        /// further down.
        /// </summary>
        public bool UserCheckingForUpdates
        {
            get { return _userCheckingForUpdates; }
            set
            {
                if (_userCheckingForUpdates != value)
                {
                    _userCheckingForUpdates = value;
                    OnPropertyChanged("UserCheckingForUpdates");
                }
            }
        }

        public IServerLibrary ServerLibrary
        {
            get { return _serverLibrary; }
            set
            {
                if (!ReferenceEquals(_serverLibrary, value))
                {
                    _serverLibrary = value;
                    OnPropertyChanged("ServerLibrary");
                }
            }
        }

        public ObservableCollection<string> ServerEndpointList
        {
            get { return _serverEndpointList; }
            set
            {
                if (!ReferenceEquals(_serverEndpointList, value))
                {
                    _serverEndpointList = value;
                    OnPropertyChanged("ServerEndpointList");
                }
            }
        }

        /// <summary>
        /// Strings compare by value here, so an equal string from another source raises no change,
        /// while switching between null and a value does raise one.
        /// </summary>
        public string SelectedEndpoint
        {
            get { return _selectedEndpoint; }
            set
            {
                if (_selectedEndpoint != value)
                {
                    _selectedEndpoint = value;
                    OnPropertyChanged("SelectedEndpoint");
                }
            }
        }

        /// <summary>
        /// Run-only and not derived from AuthenticationToken, which persists in the settings store.
        /// </summary>
        public bool LoggedIn
        {
            get { return _loggedIn; }
            set
            {
                if (_loggedIn != value)
                {
                    _loggedIn = value;
                    OnPropertyChanged("LoggedIn");
                }
            }
        }

        public string AvatarURL
        {
            get { return _avatarURL; }
            set
            {
                if (_avatarURL != value)
                {
                    _avatarURL = value;
                    OnPropertyChanged("AvatarURL");
                }
            }
        }

        public string FacebookToken
        {
            get { return _facebookToken; }
            set
            {
                if (_facebookToken != value)
                {
                    _facebookToken = value;
                    OnPropertyChanged("FacebookToken");
                }
            }
        }

        public string Token500px
        {
            get { return _token500px; }
            set
            {
                if (_token500px != value)
                {
                    _token500px = value;
                    OnPropertyChanged("Token500px");
                }
            }
        }

        public string TokenSecret500px
        {
            get { return _tokenSecret500px; }
            set
            {
                if (_tokenSecret500px != value)
                {
                    _tokenSecret500px = value;
                    OnPropertyChanged("TokenSecret500px");
                }
            }
        }

        public ObservableCollection<IWebAlbum> WebAlbums
        {
            get { return _webAlbums; }
            set
            {
                if (!ReferenceEquals(_webAlbums, value))
                {
                    _webAlbums = value;
                    OnPropertyChanged("WebAlbums");
                }
            }
        }

        /// <summary>
        /// Compared by reference, so assigning a different preset object with equal contents still
        /// raises a change.
        /// </summary>
        public AdjustmentPreset CopiedPreset
        {
            get { return _copiedPreset; }
            set
            {
                if (!ReferenceEquals(_copiedPreset, value))
                {
                    _copiedPreset = value;
                    OnPropertyChanged("CopiedPreset");
                }
            }
        }

        public ObservableCollection<DFXPreset> DFXPresets
        {
            get { return _dfxPresets; }
            set
            {
                if (!ReferenceEquals(_dfxPresets, value))
                {
                    _dfxPresets = value;
                    OnPropertyChanged("DFXPresets");
                }
            }
        }

        /// <summary>
        /// Read-only; it holds the list that was last passed to CopyToAppClipboard.
        /// </summary>
        public IList<IPicture> CopiedPics
        {
            get { return _copiedPics; }
        }

        public IAlbum SourceAlbum
        {
            get { return _sourceAlbum; }
        }

        public IList<ModelBase> CopiedFxData
        {
            get { return _copiedFxData; }
        }

        /// <summary>
        /// From here on, each property writes through to the store. The guard reads the store
        /// first, so a value that App put there directly counts as current, and assigning it again
        /// raises nothing.
        /// </summary>
        public string LastLibraryPath
        {
            get { return _settings.LastLibraryPath; }
            set
            {
                if (_settings.LastLibraryPath != value)
                {
                    _settings.LastLibraryPath = value;
                    OnPropertyChanged("LastLibraryPath");
                }
            }
        }

        /// <summary>
        /// Set even when it is the stored list: App may have stored a new list itself, and views
        /// bound to the old one must follow.
        /// </summary>
        public ObservableCollection<string> RecentLibraries
        {
            get { return _settings.RecentLibraries; }
            set
            {
                _settings.RecentLibraries = value;
                OnPropertyChanged("RecentLibraries");
            }
        }

        /// <summary>
        /// Stored under AuthToken; the change event carries this property's name, not the name used
        /// by the store.
        /// </summary>
        public string AuthenticationToken
        {
            get { return _settings.AuthToken; }
            set
            {
                if (_settings.AuthToken != value)
                {
                    _settings.AuthToken = value;
                    OnPropertyChanged("AuthenticationToken");
                }
            }
        }

        /// <summary>
        /// Arrays compare by reference. A new array with the same bytes is written and raises a
        /// change, while changing bytes inside the stored array does neither.
        /// </summary>
        public byte[] AvatarData
        {
            get { return _settings.AvatarData; }
            set
            {
                if (_settings.AvatarData != value)
                {
                    _settings.AvatarData = value;
                    OnPropertyChanged("AvatarData");
                }
            }
        }

        public bool MakePostPublic
        {
            get { return _settings.MakePostPublic; }
            set
            {
                if (_settings.MakePostPublic != value)
                {
                    _settings.MakePostPublic = value;
                    OnPropertyChanged("MakePostPublic");
                }
            }
        }

        public bool ShareToFacebook
        {
            get { return _settings.ShareToFacebook; }
            set
            {
                if (_settings.ShareToFacebook != value)
                {
                    _settings.ShareToFacebook = value;
                    OnPropertyChanged("ShareToFacebook");
                }
            }
        }

        /// <summary>
        /// Enum values compare by value, so assigning the sort order the store already holds raises
        /// nothing.
        /// </summary>
        public NGPictureListSortOrder FilteredAlbumSortOrder
        {
            get { return _settings.FilteredAlbumSortOrder; }
            set
            {
                if (_settings.FilteredAlbumSortOrder != value)
                {
                    _settings.FilteredAlbumSortOrder = value;
                    OnPropertyChanged("FilteredAlbumSortOrder");
                }
            }
        }

        public NGPictureListSortOrder AllAlbumsSortOrder
        {
            get { return _settings.AllAlbumsSortOrder; }
            set
            {
                if (_settings.AllAlbumsSortOrder != value)
                {
                    _settings.AllAlbumsSortOrder = value;
                    OnPropertyChanged("AllAlbumsSortOrder");
                }
            }
        }

        public bool IsNewFilterOn
        {
            get { return _settings.IsNewFilterOn; }
            set
            {
                if (_settings.IsNewFilterOn != value)
                {
                    _settings.IsNewFilterOn = value;
                    OnPropertyChanged("IsNewFilterOn");
                }
            }
        }

        public bool DeletePicturesAfterImport
        {
            get { return _settings.DeletePicturesAfterImport; }
            set
            {
                if (_settings.DeletePicturesAfterImport != value)
                {
                    _settings.DeletePicturesAfterImport = value;
                    OnPropertyChanged("DeletePicturesAfterImport");
                }
            }
        }

        public bool ProcessPicturesAfterImport
        {
            get { return _settings.ProcessPicturesAfterImport; }
            set
            {
                if (_settings.ProcessPicturesAfterImport != value)
                {
                    _settings.ProcessPicturesAfterImport = value;
                    OnPropertyChanged("ProcessPicturesAfterImport");
                }
            }
        }

        public bool AutoCheckForCameraUpdate
        {
            get { return _settings.AutoCheckForCameraUpdate; }
            set
            {
                if (_settings.AutoCheckForCameraUpdate != value)
                {
                    _settings.AutoCheckForCameraUpdate = value;
                    OnPropertyChanged("AutoCheckForCameraUpdate");
                }
            }
        }

        public bool AutoCheckForSoftwareUpdate
        {
            get { return _settings.AutoCheckForSoftwareUpdate; }
            set
            {
                if (_settings.AutoCheckForSoftwareUpdate != value)
                {
                    _settings.AutoCheckForSoftwareUpdate = value;
                    OnPropertyChanged("AutoCheckForSoftwareUpdate");
                }
            }
        }

        public bool IsFTU
        {
            get { return _settings.IsFTU; }
            set
            {
                if (_settings.IsFTU != value)
                {
                    _settings.IsFTU = value;
                    OnPropertyChanged("IsFTU");
                }
            }
        }

        /// <summary>
        /// Folder paths compare as exact strings, so a path that differs only in case or in a
        /// trailing separator counts as a change and is written.
        /// </summary>
        public string LastImportFolder
        {
            get { return _settings.LastImportFolder; }
            set
            {
                if (_settings.LastImportFolder != value)
                {
                    _settings.LastImportFolder = value;
                    OnPropertyChanged("LastImportFolder");
                }
            }
        }

        public string LastOpenLibraryFolder
        {
            get { return _settings.LastOpenLibraryFolder; }
            set
            {
                if (_settings.LastOpenLibraryFolder != value)
                {
                    _settings.LastOpenLibraryFolder = value;
                    OnPropertyChanged("LastOpenLibraryFolder");
                }
            }
        }

        public string LastExportFolder
        {
            get { return _settings.LastExportFolder; }
            set
            {
                if (_settings.LastExportFolder != value)
                {
                    _settings.LastExportFolder = value;
                    OnPropertyChanged("LastExportFolder");
                }
            }
        }

        /// <summary>
        /// No range check is made here: any int, including zero or a negative one, goes to the
        /// store as given. The same holds for LenticularNumberOfFrames.
        /// </summary>
        public int AlbumThumbZoom
        {
            get { return _settings.AlbumThumbZoom; }
            set
            {
                if (_settings.AlbumThumbZoom != value)
                {
                    _settings.AlbumThumbZoom = value;
                    OnPropertyChanged("AlbumThumbZoom");
                }
            }
        }

        /// <summary>
        /// Compared by reference. AddSkipVersion edits the returned list in place and hands back
        /// the same instance, which is written and raises a change only if the store now returns a
        /// different list from the one that was edited.
        /// </summary>
        public List<string> FirmwareSkipList
        {
            get { return _settings.FirmwareSkipList; }
            set
            {
                if (_settings.FirmwareSkipList != value)
                {
                    _settings.FirmwareSkipList = value;
                    OnPropertyChanged("FirmwareSkipList");
                }
            }
        }

        /// <summary>
        /// Stored under InitiallyShowEDOF, while the event is raised under PictureStartModeEDOF, so
        /// bindings must use this name.
        /// </summary>
        public bool PictureStartModeEDOF
        {
            get { return _settings.InitiallyShowEDOF; }
            set
            {
                if (_settings.InitiallyShowEDOF != value)
                {
                    _settings.InitiallyShowEDOF = value;
                    OnPropertyChanged("PictureStartModeEDOF");
                }
            }
        }

        public bool ShowingRatings
        {
            get { return _settings.ShowingRatings; }
            set
            {
                if (_settings.ShowingRatings != value)
                {
                    _settings.ShowingRatings = value;
                    OnPropertyChanged("ShowingRatings");
                }
            }
        }

        public bool ShowingDepthScore
        {
            get { return _settings.ShowingDepthScore; }
            set
            {
                if (_settings.ShowingDepthScore != value)
                {
                    _settings.ShowingDepthScore = value;
                    OnPropertyChanged("ShowingDepthScore");
                }
            }
        }

        public bool ShowingPSIcons
        {
            get { return _settings.ShowingPSIcons; }
            set
            {
                if (_settings.ShowingPSIcons != value)
                {
                    _settings.ShowingPSIcons = value;
                    OnPropertyChanged("ShowingPSIcons");
                }
            }
        }

        public string WebAlbumsSortField
        {
            get { return _settings.WebAlbumsSortField; }
            set
            {
                if (_settings.WebAlbumsSortField != value)
                {
                    _settings.WebAlbumsSortField = value;
                    OnPropertyChanged("WebAlbumsSortField");
                }
            }
        }

        public bool WebAlbumsSortAscending
        {
            get { return _settings.WebAlbumsSortAscending; }
            set
            {
                if (_settings.WebAlbumsSortAscending != value)
                {
                    _settings.WebAlbumsSortAscending = value;
                    OnPropertyChanged("WebAlbumsSortAscending");
                }
            }
        }

        public bool EnableGPUProcessing
        {
            get { return _settings.EnableGPUProcessing; }
            set
            {
                if (_settings.EnableGPUProcessing != value)
                {
                    _settings.EnableGPUProcessing = value;
                    OnPropertyChanged("EnableGPUProcessing");
                }
            }
        }

        /// <summary>
        /// Stored under PictureQuality; the change event is raised as ViewerQuality.
        /// </summary>
        public NGPlayerQuality ViewerQuality
        {
            get { return _settings.PictureQuality; }
            set
            {
                if (_settings.PictureQuality != value)
                {
                    _settings.PictureQuality = value;
                    OnPropertyChanged("ViewerQuality");
                }
            }
        }

        /// <summary>
        /// Here != uses whatever equality AdjustmentsSaved defines; for a class without its own
        /// operator, that is a reference comparison.
        /// </summary>
        public AdjustmentsSaved AdjustmentSelections
        {
            get { return _settings.AdjustmentSelections; }
            set
            {
                if (_settings.AdjustmentSelections != value)
                {
                    _settings.AdjustmentSelections = value;
                    OnPropertyChanged("AdjustmentSelections");
                }
            }
        }

        public bool LenticularAntiAliasImages
        {
            get { return _settings.LenticularAntiAliasImages; }
            set
            {
                if (_settings.LenticularAntiAliasImages != value)
                {
                    _settings.LenticularAntiAliasImages = value;
                    OnPropertyChanged("LenticularAntiAliasImages");
                }
            }
        }

        public int LenticularNumberOfFrames
        {
            get { return _settings.LenticularNumberOfFrames; }
            set
            {
                if (_settings.LenticularNumberOfFrames != value)
                {
                    _settings.LenticularNumberOfFrames = value;
                    OnPropertyChanged("LenticularNumberOfFrames");
                }
            }
        }

        public UIExportType LastExportType
        {
            get { return _settings.LastExportType; }
            set
            {
                if (_settings.LastExportType != value)
                {
                    _settings.LastExportType = value;
                    OnPropertyChanged("LastExportType");
                }
            }
        }

        /// <summary>
        /// Paste reads back exactly these pictures and this album; the album is null when the
        /// pictures were not copied from an album view.
        /// </summary>
        public void CopyToAppClipboard(IList<IPicture> pictures, IAlbum sourceAlbum)
        {
            // Only the list reference is kept, not a copy, so later changes the caller makes to
            // that list are what readers of CopiedPics see.
            _copiedPics = pictures;
            _sourceAlbum = sourceAlbum;
            // Both events are raised after both fields are set, so a handler of either one already
            // sees the matching pictures and album.
            OnPropertyChanged("CopiedPics");
            OnPropertyChanged("SourceAlbum");
        }

        public void CopyFxDataToAppClipboard(IList<ModelBase> fxData)
        {
            // Replaces any earlier effect data. This clipboard is separate from the picture one,
            // so CopiedPics and SourceAlbum stay as they were.
            _copiedFxData = fxData;
            OnPropertyChanged("CopiedFxData");
        }

        /// <summary>
        /// The list is assigned back, because App's store hands out a new list for as long as
        /// none has been stored.
        /// </summary>
        public void UpdateRecentLibraries(string libraryPath)
        {
            var recentLibraries = RecentLibraries;
            // Remove drops the first equal entry (exact, case-sensitive), then Insert puts the
            // path at the front. For the list a, b, c, the path b gives b, a, c, and a new path d
            // gives d, a, b, c. Nothing trims the list here.
            recentLibraries.Remove(libraryPath);
            recentLibraries.Insert(0, libraryPath);
            RecentLibraries = recentLibraries;
        }

        public void ClearRecentLibraries()
        {
            var recentLibraries = RecentLibraries;
            recentLibraries.Clear();
            // The setter raises RecentLibraries even when the store hands back the same instance,
            // so views refresh after the in-place Clear.
            RecentLibraries = recentLibraries;
        }

        public void AddSkipVersion(string serialNumber, string version)
        {
            var skipList = FirmwareSkipList;
            // Entries compare exactly, so each version is kept once per camera. For serial SN1 and
            // version 2.0, the entry is SN1:2.0, and adding it twice leaves one entry.
            if (!skipList.Contains(SkipEntry(serialNumber, version)))
            {
                skipList.Add(SkipEntry(serialNumber, version));
            }
            // Goes through the setter, so the store is written when it returned a new list instead
            // of its own.
            FirmwareSkipList = skipList;
        }

        public bool ShouldSkipVersion(string serialNumber, string version)
        {
            // An exact, case-sensitive match on the joined entry, so a version skipped for one
            // serial is not skipped for any other.
            return FirmwareSkipList.Contains(SkipEntry(serialNumber, version));
        }

        public IEnumerable<string> GetSessionPaths()
        {
            var paths = new List<string>();
            // With no Libraries collection yet, the result is an empty list, not null.
            if (_libraries != null)
            {
                foreach (ILibrary library in _libraries)
                {
                    // Blank or whitespace paths are left out and duplicates are kept once, in
                    // library order. For example, paths A, blank, A, B give A, B. The check is
                    // case-sensitive, so two paths that differ only in case are both kept.
                    if (!string.IsNullOrWhiteSpace(library.Path) && !paths.Contains(library.Path))
                    {
                        paths.Add(library.Path);
                    }
                }
            }
            return paths;
        }

        /// <summary>
        /// One skipped firmware version of one camera, as kept in FirmwareSkipList.
        /// </summary>
        private static string SkipEntry(string serialNumber, string version)
        {
            // Serial first, then version, joined by a colon. AddSkipVersion and ShouldSkipVersion
            // both build their keys here, so they use the same format.
            return serialNumber + ":" + version;
        }
    }
}
