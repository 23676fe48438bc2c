using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Common.Events
{
    /// <summary>
    /// Prism event raised when the brush size changes; it carries AlsarelUIEventArgs.
    /// </summary>
    public class ChangeBrushSizeEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
