namespace Alsarel.UI.Images.Provider.Common.Events
{
    using System.Collections.Generic;

    using Alsarel.UI.Models;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// libraries loaded event
    /// </summary>
    public class LibrariesLoadedEvent : CompositePresentationEvent<IEnumerable<ILibrary>>
    {
    }
}
