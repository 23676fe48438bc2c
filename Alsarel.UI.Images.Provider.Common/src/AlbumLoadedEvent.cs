namespace Alsarel.UI.Images.Provider.Common.Events
{
    using Alsarel.UI.Common.Events;
    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Album loaded event
    /// </summary>
    public class AlbumLoadedEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
