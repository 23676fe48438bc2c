namespace Alsarel.UI.Images.Provider.Common.Events
{
    using System;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Attach facebook failure event
    /// </summary>
    public class AssociateFacebookFailureEvent : CompositePresentationEvent<Exception>
    {
    }
}
