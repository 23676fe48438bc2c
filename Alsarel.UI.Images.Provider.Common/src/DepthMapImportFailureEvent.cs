namespace Alsarel.UI.Images.Provider.Common.Events
{
    using System;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Depth map import failure event
    /// </summary>
    public class DepthMapImportFailureEvent : CompositePresentationEvent<Exception>
    {
    }
}
