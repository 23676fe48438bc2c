/*
 * Prism event whose payload is AlsarelUIDepthPickerEventArgs, giving subscribers typed depth
 * fields.
 */
namespace Alsarel.UI.Common.Events
{
    using Microsoft.Practices.Prism.Events;

    public class PickedDepthEvent : CompositePresentationEvent<AlsarelUIDepthPickerEventArgs>
    {
    }
}
