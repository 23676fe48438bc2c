/*
 * Typed Prism event whose handlers take AlsarelUIEventArgs or a class derived from it.
 */
namespace Alsarel.UI.Common.Events {
	using Microsoft.Practices.Prism.Events;

	public class RejectPicturesEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
	}
}
