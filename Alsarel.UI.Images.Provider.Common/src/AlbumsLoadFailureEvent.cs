namespace Alsarel.UI.Images.Provider.Common.Events
{
    using System;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// albums load failure event
    /// </summary>
    public class AlbumsLoadFailureEvent : CompositePresentationEvent<Exception>
    {
    }
}
