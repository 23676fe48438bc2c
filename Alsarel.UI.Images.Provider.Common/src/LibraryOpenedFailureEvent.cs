namespace Alsarel.UI.Images.Provider.Common.Events
{
    using Alsarel.UI.Common.Events;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Library opened failure event
    /// </summary>
    public class LibraryOpenedFailureEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
