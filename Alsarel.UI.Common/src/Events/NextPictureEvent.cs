/*
 * Empty Prism event subclass; its payload is an AlsarelUIEventArgs or subclass.
 */
namespace Alsarel.UI.Common.Events
{
    using Microsoft.Practices.Prism.Events;

    public class NextPictureEvent: CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
