using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Common.Events
{
    /// <summary>
    /// Prism event that switches the depth effect mode; it carries AlsarelUIEventArgs.
    /// </summary>
    public class SetDepthFXModeEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
