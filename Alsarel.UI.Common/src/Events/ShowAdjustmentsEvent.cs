/*
 * Prism event type; subscribers receive one AlsarelUIEventArgs per publish.
 */
namespace Alsarel.UI.Common.Events
{
    using Microsoft.Practices.Prism.Events;

    public class ShowAdjustmentsEvent: CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
