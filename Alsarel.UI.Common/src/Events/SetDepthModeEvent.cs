/*
 * Typed Prism event; publishers pass AlsarelUIEventArgs or any class derived from it.
 */
namespace Alsarel.UI.Common.Events {
    using Microsoft.Practices.Prism.Events;
    public class SetDepthModeEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
    }
}
