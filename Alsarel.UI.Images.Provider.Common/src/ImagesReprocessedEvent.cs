namespace Alsarel.UI.Images.Provider.Common.Events
{
    using System.Collections.Generic;

    using Alsarel.UI.Models;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// impages reprocessed event
    /// </summary>
    public class ImagesReprocessedEvent : CompositePresentationEvent<IList<IPicture>>
    {
    }
}
