namespace Alsarel.UI.Images.Provider.Common.Events
{
    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Pics export event
    /// </summary>
    public class PicturesExportedEvent : CompositePresentationEvent<object>
    {
    }
}
