/*
 * Prism event type passing AlsarelUIEventArgs with untyped Context and Payload to subscribers.
 */
namespace Alsarel.UI.Common.Events
{
    using Microsoft.Practices.Prism.Events;

    public class ShowAnimationEvent: CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
    
}
