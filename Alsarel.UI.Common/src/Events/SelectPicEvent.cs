/*
 * Empty Prism event subclass carrying an AlsarelUIEventArgs to each subscriber.
 */
namespace Alsarel.UI.Common.Events {
	using Microsoft.Practices.Prism.Events;

	public class SelectPicEvent: CompositePresentationEvent<AlsarelUIEventArgs>
	{
	}
}
