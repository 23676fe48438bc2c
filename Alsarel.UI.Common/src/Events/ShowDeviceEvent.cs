/*
 * Prism aggregator event type whose subscribers receive an AlsarelUIEventArgs argument.
 */
namespace Alsarel.UI.Common.Events
{
    using Microsoft.Practices.Prism.Events;

    public class ShowDeviceEvent: CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
