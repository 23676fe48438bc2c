/*
 * Marker Prism event class with an AlsarelUIEventArgs payload and no members.
 */
namespace Alsarel.UI.Common.Events {
    using Microsoft.Practices.Prism.Events;
    public class ExportMoviesEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
    }
}
