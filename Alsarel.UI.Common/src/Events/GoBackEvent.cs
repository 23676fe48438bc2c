/*
 * Prism aggregator event type carrying AlsarelUIEventArgs; it adds no behaviour of its own.
 */
namespace Alsarel.UI.Common.Events
{
    using Microsoft.Practices.Prism.Events;

    public class GoBackEvent: CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
