namespace Alsarel.UI.Images.Provider.Common.Events
{
    using Alsarel.UI.Common.Events;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Depthmap applied event
    /// </summary>
    public class DepthMapImportedEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
