/*
 * Prism aggregator event type carrying an AlsarelUIEventArgs to its subscribers.
 */
namespace Alsarel.UI.Common.Events {
    using Microsoft.Practices.Prism.Events;
    public class ChangeEndpointEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
    }
}
