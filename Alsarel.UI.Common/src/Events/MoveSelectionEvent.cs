using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Common.Events
{
    /// <summary>
    /// Prism event requesting that the current selection be moved; it carries AlsarelUIEventArgs.
    /// </summary>
    public class MoveSelectionEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
