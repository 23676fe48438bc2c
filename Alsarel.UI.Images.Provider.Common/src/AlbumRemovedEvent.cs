namespace Alsarel.UI.Images.Provider.Common.Events
{
    using System.Collections.ObjectModel;

    using Alsarel.UI.Models;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Album removed event
    /// </summary>
    public class AlbumRemovedEvent : CompositePresentationEvent<ObservableCollection<IAlbum>>
    {
    }
}
