namespace Alsarel.UI.Images.Provider.Common.Events
{
    using System;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Pics import failure event
    /// </summary>
    public class PicsImportFailureEvent : CompositePresentationEvent<Exception>
    {
    }
}
