/*
 * Empty Prism event subclass exchanging AlsarelUIEventArgs between publishers and subscribers.
 */
namespace Alsarel.UI.Common.Events {
    using Microsoft.Practices.Prism.Events;
    public class ShowAlbumEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
    }
}
