/*
 * Prism event type; handlers take an AlsarelUIEventArgs with untyped Context and Payload.
 */
namespace Alsarel.UI.Common.Events
{
    using Alsarel.UI.Models;
    using Microsoft.Practices.Prism.Events;

    public class OpenAlbumWindowEvent: CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
