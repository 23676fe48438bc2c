namespace Alsarel.UI.Images.Provider.Common.Events
{
    using System;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Library load failure event
    /// </summary>
    public class LibrariesLoadFailureEvent : CompositePresentationEvent<Exception>
    {
    }
}
