namespace Alsarel.UI.Images.Provider.Common.Events
{
    using Alsarel.UI.Common.Events;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Delete device pictures event
    /// </summary>
    public class DeleteDevicePicturesEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
