/*
 * Prism event class whose payload is AlsarelUIEventArgs; it adds no behaviour.
 */
namespace Alsarel.UI.Common.Events
{
    using Alsarel.UI.Models;
    using Microsoft.Practices.Prism.Events;

    public class ShowAnimationEditorEvent: CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
