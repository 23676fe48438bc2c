/*
 * Prism event type carrying AlsarelUIEventArgs, with its data in Context or Payload.
 */
namespace Alsarel.UI.Common.Events {
    using Microsoft.Practices.Prism.Events;
    public class RememberCropStateEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
    }
}
