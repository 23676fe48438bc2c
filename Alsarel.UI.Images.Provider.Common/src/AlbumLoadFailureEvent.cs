namespace Alsarel.UI.Images.Provider.Common.Events
{
    using System;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// album load failure event
    /// </summary>
    public class AlbumLoadFailureEvent : CompositePresentationEvent<Exception>
    {
    }
}
