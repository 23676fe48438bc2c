namespace Alsarel.UI.Images.Provider.Common.Events
{
    using Alsarel.UI.Models;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// albums loaded event
    /// </summary>
    public class AlbumsLoadedEvent : CompositePresentationEvent<ILibrary>
    {
    }
}
