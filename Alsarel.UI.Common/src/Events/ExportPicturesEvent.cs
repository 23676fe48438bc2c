/*
 * Prism event type; each publish hands subscribers one AlsarelUIEventArgs instance.
 */
namespace Alsarel.UI.Common.Events {
    using Microsoft.Practices.Prism.Events;
    public class ExportPicturesEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
    }
}
