/*
 * Prism aggregator event carrying an AlsarelUIEventArgs with untyped Context and Payload fields.
 */
namespace Alsarel.UI.Common.Events {
    using Microsoft.Practices.Prism.Events;
    public class ExportLivingPictureEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
    }
}
