using System;

using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Images.Provider.Common.Events
{
    /// <summary>
    /// The ALSAREL.UI.Images.Provider.Common.Events.EventThumbsLoadFailureEvent class is a 
    /// composite presentation event capable to pass information on the System.Exception 
    /// class.
    /// </summary>
    public class EventThumbsLoadFailureEvent : CompositePresentationEvent<Exception>
    {
    }
}
