namespace Alsarel.UI.Images.Provider.Common.Events
{
    
    using System;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Pics export failure event
    /// </summary>
    public class PicturesExportFailureEvent : CompositePresentationEvent<Exception>
    {
    }
}
