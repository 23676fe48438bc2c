namespace Alsarel.UI.Images.Provider.Common.Events
{
    using System;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// reset shifted failure event
    /// </summary>
    public class ImagesShiftedRemovedFailureEvent : CompositePresentationEvent<Exception>
    {
    }
}
