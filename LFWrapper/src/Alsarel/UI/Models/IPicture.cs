/*
 * A picture in a library: identity and file names, editable text, flag, visibility and rating
 * fields, read-only capture metadata, stack and depth-map indicators, white balance values, view
 * parameters and an animation. Operations reports work on the picture as IOperationStatus items,
 * and IAnimation exposes a Picture property of this type.
 */
using System;
using System.ComponentModel;
using System.Windows.Media.Imaging;

namespace Alsarel.UI.Models {
    public interface IPicture : INotifyPropertyChanged {
        string Id { get; }
        string Name { get; set; }
        string OriginalName { get; }
        string Caption { get; set; }
        string WebCaption { get; set; }
        string WebTitle { get; set; }
        string LFR { get; }
        string StackLFP { get; }
        string ThumbName { get; }
        string DepthMap { get; }
        string EDOFPreview { get; }
        string Folder { get; }
        string Path { get; }
        DateTime CaptureDate { get; }
        bool FlagStatus { get; set; }
        bool IsVisible { get; set; }
        /// <summary>
        /// Declared as sbyte, so a rating ranges from -128 to 127, negative values included.
        /// </summary>
        sbyte Rating { get; set; }
        int Iso { get; }
        NGPictureDepthQuality DepthQuality { get; }
        float DepthScore { get; }
        float ShutterSpeed { get; }
        float AspectRatio { get; }
        float FocalLength { get; }
        NGPictureImageSize OriginalImageSize { get; }
        NGPictureImageSize CroppedImageSize { get; }
        NGPictureCameraModel CameraModel { get; }
        NGPictureCameraMode CameraMode { get; }
        bool IsInternalNeutralDensityUsed { get; }
        bool HasRefocusStack { get; }
        bool HasPerspectiveStack { get; }
        bool HasWarpStack { get; }
        bool HasPendingWarpStack { get; }
        bool HasCustomDepthMap { get; }
        /// <summary>
        /// CameraOrientation is a read-only int, while Rotation is a settable float and Rotate90
        /// turns the picture in quarter steps.
        /// </summary>
        int CameraOrientation { get; }
        float Rotation { get; set; }
        IOperationStatusCollection Operations { get; }
        string PostFilterName { get; }
        /// <summary>
        /// The formatted values sit beside the raw Iso, ShutterSpeed and FocalLength floats: ISO
        /// and focal length as ints, shutter speed as its own type.
        /// </summary>
        int FormattedIso { get; }
        NGPictureFormattedShutterSpeed FormattedShutterSpeed { get; }
        int FormattedFocalLength { get; }
        float Exposure { get; }
        bool IsBroken { get; }
        bool IsReadOnly { get; }
        bool CanBeAdjusted { get; }
        string RawLfpJson { get; }
        IViewParameters ViewParameters { get; set; }        // view parameters
        IAnimation Animation { get;  }

        /// <summary>
        /// As-shot and auto white balance pairs are settable, while the camera mode and preset
        /// below are read-only.
        /// </summary>
        int AsShotWhiteBalanceTemperature { get; set; }
        int AsShotWhiteBalanceTint { get; set; }
        int AutoWhiteBalanceTemperature { get; set; }
        int AutoWhiteBalanceTint { get; set; }
        NGCameraWhiteBalanceMode CameraWhiteBalanceMode { get; }
        NGCameraWhiteBalancePreset CameraWhiteBalancePreset { get; }
        NGPictureDemodMode DemodMode { get; }
        string CameraSerialNumber { get; }

        NG.NGLfpFlashMetadata FlashMetadata { get; }

        /// <summary>
        /// Returns a bool so the caller can tell whether removal took place.
        /// </summary>
        bool RemoveFromLibrary();
        void GenerateThumbnail();
        void Rotate90(bool clockwise);
        void ResetAnimation();

        void SetViewParameterVersion(int version);

        /// <summary>
        /// DepthMap gives a string, whereas this call returns the depth map as a WPF BitmapSource.
        /// </summary>
        BitmapSource LoadDepthMap();

        /// <summary>
        /// Duplicate a picture.
        /// </summary>
        /// <returns>A new instance of the picture.</returns>
        IPicture Duplicate();
    }
}
