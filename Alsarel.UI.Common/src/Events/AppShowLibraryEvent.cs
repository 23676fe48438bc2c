/*
 * Typed Prism event; publishers and subscribers exchange AlsarelUIEventArgs instances or
 * subclasses.
 */
namespace Alsarel.UI.Common.Events {
    using Microsoft.Practices.Prism.Events;
    public class AppShowLibraryEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
    }
}
