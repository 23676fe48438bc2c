using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Common.Events
{
    /// <summary>
    /// Prism event requesting a redo of a depth effect; it carries AlsarelUIEventArgs.
    /// </summary>
    public class RedoDepthFXEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
