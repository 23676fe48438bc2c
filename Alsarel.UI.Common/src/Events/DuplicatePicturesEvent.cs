using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Common.Events
{
    /// <summary>
    /// Prism event requesting that pictures be duplicated; it carries AlsarelUIEventArgs.
    /// </summary>
    public class DuplicatePicturesEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
