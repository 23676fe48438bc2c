namespace Alsarel.UI.Images.Provider.Common.Events
{
    using Alsarel.UI.Common.Events;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Movie export event
    /// </summary>
    public class MovieExportedEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
