namespace Alsarel.UI.Images.Provider.Common.Events
{
    using Alsarel.UI.Common.Events;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// App init failure event
    /// </summary>
    public class AppInitFailureEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
