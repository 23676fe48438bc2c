namespace Alsarel.UI.Images.Provider.Common.Events
{
    using Alsarel.UI.Models;
    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Picture removed from album event
    /// </summary>
    public class AlbumPictureRemovedEvent : CompositePresentationEvent<IAlbum>
    {
    }
}
