namespace Alsarel.UI.Images.Provider.Common.Events
{
    using System;
    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Delete device pics failure event
    /// </summary>
    public class DeleteDevicePicturesFailureEvent : CompositePresentationEvent<Exception>
    {
    }
}
