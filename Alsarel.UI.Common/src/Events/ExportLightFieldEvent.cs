/*
 * Typed Prism event; its handlers take an AlsarelUIEventArgs or a subclass of it.
 */
namespace Alsarel.UI.Common.Events {
    using Microsoft.Practices.Prism.Events;
    public class ExportLightFieldEvent:CompositePresentationEvent<AlsarelUIEventArgs> {
    }
}
