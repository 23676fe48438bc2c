namespace Alsarel.UI.Images.Provider.Common.Events
{
    using Alsarel.UI.Models;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Server connection event
    /// </summary>
    public class ServerConnectionEvent : CompositePresentationEvent<IServerLibrary>
    {
    }
}
