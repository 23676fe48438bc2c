using Alsarel.UI.Common.Events;
using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Images.Provider.Common.Events
{
    /// <summary>
    /// The ALSAREL.UI.Images.Provider.Common.Events.EventLoadedEvent class is a composite 
    /// presentation event capable to pass information on the ALSAREL.UI.Common.Events.AlsarelUIEventArgs 
    /// class.
    /// </summary>
    public class EventLoadedEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
