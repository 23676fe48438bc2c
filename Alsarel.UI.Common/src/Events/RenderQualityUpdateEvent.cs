/*
 * Prism event type; subscribers receive AlsarelUIEventArgs and read Context or Payload.
 */
namespace Alsarel.UI.Common.Events
{
    using Microsoft.Practices.Prism.Events;

    public class RenderQualityUpdateEvent: CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
