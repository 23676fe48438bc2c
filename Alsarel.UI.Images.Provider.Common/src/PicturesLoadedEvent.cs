namespace Alsarel.UI.Images.Provider.Common.Events
{
    using Alsarel.UI.Common.Events;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Pics loaded event
    /// </summary>
    public class PicturesLoadedEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
