/*
 * Typed Prism event; publishers send AlsarelUIEventArgs or a subclass of it.
 */
namespace Alsarel.UI.Common.Events {
	using Microsoft.Practices.Prism.Events;

	public class ShowDepthMapEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
	}
}
