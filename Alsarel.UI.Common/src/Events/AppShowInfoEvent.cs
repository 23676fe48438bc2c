/*
 * Prism event class with no members of its own; it carries an AlsarelUIEventArgs payload.
 */
namespace Alsarel.UI.Common.Events {
    using Microsoft.Practices.Prism.Events;
    public class AppShowInfoEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
    }
}
