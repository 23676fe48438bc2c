namespace Alsarel.UI.Images.Provider.Common.Events
{
    using System;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Depth map removed failure event
    /// </summary>
    public class DepthMapRemovedFailureEvent : CompositePresentationEvent<Exception>
    {
    }
}
