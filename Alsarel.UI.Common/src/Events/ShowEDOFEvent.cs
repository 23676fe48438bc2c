/*
 * Empty Prism event subclass with its payload fixed to AlsarelUIEventArgs.
 */
namespace Alsarel.UI.Common.Events {
	using Microsoft.Practices.Prism.Events;

	public class ShowEDOFEvent : CompositePresentationEvent<AlsarelUIEventArgs> {
	}
}
