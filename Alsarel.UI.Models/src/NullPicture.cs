/*
 * Stands in for a picture that has no data behind it. It answers only a few reads: a fixed
 * missing-thumbnail address, a rotation of zero and a null animation. Every other property
 * accessor and method throws NotImplementedException, including setters and actions such as
 * rotating or removing from the library. A caller therefore has to recognise the type before doing
 * anything beyond those reads. PropertyChanged is declared for binding and is raised only through
 * OnPropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows.Media.Imaging;
using NG;

namespace Alsarel.UI.Models
{
    /// <summary>
    /// Placeholder IPicture. Nearly every member throws NotImplementedException. Only ThumbName,
    /// the Rotation getter, LoadAnimation and PropertyChanged work, so callers must detect this
    /// type before touching anything else.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Instantiated implicitly by the PictureFactory")]
    public class NullPicture : IPicture, INotifyPropertyChanged
    {
        /// <summary>
        /// Throws on every read; there is no fallback value.
        /// </summary>
        public float AspectRatio { get { throw new NotImplementedException(); } }
        /// <summary>
        /// Camera capture details, like the other read-only metadata below, have no value on the
        /// placeholder, and reading any of them throws NotImplementedException.
        /// </summary>
        public NGPictureCameraMode CameraMode { get { throw new NotImplementedException(); } }
        public NGPictureCameraModel CameraModel { get { throw new NotImplementedException(); } }
        public int CameraOrientation { get { throw new NotImplementedException(); } }
        /// <summary>
        /// Both accessors throw, so writes fail as well as reads.
        /// </summary>
        public string Caption { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        /// <summary>
        /// The web caption and title setters throw too, so code that edits text for sharing must
        /// skip this type before assigning.
        /// </summary>
        public string WebCaption { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public string WebTitle { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public DateTime CaptureDate { get { throw new NotImplementedException(); } }
        public NGPictureDepthQuality DepthQuality { get { throw new NotImplementedException(); } }
        public float DepthScore { get { throw new NotImplementedException(); } }
        /// <summary>
        /// Flag status is writable in the interface, but both accessors throw here, so toggling a
        /// flag on a placeholder fails with an exception rather than being ignored.
        /// </summary>
        public bool FlagStatus { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public float FocalLength { get { throw new NotImplementedException(); } }
        public string Folder { get { throw new NotImplementedException(); } }
        public int FormattedFocalLength { get { throw new NotImplementedException(); } }
        public float Exposure { get { throw new NotImplementedException(); } }
        public int FormattedIso { get { throw new NotImplementedException(); } }
        public NGPictureFormattedShutterSpeed FormattedShutterSpeed { get { throw new NotImplementedException(); } }
        /// <summary>
        /// Methods throw as well rather than acting as no-ops.
        /// </summary>
        public void GenerateThumbnail() { throw new NotImplementedException(); }
        /// <summary>
        /// The stack checks throw instead of returning false, so a caller cannot use them to
        /// conclude that no edit stack exists.
        /// </summary>
        public bool HasPendingWarpStack { get { throw new NotImplementedException(); } }
        public bool HasPerspectiveStack { get { throw new NotImplementedException(); } }
        public bool HasRefocusStack { get { throw new NotImplementedException(); } }
        public bool HasWarpStack { get { throw new NotImplementedException(); } }
        public bool HasCustomDepthMap { get { throw new NotImplementedException(); } }
        /// <summary>
        /// Id throws, so a placeholder cannot be looked up or keyed in a dictionary through this
        /// property.
        /// </summary>
        public string Id { get { throw new NotImplementedException(); } }
        public NGPictureImageSize OriginalImageSize { get { throw new NotImplementedException(); } }
        public NGPictureImageSize CroppedImageSize { get { throw new NotImplementedException(); } }
        /// <summary>
        /// IsBroken and IsReadOnly throw as well, so even status checks need the type test first.
        /// </summary>
        public bool IsBroken { get { throw new NotImplementedException(); } }
        public bool IsReadOnly { get { throw new NotImplementedException(); } }
        public bool CanBeAdjusted { get { throw new NotImplementedException(); } }
        public string RawLfpJson { get { throw new NotImplementedException(); } }
        public bool IsInternalNeutralDensityUsed { get { throw new NotImplementedException(); } }
        /// <summary>
        /// Visibility can be neither read nor set, so a filter that sets IsVisible on each picture
        /// throws when it reaches a placeholder.
        /// </summary>
        public bool IsVisible { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public int Iso { get { throw new NotImplementedException(); } }
        /// <summary>
        /// Name and OriginalName throw on read, so sorting or labelling a list by name fails once
        /// the list holds this type.
        /// </summary>
        public string Name { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public string OriginalName { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        /// <summary>
        /// Operations throws instead of giving an empty collection, so code that checks pending
        /// operations cannot iterate it.
        /// </summary>
        public IOperationStatusCollection Operations { get { throw new NotImplementedException(); } }
        public string Path { get { throw new NotImplementedException(); } }
        public string PostFilterName { get { throw new NotImplementedException(); } }
        /// <summary>
        /// Rating throws on read and on write, so rating filters have to exclude the placeholder.
        /// </summary>
        public sbyte Rating { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        /// <summary>
        /// Throws instead of returning false.
        /// </summary>
        public bool RemoveFromLibrary() { throw new NotImplementedException(); }
        /// <summary>
        /// Rotate90 throws, so a quarter turn can never move the zero reported by the Rotation
        /// getter.
        /// </summary>
        public void Rotate90(bool clockwise) { throw new NotImplementedException(); }
        /// <summary>
        /// The getter returns 0 so rotation can be read on the placeholder; the setter still
        /// throws.
        /// </summary>
        public float Rotation { get { return 0f; } set { throw new NotImplementedException(); } }
        public float ShutterSpeed { get { throw new NotImplementedException(); } }
        public string LFR { get { throw new NotImplementedException(); } }

        /// <summary>
        /// StackLFP throws like LFR and Path, so no file path of any kind can be read from the
        /// placeholder.
        /// </summary>
        public string StackLFP { get { throw new NotImplementedException(); } }

        /// <summary>
        /// Pack URI into the application's own resources. Images/missingthumbnail.png must be built
        /// into the entry assembly as a resource, or loading this thumbnail fails.
        /// </summary>
        public string ThumbName { get { return "pack://application:,,,/Images/missingthumbnail.png"; } }

        /// <summary>
        /// The depth map path throws, and LoadDepthMap below throws as well, so depth display gets
        /// no data by either route.
        /// </summary>
        public string DepthMap {
            [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Must be implemented by interface.")]
            get { throw new NotImplementedException(); }
        }
        public string EDOFPreview {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// View parameters throw on both accessors, and SetViewParameterVersion throws too, so view
        /// state can neither be stored on nor restored from the placeholder.
        /// </summary>
        public IViewParameters ViewParameters
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// All four white-balance values throw in both directions, so there is no as-shot or
        /// automatic temperature or tint to show or edit.
        /// </summary>
        public int AsShotWhiteBalanceTemperature
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public int AsShotWhiteBalanceTint
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public int AutoWhiteBalanceTemperature
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public int AutoWhiteBalanceTint
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// The Animation property throws, unlike LoadAnimation, which returns null, so code that
        /// asks a placeholder for an animation must use LoadAnimation and handle null.
        /// </summary>
        public IAnimation Animation
        {
            get
            {
                throw new NotImplementedException();
            }

            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// White-balance mode and preset throw along with the other camera settings.
        /// </summary>
        public NGCameraWhiteBalanceMode CameraWhiteBalanceMode
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public NGCameraWhiteBalancePreset CameraWhiteBalancePreset
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Returns null instead of throwing, so callers must check the result.
        /// </summary>
        public IAnimation LoadAnimation() { return null; }
        /// <summary>
        /// ResetAnimation throws even though LoadAnimation reports that there is no animation by
        /// returning null.
        /// </summary>
        public void ResetAnimation() { throw new NotImplementedException(); }

        public void SetViewParameterVersion(int version) {throw new NotImplementedException();}
        
        /// <summary>
        /// Handlers can subscribe as on any picture; the event itself is raised only from
        /// OnPropertyChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When propName is omitted, CallerMemberName fills it with the calling member's name.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName]string propName = null)
        {
            // Copying the delegate first means an unsubscribe between the check and the call
            // cannot leave a null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                // If a caller passes null explicitly, WPF bindings treat the event as a change to
                // every property of this object.
                handler(this, new PropertyChangedEventArgs(propName));
            }
        }

        /// <summary>
        /// The camera serial number and demodulation mode throw like the other capture metadata.
        /// </summary>
        public string CameraSerialNumber
        {
            get { throw new NotImplementedException(); }
        }

        public NGPictureDemodMode DemodMode
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// LoadDepthMap throws rather than returning null, unlike LoadAnimation, so depth loading
        /// needs the type check first.
        /// </summary>
        public BitmapSource LoadDepthMap()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Flash metadata throws, so the placeholder has no flash record to report.
        /// </summary>
        public NGLfpFlashMetadata FlashMetadata
        {
            get { throw new NotImplementedException(); }
        }

        #region IPicture Members


        /// <summary>
        /// Throws rather than reporting false.
        /// </summary>
        public bool AutoToneMap()
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// Throws, so this placeholder cannot be duplicated.
        /// </summary>
        public IPicture Duplicate()
        {
            throw new NotImplementedException();
        }
    }
}
