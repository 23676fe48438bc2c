namespace Alsarel.UI.Images.Provider.Common.Events
{
    using Alsarel.UI.Common.Events;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Library opened event
    /// </summary>
    public class LibraryOpenedEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
