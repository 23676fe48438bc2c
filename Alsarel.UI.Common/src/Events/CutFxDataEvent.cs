using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Common.Events
{
    /// <summary>
    /// Prism event requesting a cut of the effect data; it carries AlsarelUIEventArgs.
    /// </summary>
    public class CutFxDataEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
