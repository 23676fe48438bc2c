namespace Alsarel.UI.Images.Provider.Common.Events
{
    using System;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Image reprocessed failure event
    /// </summary>
    public class ImagesReprocessedFailureEvent : CompositePresentationEvent<Exception>
    {
    }
}
