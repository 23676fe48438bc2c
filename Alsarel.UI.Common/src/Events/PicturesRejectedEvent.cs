/*
 * Prism event type whose subscribers receive one AlsarelUIEventArgs per publish.
 */
namespace Alsarel.UI.Common.Events {
	using Microsoft.Practices.Prism.Events;

	public class PicturesRejectedEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
	}
}
