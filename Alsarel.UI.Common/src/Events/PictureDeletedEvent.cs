/*
 * Prism aggregator event carrying AlsarelUIEventArgs; meaning rests on what publishers set.
 */
namespace Alsarel.UI.Common.Events
{
    using Microsoft.Practices.Prism.Events;

    public class PictureDeletedEvent: CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
