using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Common.Events
{
    /// <summary>
    /// Prism event requesting that the image be edited externally; it carries AlsarelUIEventArgs.
    /// </summary>
    public class EditInPhotoshopEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
