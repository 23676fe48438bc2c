/*
 * Prism event whose payload is a plain object rather than AlsarelUIEventArgs.
 */
using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Common.Events
{
    public class UserDisconnectedEvent : CompositePresentationEvent<object>
    {
    }
}
