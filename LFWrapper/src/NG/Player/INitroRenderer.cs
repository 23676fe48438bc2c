/*
 * Declares the player a view drives: settings and status, with INotifyPropertyChanged to report
 * changes; drawing into a native surface; loading and adjusting a picture; mouse input in two
 * coordinate forms; animation, slideshow and depth-effect editing. Several calls come paired, such
 * as BeginAdjusting/EndAdjusting and EnterDfxMode/ExitDfxMode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Imaging;
using Alsarel.UI;
using Alsarel.UI.Models;

namespace NG.Player
{
    /// <summary>
    /// Draws the loaded picture into the surface the view hands it and turns mouse input into
    /// changes of the view. Coordinates passed to the Normalized calls run from 0 to 1.
    /// </summary>
    public interface INitroRenderer : INotifyPropertyChanged
    {
        IViewParameters ViewParameters { get; set; }
        /// <summary>
        /// Mode and the three members below take the enums in NGPlayerTypes; Quality, for one, is
        /// NGQualityPreview or High, and StereoMode is kOff, kAnaglyph or kSXS.
        /// </summary>
        NGPlayerMode Mode { get; set; }
        NGPlayerQuality Quality { get; set; }
        NGStereoMode StereoMode { get; set; }
        float StereoBaselineLength { get; set; }
        float Zoom { get; set; }
        /// <summary>
        /// These members are read-only: overscan, busy state and readiness come from the renderer
        /// and are not set by the view.
        /// </summary>
        float OverscanX { get; }
        float OverscanY { get; }
        bool IsBusy { get; }
        bool ReadyToBeAdjusted { get; }
        float CurrentAnimationTime { get; set; }
        bool IsSlideshowPlaying { get; }
        IPicture CurrentSlideshowPicture { get; }
        NGDepthMapMode DepthMapMode { get; set; }
        float DepthMapOpacity { get; set; }
        NGPlayerRegionOfInterestMode RegionOfInterestMode { get; set; }
        BitmapSource RegionOfInterestImage { get; }
        IHistogramCollection HistogramCollection { get; }

        /// <summary>
        /// Native handles cross this boundary as IntPtr; Render reports its outcome as an int whose
        /// meaning the interface leaves open.
        /// </summary>
        IntPtr GetDevice();
        int Render(IntPtr surface, int width, int height);
        bool UpdateFrame(int width, int height);
        void MarkDirty();
        void ResetCachedMainSurfaces();
        double GetCopyScreenGpuTime();
        void SetFullScreenMode(bool fullScreen);
        void SetTargetColorspaceFile(string profilePath);

        void LoadPicture(IPicture picture);
        void OnDisplayedPictureClose();
        void ToggleEdof();
        void BeginAdjusting();
        void EndAdjusting();
        void RevertToOriginal();
        void ComputeCrop();
        void AutoTilt(NGAutoTiltMode mode);
        void AutoToneMap();
        Rect GetViewportRect();
        Point ToModelCoordinates(Point viewportPoint);

        /// <summary>
        /// These six calls take coordinates with no range fixed here; each has a Normalized twin
        /// below that takes the same arguments in 0 to 1.
        /// </summary>
        void MouseDown(double x, double y, bool leftButton);
        void MouseUp(double x, double y, bool leftButton);
        void MouseMove(double x, double y);
        void MouseDrag(double x, double y);
        void MousePan(double x, double y);
        void MouseWheel(double x, double y, int modifiers, double delta);
        void MouseDownNormalized(double x, double y, bool leftButton);
        void MouseUpNormalized(double x, double y, bool leftButton);
        void MouseMoveNormalized(double x, double y);
        void MouseDragNormalized(double x, double y);
        void MousePanNormalized(double x, double y);
        void MouseWheelNormalized(double x, double y, int modifiers, double delta);

        void PlayAnimation();
        void PauseAnimation();
        bool IsPlayingAnimation();
        void PlaySlideshow(IList<IPicture> pictures);
        void StopSlideshow();

        void EnterDfxMode();
        void ExitDfxMode();
        void BeginDfxAdjusting();
        void EndDfxAdjusting();
        /// <summary>
        /// There are two overloads: by container index alone, or by container index and a
        /// depth-effect filter, the same pair that SetDfxSolo takes.
        /// </summary>
        void SelectDfxNode(int containerIndex);
        void SelectDfxNode(int containerIndex, IDepthFxData filter);
        void ClearDfxSelection();
        void SetDfxSolo(int containerIndex, IDepthFxData filter);
        void SetDfxOutputMode(NGPlayerDepthFxOutputMode mode);
    }
}
