/*
 * Prism event type with an AlsarelUIEventArgs payload holding untyped Context and Payload.
 */
namespace Alsarel.UI.Common.Events {
    using Microsoft.Practices.Prism.Events;
    public class SetCropStateEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
    }
}
