/*
 * Empty Prism event subclass; payload type is fixed to AlsarelUIEventArgs.
 */
namespace Alsarel.UI.Common.Events {
    using Microsoft.Practices.Prism.Events;
    public class PrevPictureEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
    }
}
