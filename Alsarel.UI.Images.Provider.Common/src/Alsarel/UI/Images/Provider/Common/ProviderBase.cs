using Microsoft.Practices.Prism.Events;
using Unity;

namespace Alsarel.UI.Images.Provider.Common
{
    /// <summary>
    /// Base of the providers, which hand their results back as events.
    /// </summary>
    public class ProviderBase
    {
        /// <summary>
        /// Injected by the container that builds the provider, so it is the one aggregator the
        /// bootstrapper registers for the whole program.
        /// </summary>
        [Dependency]
        public IEventAggregator EventAggregator
        {
            get;
            set;
        }
    }
}
