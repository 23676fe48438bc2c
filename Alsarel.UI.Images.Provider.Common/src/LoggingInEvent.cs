namespace Alsarel.UI.Images.Provider.Common.Events
{
    using Alsarel.UI.Models;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Logging in event
    /// </summary>
    public class LoggingInEvent : CompositePresentationEvent<IOperationStatus>
    {
    }
}
