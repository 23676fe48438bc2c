/*
 * Prism event carrying an AlsarelUIEventArgs or a class derived from it.
 */
namespace Alsarel.UI.Common.Events
{
    using Microsoft.Practices.Prism.Events;

    public class ShowAllPicturesEvent: CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
