namespace Alsarel.UI.Images.Provider.Common.Events
{
    using System;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Filter applied failure event
    /// </summary>
    public class FilterAppliedFailureEvent : CompositePresentationEvent<Exception>
    {
    }
}
