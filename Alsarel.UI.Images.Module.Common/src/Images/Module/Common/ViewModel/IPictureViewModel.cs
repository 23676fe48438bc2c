/*
 * Central view model contract for showing one picture. It holds the picture view, the current
 * picture and frame, and the player's stereo mode, and the timeline, both overlays and the
 * full-screen view model all take it. Pointer input arrives through the Mouse methods, and preview
 * modes are entered and exited in matching pairs. View parameters change through whole-set
 * updates, single setter delegates, saved delegate lists, or a revert.
 */
#region using directives


using System.Collections.Generic;
using System.ComponentModel;
using Alsarel.UI.Common;
using Alsarel.UI.Images.Module.Common.View;
using NG.Player;
using Alsarel.UI.Models;

#endregion

namespace Alsarel.UI.Images.Module.Common.ViewModel
{
    /// <summary>
    /// Extends INotifyPropertyChanged, so views bound to it can observe changes to its properties.
    /// </summary>
    public interface IPictureViewModel : INotifyPropertyChanged
    {
        IPictureView View { get; set; }
        IPicture CurrentPicture { get; set; }
        IAnimationFrame CurrentFrame { get; set; }

        /// <summary>
        /// This is the context under which our ViewModel lives.  Used when duplicating to new windows.
        /// </summary>
        object MyContext { get; set; }

        bool IsBusy { get; set; }

        /// <unused>Not used Currently but for duplicate picture viewer windows</unused>
        object ParentContext { get; set; }

        bool ShowingFilmstrip { get; set; }
        /// <summary>
        /// Full-screen state spans three members: whether full screen is showing, which screen
        /// index it uses, and the full-screen view model, whose Show3DView overload takes this view
        /// model.
        /// </summary>
        bool ShowingFullscreen { get; set; }
        int FullscreenScreen { get; set; }
        IFullscreen3DViewModel FullscreenVM { get; set; }
        NGStereoMode PlayerMode { get; set; }
        bool ShowCaption { get; set; }
        /// <summary>
        /// Overlay display flag to show the user the sharing panel
        /// </summary>
        bool ShowSharePicker { get; set; }

        void ApplyFilter(string filterName);
        bool IsShowingPicture { get; }
        void ShowPicture(IPicture pic);
        void ClosePicture();
        AppCommand<object> CommitColorPickerCommand { get; set; }
        void MouseUp(double normX, double normY);
        void MouseDown(double normX, double normY);
        void MouseMove(double normX, double normY);
        void MouseDrag(double normX, double normY);
        void MouseWheel(double normX, double normY, double delta);
        void MousePan(double normX, double normY);
        /// <summary>
        /// The full-screen view model declares the same method, so both sides can be given one mode
        /// to align on.
        /// </summary>
        void SyncPlayerModes(NGStereoMode PlayerMode);
        void ExitMode();
        /// <summary>
        /// These six preview methods match the picture view's methods of the same names, one Enter
        /// and one Exit per mode.
        /// </summary>
        void EnterPreviewMode();
        void ExitPreviewMode();
        void EnterCpuPreviewMode();
        void ExitCpuPreviewMode();
        void EnterVirtualCameraPreviewMode();
        void ExitVirtualCameraPreviewMode();
        /// <summary>
        /// Begin and End bracket a depth effect adjustment, in the same way that StartAdjusting and
        /// EndAdjusting bracket one on IDepthFXSession.
        /// </summary>
        void BeginDfxAdjusting();
        void EndDfxAdjusting();
        /// <summary>
        /// Takes a container index together with the IDepthFxData filter inside that container.
        /// </summary>
        void SoloData(int containerIndex, IDepthFxData filter);
        PickerMode DepthPickerMode { get; set; }
        PictureMode PictureMode { get; set; }
        
        /// <unused>Future C3 feature</unused>
        ICropViewModel CropVM { get; set; }
        IDepthEditorViewModel DepthMapEditorVM { get; set; }

        /// <unused>Future C3 feature</unused>
        float PlayheadPosition { get; set; }
        /// <unused>Future C3 feature</unused>
        float AnimationDuration { get; set; }
        /// <unused>Future C3 feature</unused>
        void AddKeyframe(double timelinePositionSeconds);

        /// <unused>Future C3 feature</unused>
        void UpdateAnimation();

        /// <unused>Future C3 feature</unused>
        void StartAnimation();

        /// <unused>Future C3 feature</unused>
        void DeleteCurrentKeyframe();

        /// <summary>
        /// Same four view-parameter methods as the picture view: replace all parameters, apply one
        /// setter delegate, save a list of setter delegates, or revert to the original.
        /// </summary>
        void UpdateViewProperties(IViewParameters viewProps);
        void UpdateViewProperty(SetViewParameterPropertyDelegate setPropertyOnViewParameters);
        void SaveViewProperties(IList<SetViewParameterPropertyDelegate> props);
        void RevertToOriginal();
        void SetContext(object newContext);
        void UpdateWhiteBalance(NGWhiteBalanceInfo wbi);
        /// <summary>
        /// Takes a single float depth value for the depth picker.
        /// </summary>
        void SetDepthPicker(float depthPt);
        void SizeUpdated();
    }
}
