/*
 * Marker Prism event class; its payload is declared as AlsarelUIEventArgs, so subclasses fit.
 */
namespace Alsarel.UI.Common.Events {
    using Microsoft.Practices.Prism.Events;
    public class ChangeStereoBaselineEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
    }
}
