/*
 * Prism event whose payload is a ModuleBase instance, not an AlsarelUIEventArgs.
 */
namespace Alsarel.UI.Common.Events
{
    using Microsoft.Practices.Prism.Events;

    public class ModuleInitializingEvent: CompositePresentationEvent<ModuleBase>
    {
    }
}
