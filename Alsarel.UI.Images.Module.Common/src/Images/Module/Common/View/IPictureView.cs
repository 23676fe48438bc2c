#region Namespaces

using System.Collections.Generic;
using NG.Player;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Models;

#endregion

namespace Alsarel.UI.Images.Module.Common.View
{
    /// <summary>
    /// Interface expected of PictureView.
    /// </summary>
    public interface IPictureView
    {
        /// <summary>
        /// Picture viewer contract; its renderer is read only and belongs to the view.
        /// </summary>
        IPictureViewModel ViewModel { get; set; }
        INitroRenderer Renderer { get; }
        void LoadPicture(IPicture picture);
        void ClearPreviousPicture();
        void ApplyFilter(string filterName);
        void ShowPicInFilmstrip(IPicture picture);
        /// <summary>
        /// Reports whether this view is the active one.
        /// </summary>
        bool IsActive();
        void ShowDepthMap(bool isVisible);
        void SetViewMode(NGStereoMode PlayerMode);
        void IncrementStereoBaseline();
        void DecrementStereoBaseline();
        void AutoPlay(bool autoPlaying);
        void ShowEDOF();
        void EnterPreviewMode();
        void ExitPreviewMode();
        void EnterCpuPreviewMode();
        void ExitCpuPreviewMode();
        void EnterVirtualCameraPreviewMode();
        void ExitVirtualCameraPreviewMode();
        /// <summary>
        /// Replaces all view parameters at once.
        /// </summary>
        void UpdateViewProperties(IViewParameters viewProps);
        /// <summary>
        /// Applies a single change by running the delegate on the view parameters.
        /// </summary>
        void UpdateViewProperty(SetViewParameterPropertyDelegate setPropertyOnViewParameters);
        /// <summary>
        /// Saves the listed property changes as a group.
        /// </summary>
        void SaveViewProperties(IList<SetViewParameterPropertyDelegate> props);
        void ReloadAnimation();
        /// <summary>
        /// Discards edits and shows the picture as originally taken.
        /// </summary>
        void RevertToOriginal();

        /// <summary>
        /// Refresh Color picker when selection is
        /// manually changed, otherewise renderer does
        /// not refresh when bound to list.SelectedItem
        /// </summary>
        void RefreshColorPicker();
        /// <summary>
        /// Control color picker mode.
        /// </summary>
        /// <param name="isColorPicking">True if abled.</param>
        void ColorPicking(bool isColorPicking);
        /// <summary>
        /// Control zoom picker mode.
        /// </summary>
        /// <param name="isZoomPicking">True if abled.</param>
        void ZoomPicking(bool isZoomPicking);
        /// <summary>
        /// Control DepthPicker mode.
        /// </summary>
        /// <param name="isDepthPicking">True if abled.</param>
        void DepthPicking(bool isDepthPicking);
        /// <summary>
        /// Takes a profile file name, not a loaded profile.
        /// </summary>
        void SetColorProfile(string profileFileName);
    }
}
