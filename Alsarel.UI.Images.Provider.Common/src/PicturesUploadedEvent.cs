namespace Alsarel.UI.Images.Provider.Common.Events
{
    using Alsarel.UI.Common.Events;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Pictures upload event
    /// </summary>
    public class PicturesUploadedEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
