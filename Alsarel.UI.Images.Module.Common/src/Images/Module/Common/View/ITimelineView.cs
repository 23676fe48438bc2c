/*
 * Contract for a timeline view bound to the picture view model and a renderer; it can update its
 * playhead and seek to a given animation frame.
 */
#region Namespaces

using NG.Player;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Models;

#endregion

namespace Alsarel.UI.Images.Module.Common.View
{
    /// <summary>
    /// Interfaces expected of TimelineView.
    /// </summary>
    public interface ITimelineView
    {
        IPictureViewModel ViewModel { get; set; }

        INitroRenderer Renderer { get; set; }

        void UpdatePlayhead();

        void SeekToKeyframe(IAnimationFrame kf);
    }
}
