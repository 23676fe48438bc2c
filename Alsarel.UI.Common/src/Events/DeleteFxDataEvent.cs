using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Common.Events
{
    /// <summary>
    /// Prism event requesting deletion of the effect data; it carries AlsarelUIEventArgs.
    /// </summary>
    public class DeleteFxDataEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
