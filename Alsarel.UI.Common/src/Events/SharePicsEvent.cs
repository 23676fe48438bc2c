/*
 * Prism event whose payload is an AlsarelUIShareEventArgs, not the base argument type.
 */
namespace Alsarel.UI.Common.Events
{
	using Microsoft.Practices.Prism.Events;

	public class SharePicsEvent: CompositePresentationEvent<AlsarelUIShareEventArgs>
	{
    }
}
