/*
 * Prism event type; its payload is an AlsarelUIEventArgs or a derived class.
 */
namespace Alsarel.UI.Common.Events {
    using Microsoft.Practices.Prism.Events;
    public class ApplyEffectEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
    }
}
