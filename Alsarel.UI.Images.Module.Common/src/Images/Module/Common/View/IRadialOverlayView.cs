/*
 * Contract for a radial effect overlay shaped like the image-insert overlay, with drag start and
 * completion events, its radial data and picture, and show, hide and refresh operations.
 */
#region Namespaces

using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Models;
using NG.Player;

#endregion

namespace Alsarel.UI.Images.Module.Common.View
{

    /// <summary>
    /// Interfaces expected of RadialOverlayView.
    /// </summary>
    public interface IRadialOverlayView
    {
        event DragStartedEventHandler DragStarted;
        event DragCompletedEventHandler DragCompleted;

        IFxRadialData ViewModel { get; set; }
        IPicture CurrentPicture { get; set; }
        /// <summary>
        /// Hands over the radial data, picture, renderer and picture view model together with a
        /// refresh flag in one call.
        /// </summary>
        void ShowOverlay(IFxRadialData radialData, IPicture currentPicture, INitroRenderer nitroRenderer, IPictureViewModel pictureViewModel, bool refreshNeeded);
        void HideOverlay();
        void RefreshOverlay();
    }
}
