/*
 * Prism event whose payload is declared as AlsarelUIEventArgs, so derived arguments fit.
 */
namespace Alsarel.UI.Common.Events
{
	using Microsoft.Practices.Prism.Events;

	public class ExportTimelapseEvent: CompositePresentationEvent<AlsarelUIEventArgs>
	{
	}
}
