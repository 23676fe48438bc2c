/*
 * Marker Prism event class whose payload is an AlsarelUIEventArgs or subclass.
 */
namespace Alsarel.UI.Common.Events {
    using Microsoft.Practices.Prism.Events;

    public class RemovePicturesFromAlbumEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
    }
}
