/*
 * Prism event class; its payload is declared as AlsarelUIEventArgs, no members added.
 */
namespace Alsarel.UI.Common.Events {
    using Alsarel.UI.Models;
    using Microsoft.Practices.Prism.Events;

    public class RemoveAlbumsEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
    }
}
