namespace Alsarel.UI.Images.Provider.Common.Events
{
    using Alsarel.UI.Common.Events;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Library migrated event
    /// </summary>
    public class LibraryMigratedEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
