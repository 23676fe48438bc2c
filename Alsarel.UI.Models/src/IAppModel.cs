using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using Alsarel.UI.Common;
using LFWrapper;
using NG.Player;

namespace Alsarel.UI.Models
{
    /// <summary>
    /// The application state shared by every window: one instance for the whole app. The user
    /// settings among its properties are read and written through the settings store App keeps.
    /// </summary>
    public interface IAppModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The browser windows; index 0 is the main shell. OpenWindows also holds album windows.
        /// </summary>
        IList<Window> AppWindows { get; }
        IList<Window> OpenWindows { get; }
        object ActiveWindow { get; set; }
        object StartupView { get; set; }

        IApp CurrentAppInstance { get; set; }
        IObservableNativeCollection<ILibrary> Libraries { get; set; }
        IObservableNativeCollection<IUsbCamera> Devices { get; set; }
        bool DevicesConnected { get; set; }
        bool UserCheckingForUpdates { get; set; }

        /// <summary>
        /// The web service's library; a NullServerLibrary while there is no connection.
        /// </summary>
        IServerLibrary ServerLibrary { get; set; }
        ObservableCollection<string> ServerEndpointList { get; set; }
        string SelectedEndpoint { get; set; }
        bool LoggedIn { get; set; }
        string AvatarURL { get; set; }
        string FacebookToken { get; set; }
        string Token500px { get; set; }
        string TokenSecret500px { get; set; }
        ObservableCollection<IWebAlbum> WebAlbums { get; set; }

        /// <summary>
        /// The app clipboard: the copied pictures with the album they came from, the copied
        /// adjustments and the copied depth-effect data.
        /// </summary>
        IList<IPicture> CopiedPics { get; }
        IAlbum SourceAlbum { get; }
        AdjustmentPreset CopiedPreset { get; set; }
        IList<ModelBase> CopiedFxData { get; }
        ObservableCollection<DFXPreset> DFXPresets { get; set; }

        // User settings
        string LastLibraryPath { get; set; }
        ObservableCollection<string> RecentLibraries { get; set; }
        string AuthenticationToken { get; set; }
        byte[] AvatarData { get; set; }
        bool MakePostPublic { get; set; }
        bool ShareToFacebook { get; set; }
        NGPictureListSortOrder FilteredAlbumSortOrder { get; set; }
        NGPictureListSortOrder AllAlbumsSortOrder { get; set; }
        bool IsNewFilterOn { get; set; }
        bool DeletePicturesAfterImport { get; set; }
        bool ProcessPicturesAfterImport { get; set; }
        bool AutoCheckForCameraUpdate { get; set; }
        bool AutoCheckForSoftwareUpdate { get; set; }
        bool IsFTU { get; set; }
        string LastImportFolder { get; set; }
        string LastOpenLibraryFolder { get; set; }
        string LastExportFolder { get; set; }
        int AlbumThumbZoom { get; set; }
        List<string> FirmwareSkipList { get; set; }
        bool PictureStartModeEDOF { get; set; }
        bool ShowingRatings { get; set; }
        bool ShowingDepthScore { get; set; }
        bool ShowingPSIcons { get; set; }
        string WebAlbumsSortField { get; set; }
        bool WebAlbumsSortAscending { get; set; }
        bool EnableGPUProcessing { get; set; }
        NGPlayerQuality ViewerQuality { get; set; }
        AdjustmentsSaved AdjustmentSelections { get; set; }
        bool LenticularAntiAliasImages { get; set; }
        int LenticularNumberOfFrames { get; set; }
        UIExportType LastExportType { get; set; }

        void CopyToAppClipboard(IList<IPicture> pictures, IAlbum sourceAlbum);
        void CopyFxDataToAppClipboard(IList<ModelBase> fxData);
        /// <summary>
        /// Puts the library first in RecentLibraries.
        /// </summary>
        void UpdateRecentLibraries(string libraryPath);
        void ClearRecentLibraries();
        void AddSkipVersion(string serialNumber, string version);
        bool ShouldSkipVersion(string serialNumber, string version);
        /// <summary>
        /// The folders of the libraries opened in this session.
        /// </summary>
        IEnumerable<string> GetSessionPaths();
    }
}
