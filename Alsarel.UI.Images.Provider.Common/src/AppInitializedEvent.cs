namespace Alsarel.UI.Images.Provider.Common.Events
{
    using Alsarel.UI.Models;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// App initialized event
    /// </summary>
    public class AppInitializedEvent : CompositePresentationEvent<IApp>
    {
    }
}
