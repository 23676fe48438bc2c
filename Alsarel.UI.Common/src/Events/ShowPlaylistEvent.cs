using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Common.Events
{
    /// <summary>
    /// Prism event keyed by its type; payload is a AlsarelUIEventArgs instance.
    /// </summary>
    public class ShowPlaylistEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
