namespace Alsarel.UI.Images.Provider.Common.Events
{
    using System;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Server connection failure event
    /// </summary>
    public class ServerConnectionFailureEvent : CompositePresentationEvent<Exception>
    {
    }
}
