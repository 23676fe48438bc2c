/*
 * Typed Prism event with an AlsarelUIEventArgs payload and no added members.
 */
namespace Alsarel.UI.Common.Events {
    using Microsoft.Practices.Prism.Events;
    public class CopyAdjustmentsEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
    }
}
