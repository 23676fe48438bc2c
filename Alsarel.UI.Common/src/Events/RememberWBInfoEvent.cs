/*
 * Prism event whose payload is AlsarelUIWhiteBalanceEventArgs, with typed mode, temperature and
 * tint.
 */
namespace Alsarel.UI.Common.Events {
    using Microsoft.Practices.Prism.Events;
    public class RememberWBInfoEvent : CompositePresentationEvent<AlsarelUIWhiteBalanceEventArgs> {
    }
}
