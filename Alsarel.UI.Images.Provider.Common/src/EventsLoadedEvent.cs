using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Images.Provider.Common.Events
{
    /// <summary>
    /// The ALSAREL.UI.Images.Provider.Common.Events.EventsLoadedEvent class is a composite 
    /// presentation event capable to pass information on the ALSAREL.UI.Models.ILibrary interface.
    /// </summary>
    public class EventsLoadedEvent : CompositePresentationEvent<ILibrary>
    {
    }
}
