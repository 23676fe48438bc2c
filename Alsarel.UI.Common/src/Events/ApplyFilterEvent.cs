/*
 * Empty Prism event subclass; the payload type is fixed to AlsarelUIEventArgs.
 */
namespace Alsarel.UI.Common.Events {
    using Microsoft.Practices.Prism.Events;
    public class ApplyFilterEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
    }
}
