/*
 * Prism aggregator event type whose payload is declared as AlsarelUIEventArgs.
 */
namespace Alsarel.UI.Common.Events {
    using Microsoft.Practices.Prism.Events;
    public class AppShowContextHelpEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
    }
}
