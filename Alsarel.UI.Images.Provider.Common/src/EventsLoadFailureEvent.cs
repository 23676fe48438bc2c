using System;

using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Images.Provider.Common.Events
{
    /// <summary>
    /// The ALSAREL.UI.Images.Provider.Common.Events.EventsLoadFailureEvent class is a 
    /// composite presentation event capable to pass information on the System.Exception 
    /// class.
    /// </summary>
    public class EventsLoadFailureEvent : CompositePresentationEvent<Exception>
    {
    }
}
