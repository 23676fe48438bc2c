namespace Alsarel.UI.Images.Provider.Common.Events
{
    using System;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Failure event to get pics
    /// </summary>
    public class PicturesLoadFailureEvent : CompositePresentationEvent<Exception>
    {
    }
}
