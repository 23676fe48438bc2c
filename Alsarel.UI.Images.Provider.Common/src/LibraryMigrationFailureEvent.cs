namespace Alsarel.UI.Images.Provider.Common.Events
{
    using Alsarel.UI.Common.Events;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// library migration failure event
    /// </summary>
    public class LibraryMigrationFailureEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
