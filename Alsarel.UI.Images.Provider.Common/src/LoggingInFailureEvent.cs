namespace Alsarel.UI.Images.Provider.Common.Events
{
    using System;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Login failure event
    /// </summary>
    public class LoggingInFailureEvent : CompositePresentationEvent<Exception>
    {
    }
}
