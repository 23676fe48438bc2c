/*
 * Typed Prism event with an AlsarelUIEventArgs payload and no added members.
 */
namespace Alsarel.UI.Common.Events {
    using Alsarel.UI.Models;
    using Microsoft.Practices.Prism.Events;

    public class PasteAdjustmentsEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
    }
}
