using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Common.Events
{
    /// <summary>
    /// The payload is AlsarelUIPictureEventArgs, not the plain AlsarelUIEventArgs the other
    /// events use.
    /// </summary>
    public class ShowPictureFullscreenEvent : CompositePresentationEvent<AlsarelUIPictureEventArgs>
    {
    }
}
