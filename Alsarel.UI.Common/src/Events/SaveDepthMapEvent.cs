using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Common.Events
{
    /// <summary>
    /// Prism event requesting that the depth map be saved; it carries AlsarelUIEventArgs.
    /// </summary>
    public class SaveDepthMapEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
