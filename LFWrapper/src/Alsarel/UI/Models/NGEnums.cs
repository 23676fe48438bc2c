/*
 * Enumerations shared by the UI models, covering operation states, notification kinds, and
 * picture, camera and sharing options. No member is given an explicit value, so each member's
 * number is its position counted from 0. That number is what gets stored: the library file writes
 * NGPictureListSortOrder and NGAnimationEffect members as integers, and view-parameter settings of
 * enum type pass through ViewParameterValues as doubles. Reordering or inserting members therefore
 * changes the meaning of values already saved.
 */
namespace Alsarel.UI.Models
{
    /// <summary>
    /// Done is the one finished state that callers wait for.
    /// </summary>
    public enum NGOperationState
    {
        /// <summary>
        /// Running is 0, the value of a field of this type that was never set.
        /// </summary>
        Running,
        Paused,
        Done
    }

    /// <summary>
    /// None is 0, so an unset description type reads as None.
    /// </summary>
    public enum NGOperationDescriptionType
    {
        None,
        ApplyAdjustment,
        ApplyAdjustmentInPlayer,
        ApplyCropInPlayer,
        ApplyPostFilter,
        ApplyPostFilterInPlayer,
        BackupCameraLibrary,
        CompressCameraDemodPictures,
        CreateCameraLibrary,
        DeleteCameraPictures,
        ExportCalibrationData,
        ExportDepthMap,
        ExportLenticularData,
        ExportMovieFromLfp,
        ExportRawLfpPicture,
        ExportRefocusSliceToJPEG,
        ExportStackLfpPicture,
        ExportStillImage,
        GenerateAccelerationStack,
        GenerateCameraDemodSha1s,
        GenerateLowQualityStack,
        GenerateParallax,
        GenerateThumbnail,
        ImportCalibrationData,
        ImportDepthMap,
        ImportDirectory,
        ImportFromCamera,
        PackageStackLfpForUpload,
        PreprocessForPhotoshop,
        RemoveParallax,
        Rotate90,
        UpgradeCamera,
        UpgradeCameraBackup,
        UpgradeCameraInstall,
        UpgradeCameraReboot,
        UpgradeCameraRestore,
        UploadCameraDemod,
        UploadPicturesBatch,
        _GlycerineLibraryMigration
    }

    public enum NGOperationError
    {
        None,
        UserLoginError,
        FacebookLoginError
    }

    public enum NGOperationDataKey
    {
        PictureID,
        FilterName,
        SourcePath
    }

    /// <summary>
    /// The special picture lists of a library; the names from All to Unprocessed are also parsed
    /// from the filter strings of the library panel.
    /// </summary>
    public enum NGPictureListFilter
    {
        /// <summary>
        /// Counting from All at 0, Unprocessed is 7, so the parsed names cover the values 0 through
        /// 7.
        /// </summary>
        All,
        PerspectiveShiftExists,
        LastImported,
        Flagged,
        Rejected,
        LastWeek,
        LastMonth,
        Unprocessed,
        Approved,
        Recents,
        NGPictureListFilterOriginalsFirst
    }

    public enum NGPictureListSortOrder
    {
        /// <summary>
        /// Manual is 0, so an AlbumRecord whose SortOrder is never assigned, or is read from a file
        /// without that field, holds Manual.
        /// </summary>
        Manual,
        CaptureDateAscending,
        CaptureDateDescending,
        RatingAscending,
        RatingDescending,
        DateDescending,
        ImportDateDescending,
        ByCreationDateAcending,
        ByCreationDateDescending,
        ByTitleAcending,
        ByTitleDescending
    }

    public enum NGWhiteBalanceMode
    {
        /// <summary>
        /// AsShot is 0 and so the default; NGWhiteBalanceModeInvalid is the last member, 9.
        /// </summary>
        AsShot,
        Auto,
        Daylight,
        Cloudy,
        Shade,
        Tungsten,
        Fluorescent,
        Flash,
        Custom,
        NGWhiteBalanceModeInvalid
    }

    public enum NGPlaylistItemTransition
    {
        Cut,
        Crossfade,
        FadeIn,
        FadeOut,
        SlideLeft,
        SlideRight
    }

    /// <summary>
    /// kNone is the basic effect and kNonePS the basic effect with perspective shift.
    /// </summary>
    public enum NGAnimationEffect
    {
        /// <summary>
        /// kNone is 0, the effect an AnimationFrameRecord holds until one is set; each frame's
        /// effect is saved by its number, so kWiggle is stored as 17.
        /// </summary>
        kNone,
        kNonePS,
        kAuto,
        kReveal,
        kIsolate,
        kSnapFocus,
        kSnapFocusPanZoom,
        kLookAroundFgObj,
        kFocusSweepCombo,
        kPowerFocus,
        kPowerFocusPanZoom,
        kPowerPan,
        kPowerPanZoom,
        kRotate,
        kSnapPan,
        kSnapPanZoom,
        kTiltShiftSeparate,
        kWiggle
    }

    public enum NGNotificationTypeId
    {
        /// <summary>
        /// GeneralError is 0, the value of an unset notification type.
        /// </summary>
        GeneralError,
        AlsarelDesktopInitInsufficientDiskSpace,
        CameraConnectionFailure,
        ExportAnimationMovieFailure,
        ExportDepthMapFailure,
        ExportRawLfpFailure,
        ExportRefocusSliceToJpegFailure,
        ExportStackLfpFailure,
        ExportStillImageFailure,
        FirmwareUpdateAvailable,
        FirmwareUpdateDownloadFailed,
        FirmwareUpdateFailureLowBattery,
        FirmwareUpdateFailureNoInternet,
        FirmwareUpdateGeneralFailure,
        FirmwareUpdateRequired,
        FtuLivingFiltersDemonstration,
        FtuPerspectiveShiftDemonstration,
        FtuPictureImportAlbumCreation,
        FtuPictureImportDeletion,
        ImportFailedInsufficientDiskSpace,
        ImportFailedStackNotDecodable,
        ImportPerspectiveMapFailure,
        LibraryCorruption,
        LibraryWriteFailure,
        PictureImportComplete,
        PictureImportFailure,
        ProcessingFailure,
        SharePictureComplete,
        SoftwareUpdateAvailable,
        SoftwareUpdateFailureNoInternet,
        SoftwareUpdateRequiredGeneral,
        SoftwareUpdateRequiredNewerLibrary,
        UnsupportedFirmware,
        Upload4kProxyContentCompleted,
        Upload4kProxyContentCompleted3rdParty
    }

    public enum NGNotificationDataKey
    {
        Count,
        ImageCount,
        ItemCount,
        WebUrl
    }

    public enum NGUsbCameraColor
    {
        /// <summary>
        /// DefaultColor is 0; the named colors follow from 1 to 6.
        /// </summary>
        DefaultColor,
        BLUE,
        GREEN,
        GRAPHITE,
        ORANGE,
        PINK,
        RED
    }

    public enum NGUsbCameraType
    {
        /// <summary>
        /// The single member is 0, so it is also the default value.
        /// </summary>
        ILLUM_V1_GEN_1
    }

    public enum NGUsbCameraState
    {
        NGUsbCameraStateNormal,
        NGUsbCameraStateTransfer
    }

    public enum NGFacebookContentType
    {
        /// <summary>
        /// None is 0, the value NGPostParams.FBPostType holds until it is set.
        /// </summary>
        None,
        PHOTO,
        Video,
        LYFURL,
        NativeFormat,
        Ngfbct_album,
        Ngfbct_batch
    }

    public enum NGFiveHundredPxContentType
    {
        /// <summary>
        /// PHOTO is 0, so an NGPostParams whose FiveHundredPxPostType is never set holds PHOTO.
        /// </summary>
        PHOTO,
        ThumbnailAndText,
        Ng500pxct_batch
    }

    public enum NGPictureCameraModel
    {
        Unknown,
        Firefly,
        NGPictureCameraModelOther
    }

    public enum NGPictureCameraMode
    {
        Undefined,
        Everyday,
        Creative,
        ProgramExposure,
        IsoPriorityExposure,
        ShutterPriorityExposure,
        ManualExposure
    }

    public enum NGPictureDepthQuality
    {
        /// <summary>
        /// unknown is 0, the default.
        /// </summary>
        unknown,
        low,
        medium,
        excellent
    }

    /// <summary>
    /// Pictures taken through an external pairing need reprocessing once their camera is paired.
    /// </summary>
    public enum NGPictureDemodMode
    {
        NGPictureDemodModeNone,
        NGPictureDemodModeExternalPairingPassthrough
    }

    /// <summary>
    /// Has no members: its default is 0, which has no name, and ToString on it gives "0".
    /// </summary>
    public enum NGCameraWhiteBalanceMode
    {
    }

    /// <summary>
    /// Also empty, so every value of it, 0 included, is unnamed.
    /// </summary>
    public enum NGCameraWhiteBalancePreset
    {
    }

    /// <summary>
    /// What a path holds as seen by this version: kLibCompatible opens as it is.
    /// </summary>
    public enum NGVersionCompatibility
    {
        kLibCompatible,
        kLibInvalidLibrary,
        kLibSoftwareUpdateRequired,
        kLibNotALibrary,
        kLibCorrupt,
        kLibRecoverable
    }
}
