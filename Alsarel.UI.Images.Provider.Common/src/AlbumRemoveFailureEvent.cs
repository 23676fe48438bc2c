namespace Alsarel.UI.Images.Provider.Common.Events
{
    using System;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Album remove failure event
    /// </summary>
    public class AlbumRemoveFailureEvent : CompositePresentationEvent<Exception>
    {
    }
}
