using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Common.Events
{
    /// <summary>
    /// Prism event that sets the modal state; it carries AlsarelUIEventArgs.
    /// </summary>
    public class SetModalStateEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
