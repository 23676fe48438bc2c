/*
 * Window state: current context and library, picture collection, display flags, color profile
 * name, internal-build flag and selected app mode.
 */
using LFWrapper;

namespace Alsarel.UI.Models
{
    public interface IWindowModel
    {
        object CurrentContext { get; set; }
        ILibrary CurrentLibrary { get; set; }
        IObservableNativeCollection<IPicture> Pictures { get; set; }
        /// <summary>
        /// The Showing flags are independent booleans, so any mix of them can be on.
        /// </summary>
        bool ShowingRatings { get; set; }
        bool ShowingDepthScore { get; set; }
        bool ShowingPSIcons { get; set; }
        string ColorProfile { get; set; }
        bool IsInternalBuild { get; set; }
        /// <summary>
        /// AppMode is a type from LFWrapper or Alsarel.UI.Common.
        /// </summary>
        AppMode SelectedAppMode { get; set; }
    }
}
