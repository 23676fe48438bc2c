using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Common.Events
{
    /// <summary>
    /// Prism event raised when the brush opacity changes; it carries AlsarelUIEventArgs.
    /// </summary>
    public class ChangeBrushOpacityEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
