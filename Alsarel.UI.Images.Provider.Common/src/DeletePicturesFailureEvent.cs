namespace Alsarel.UI.Images.Provider.Common.Events
{
    using System;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// delete pictrues failure event
    /// </summary>
    public class DeletePicturesFailureEvent : CompositePresentationEvent<Exception>
    {
    }
}
