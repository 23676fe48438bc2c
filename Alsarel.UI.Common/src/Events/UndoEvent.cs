using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Common.Events
{
    /// <summary>
    /// Carries AlsarelUIEventArgs; subscribe through the aggregator's GetEvent with this type.
    /// </summary>
    public class UndoEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
