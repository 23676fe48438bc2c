using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Common.Events
{
    /// <summary>
    /// Prism event raised when the brush type changes; it carries AlsarelUIEventArgs.
    /// </summary>
    public class ChangeBrushTypeEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
