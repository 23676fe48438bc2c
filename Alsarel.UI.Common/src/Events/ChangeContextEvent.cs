/*
 * Prism event whose subscribers receive an AlsarelUIEventArgs with untyped Context and Payload.
 */
namespace Alsarel.UI.Common.Events {
    using Microsoft.Practices.Prism.Events;
    public class ChangeContextEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
    }
}
