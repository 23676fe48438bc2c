namespace Alsarel.UI.Images.Provider.Common.Events
{
    using Alsarel.UI.Common.Events;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// pics imported event
    /// </summary>
    public class PicsImportedEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
