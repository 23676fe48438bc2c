/*
 * Empty Prism event subclass; its type selects it, AlsarelUIEventArgs is the payload.
 */
using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Common.Events
{
    public class ShowPictureEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
