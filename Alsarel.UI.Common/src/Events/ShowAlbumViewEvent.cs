/*
 * Typed Prism event whose handlers take AlsarelUIEventArgs and read Context or Payload.
 */
namespace Alsarel.UI.Common.Events
{
    using Microsoft.Practices.Prism.Events;

    public class ShowAlbumViewEvent: CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
