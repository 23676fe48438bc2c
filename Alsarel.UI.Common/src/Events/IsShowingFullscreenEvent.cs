/*
 * Prism event class whose payload is declared as AlsarelUIEventArgs.
 */
namespace Alsarel.UI.Common.Events
{
	using Alsarel.UI.Models;
	using Microsoft.Practices.Prism.Events;

	public class IsShowingFullscreenEvent: CompositePresentationEvent<AlsarelUIEventArgs>
	{
	}
}
