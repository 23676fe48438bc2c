namespace Alsarel.UI.Images.Provider.Common.Events
{
    using Alsarel.UI.Models;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Firmware is being updated event
    /// </summary>
    public class FirmwareUpdatingEvent : CompositePresentationEvent<IUsbCamera>
    {
    }
}
