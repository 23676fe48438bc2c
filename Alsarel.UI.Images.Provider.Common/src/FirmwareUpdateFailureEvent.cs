namespace Alsarel.UI.Images.Provider.Common.Events
{
    using System;

    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Firmware update failure event
    /// </summary>
    public class FirmwareUpdateFailureEvent : CompositePresentationEvent<Exception>
    {
    }
}
