/*
 * Typed Prism event; subscribers receive AlsarelUIEventArgs and read Context or Payload.
 */
namespace Alsarel.UI.Common.Events {
    using Microsoft.Practices.Prism.Events;

    public class ImportDepthMapEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
    }
}
