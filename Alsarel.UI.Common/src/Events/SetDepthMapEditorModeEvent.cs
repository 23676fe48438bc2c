using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Common.Events
{
    /// <summary>
    /// Prism event that switches the depth map editor mode; it carries AlsarelUIEventArgs.
    /// </summary>
    public class SetDepthMapEditorModeEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
