/*
 * Prism aggregator event type passing an AlsarelUIEventArgs to each subscriber.
 */
namespace Alsarel.UI.Common.Events {
    using Microsoft.Practices.Prism.Events;
    public class RefreshViewEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
    }
}
