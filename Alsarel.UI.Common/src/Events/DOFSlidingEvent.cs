/*
 * Prism aggregator event type; subscribers get an AlsarelUIEventArgs argument on publish.
 */
namespace Alsarel.UI.Common.Events {
    using Microsoft.Practices.Prism.Events;
    public class DOFSlidingEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
    }
}
