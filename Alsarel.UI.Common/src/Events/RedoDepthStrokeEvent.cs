using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Common.Events
{
    /// <summary>
    /// Prism event requesting a redo of a depth stroke; it carries AlsarelUIEventArgs.
    /// </summary>
    public class RedoDepthStrokeEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
