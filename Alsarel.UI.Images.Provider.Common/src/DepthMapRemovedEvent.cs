namespace Alsarel.UI.Images.Provider.Common.Events
{
    using Alsarel.UI.Common.Events;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Depth map removed event
    /// </summary>
    public class DepthMapRemovedEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
