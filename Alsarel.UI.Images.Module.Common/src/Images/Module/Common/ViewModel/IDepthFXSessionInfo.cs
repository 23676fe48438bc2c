/*
 * Lookup for depth effect sessions: it checks whether a picture's session is loaded, and it loads
 * one with a given event aggregator.
 */
using Alsarel.UI.Common;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Events;
namespace Alsarel.UI.Images.Module.Common.ViewModel
{
    public interface IDepthFXSessionInfo
    {
        bool IsLoaded(IPicture picture);
        IDepthFXSession LoadSession(IPicture picture, IEventAggregator eventAggr);
    }
}
