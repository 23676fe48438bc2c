/*
 * Prism event whose payload is AlsarelUIEventArgs or any class derived from it.
 */
namespace Alsarel.UI.Common.Events {
    using Microsoft.Practices.Prism.Events;
    public class CropAppliedEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
    }
}
