/*
 * Holds the same 31 values as the user settings block of IAppModel, one property each with
 * matching types; three of them go by other names there, noted below.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using NG.Player;

namespace Alsarel.UI.Models
{
    /// <summary>
    /// The user settings that App keeps in its settings store (App.AppSettings, under App's names)
    /// and that AppModel reads and writes.
    /// </summary>
    public interface IAppSettings
    {
        string LastLibraryPath { get; set; }
        /// <summary>
        /// IAppModel exposes this token as AuthenticationToken.
        /// </summary>
        string AuthToken { get; set; }
        bool MakePostPublic { get; set; }
        bool ShareToFacebook { get; set; }
        /// <summary>
        /// IAppModel.UpdateRecentLibraries keeps the newest library path first in this list.
        /// </summary>
        ObservableCollection<string> RecentLibraries { get; set; }
        byte[] AvatarData { get; set; }
        NGPictureListSortOrder FilteredAlbumSortOrder { get; set; }
        NGPictureListSortOrder AllAlbumsSortOrder { get; set; }
        bool IsNewFilterOn { get; set; }
        bool DeletePicturesAfterImport { get; set; }
        bool ProcessPicturesAfterImport { get; set; }
        bool AutoCheckForSoftwareUpdate { get; set; }
        bool AutoCheckForCameraUpdate { get; set; }
        bool IsFTU { get; set; }
        string LastImportFolder { get; set; }
        string LastOpenLibraryFolder { get; set; }
        /// <summary>
        /// GridExports opens its save and folder dialogs at the app model's LastExportFolder and
        /// updates it after each confirmed export.
        /// </summary>
        string LastExportFolder { get; set; }
        int AlbumThumbZoom { get; set; }
        List<string> FirmwareSkipList { get; set; }
        /// <summary>
        /// Named PictureStartModeEDOF in IAppModel.
        /// </summary>
        bool InitiallyShowEDOF { get; set; }
        bool ShowingRatings { get; set; }
        bool ShowingDepthScore { get; set; }
        bool ShowingPSIcons { get; set; }
        string WebAlbumsSortField { get; set; }
        bool WebAlbumsSortAscending { get; set; }
        bool EnableGPUProcessing { get; set; }
        /// <summary>
        /// Named ViewerQuality in IAppModel.
        /// </summary>
        NGPlayerQuality PictureQuality { get; set; }
        /// <summary>
        /// Saved as XML; AdjustmentsSaved counts its public bool properties by reflection, so
        /// adding one changes that count.
        /// </summary>
        AdjustmentsSaved AdjustmentSelections { get; set; }
        bool LenticularAntiAliasImages { get; set; }
        int LenticularNumberOfFrames { get; set; }
        UIExportType LastExportType { get; set; }
    }
}
