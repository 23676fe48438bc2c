using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Common.Events
{
    /// <summary>
    /// Prism event requesting that the depth effects be shown; it carries AlsarelUIEventArgs.
    /// </summary>
    public class ShowDepthFXEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
