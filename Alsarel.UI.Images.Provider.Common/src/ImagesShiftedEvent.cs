namespace Alsarel.UI.Images.Provider.Common.Events
{
    using System.Collections.Generic;

    using Alsarel.UI.Models;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// apply shifted images event
    /// </summary>
    public class ImagesShiftedEvent : CompositePresentationEvent<IList<IPicture>>
    {
    }
}
