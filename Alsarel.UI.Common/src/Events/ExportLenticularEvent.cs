using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Common.Events
{
    /// <summary>
    /// Prism event requesting a lenticular export; it carries AlsarelUIEventArgs.
    /// </summary>
    public class ExportLenticularEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
