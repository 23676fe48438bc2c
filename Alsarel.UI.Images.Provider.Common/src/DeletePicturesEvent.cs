namespace Alsarel.UI.Images.Provider.Common.Events
{
    using Alsarel.UI.Common.Events;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// delete pictures event
    /// </summary>
    public class DeletePicturesEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
