/*
 * Prism aggregator event type carrying AlsarelUIEventArgs; it adds no members.
 */
namespace Alsarel.UI.Common.Events
{
    using Microsoft.Practices.Prism.Events;

    public class Show3DEvent: CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
