/*
 * Marker Prism event class declared over the AlsarelUIEventArgs payload type.
 */
namespace Alsarel.UI.Common.Events
{
    using Microsoft.Practices.Prism.Events;

    public class ShowCalibrationHelpEvent: CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
