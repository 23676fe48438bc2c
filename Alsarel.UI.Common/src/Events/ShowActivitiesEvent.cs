/*
 * Marker Prism event with an AlsarelUIEventArgs payload, so derived arguments may arrive.
 */
namespace Alsarel.UI.Common.Events {
    using Microsoft.Practices.Prism.Events;
    public class ShowActivitiesEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
    }
}
