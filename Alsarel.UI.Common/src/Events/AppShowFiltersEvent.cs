namespace Alsarel.UI.Common.Events {
    using Microsoft.Practices.Prism.Events;
    /// <summary>
    /// A AlsarelUIEventArgs subclass may arrive here; handlers should type-test before casting.
    /// </summary>
    public class AppShowFiltersEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
    }
}
