/*
 * Prism event with an AlsarelUIEventArgs payload, so derived argument classes may arrive.
 */
namespace Alsarel.UI.Common.Events
{
    using Microsoft.Practices.Prism.Events;

    public class PostToFacebookEvent: CompositePresentationEvent<AlsarelUIEventArgs>
    {
    }
}
