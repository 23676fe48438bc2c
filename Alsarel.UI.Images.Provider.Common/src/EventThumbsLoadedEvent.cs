using System.Collections.Generic;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Images.Provider.Common.Events
{
    /// <summary>
    /// The ALSAREL.UI.Images.Provider.Common.Events.EventThumbsLoadedEvent class is a 
    /// composite presentation event capable to pass information on the 
    /// System.Collections.Generic.IEnumerable class containing ALSAREL.UI.Models.IAlbum 
    /// instances.
    /// </summary>
    public class EventThumbsLoadedEvent : CompositePresentationEvent<IEnumerable<IAlbum>>
    {
    }
}
