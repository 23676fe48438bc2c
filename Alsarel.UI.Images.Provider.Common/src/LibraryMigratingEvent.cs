namespace Alsarel.UI.Images.Provider.Common.Events
{
    using Alsarel.UI.Common.Events;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Library migrating event
    /// </summary>
    public class LibraryMigratingEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
