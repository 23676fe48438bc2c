/*
 * Prism aggregator event type whose handlers take an AlsarelUIEventArgs argument.
 */
namespace Alsarel.UI.Common.Events
{
    using Microsoft.Practices.Prism.Events;

    public class SelectedPicsChangedEvent: CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
