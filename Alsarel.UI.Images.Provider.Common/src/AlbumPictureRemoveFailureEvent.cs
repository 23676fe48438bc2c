namespace Alsarel.UI.Images.Provider.Common.Events
{
    using System;
    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Album picture removal failure event
    /// </summary>
    public class AlbumPictureRemoveFailureEvent : CompositePresentationEvent<Exception>
    {
    }
}
