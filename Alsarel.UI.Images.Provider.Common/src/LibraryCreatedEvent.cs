namespace Alsarel.UI.Images.Provider.Common.Events
{
    using Alsarel.UI.Common.Events;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Library created event
    /// </summary>
    public class LibraryCreatedEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
