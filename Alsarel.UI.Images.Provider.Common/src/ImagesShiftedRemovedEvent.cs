namespace Alsarel.UI.Images.Provider.Common.Events
{
    using System.Collections.Generic;

    using Alsarel.UI.Models;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// reset shifted images event
    /// </summary>
    public class ImagesShiftedRemovedEvent : CompositePresentationEvent<IList<IPicture>>
    {
    }
}
