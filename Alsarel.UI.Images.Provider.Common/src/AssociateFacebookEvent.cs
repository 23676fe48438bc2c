namespace Alsarel.UI.Images.Provider.Common.Events
{
    using Alsarel.UI.Models;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Attach facebook account event
    /// </summary>
    public class AssociateFacebookEvent : CompositePresentationEvent<IOperationStatus>
    {
    }
}
