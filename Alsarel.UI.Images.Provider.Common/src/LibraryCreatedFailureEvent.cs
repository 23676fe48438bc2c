namespace Alsarel.UI.Images.Provider.Common.Events
{
    using System;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Library created failure event
    /// </summary>
    public class LibraryCreatedFailureEvent : CompositePresentationEvent<Exception>
    {
    }
}
