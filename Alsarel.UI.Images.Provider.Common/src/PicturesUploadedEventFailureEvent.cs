namespace Alsarel.UI.Images.Provider.Common.Events
{
    using Alsarel.UI.Common.Events;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Upload pictures failure event
    /// </summary>
    public class PicturesUploadedEventFailureEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
