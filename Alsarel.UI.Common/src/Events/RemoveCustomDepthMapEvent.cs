/*
 * Prism aggregator event type exchanging AlsarelUIEventArgs between publishers and subscribers.
 */
namespace Alsarel.UI.Common.Events {
    using Microsoft.Practices.Prism.Events;

    public class RemoveCustomDepthMapEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
    }
}
