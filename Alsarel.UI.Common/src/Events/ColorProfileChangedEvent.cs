/*
 * Prism event type; handlers receive AlsarelUIEventArgs and read Context or Payload.
 */
namespace Alsarel.UI.Common.Events {
    using Microsoft.Practices.Prism.Events;
    public class ColorProfileChangedEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
    }
}
