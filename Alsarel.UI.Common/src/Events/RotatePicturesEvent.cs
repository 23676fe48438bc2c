/*
 * Typed Prism event with an AlsarelUIEventArgs payload and no behaviour of its own.
 */
namespace Alsarel.UI.Common.Events
{
    using Microsoft.Practices.Prism.Events;

    public class RotatePicturesEvent: CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
