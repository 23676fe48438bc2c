namespace Alsarel.UI.Images.Provider.Common.Events
{
    using System;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// shifted failure event
    /// </summary>
    public class ImagesShiftedFailureEvent : CompositePresentationEvent<Exception>
    {
    }
}
