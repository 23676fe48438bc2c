/*
 * Prism aggregator event type with a payload declared as AlsarelUIEventArgs.
 */
namespace Alsarel.UI.Common.Events
{
    using Microsoft.Practices.Prism.Events;

    public class ShowAlertEvent: CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
