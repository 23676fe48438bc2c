using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Common.Events
{
    /// <summary>
    /// The payload is AlsarelUIDepthPickerEventArgs, so subscribers must take that type, not
    /// AlsarelUIEventArgs.
    /// </summary>
    public class ToggleDepthPickerEvent : CompositePresentationEvent<AlsarelUIDepthPickerEventArgs>
    {
    }
}
