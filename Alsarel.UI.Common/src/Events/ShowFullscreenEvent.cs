/*
 * Prism event type whose subscribers receive the published AlsarelUIEventArgs payload.
 */
using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Common.Events
{
    public class ShowFullscreenEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
