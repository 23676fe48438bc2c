using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Common.Events
{
    /// <summary>
    /// Prism event published when the effect clipboard changes; it carries AlsarelUIEventArgs.
    /// </summary>
    public class DfxClipboardChangeEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
