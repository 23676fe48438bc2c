namespace Alsarel.UI.Common.Events
{
    using System;
    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// Unlike most events here, the payload is the Exception itself rather than
    /// AlsarelUIEventArgs.
    /// </summary>
    public class AppExceptionEvent: CompositePresentationEvent<Exception>
    {
    }
}
