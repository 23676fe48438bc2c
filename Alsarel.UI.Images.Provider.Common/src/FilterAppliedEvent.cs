namespace Alsarel.UI.Images.Provider.Common.Events
{
    using System.Collections.Generic;

    using Alsarel.UI.Models;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Filter applied event
    /// </summary>
    public class FilterAppliedEvent : CompositePresentationEvent<IList<IPicture>>
    {
    }
}
