using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Common.Events
{
    /// <summary>
    /// Subscribers receive whatever AlsarelUIEventArgs instance was passed to Publish.
    /// </summary>
    public class ShowFilmstripPictureEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
