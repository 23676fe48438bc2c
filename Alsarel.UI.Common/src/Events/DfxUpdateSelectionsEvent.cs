/*
 * Prism event for updating effect selections; it carries AlsarelUIEventArgs.
 */
using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Common.Events
{
    public class DfxUpdateSelectionsEvent : CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
