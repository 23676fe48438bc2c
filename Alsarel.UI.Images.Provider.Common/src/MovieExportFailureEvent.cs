namespace Alsarel.UI.Images.Provider.Common.Events
{
    using System;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Movie export failure event
    /// </summary>
    public class MovieExportFailureEvent : CompositePresentationEvent<Exception>
    {
    }
}
