/*
 * Prism event whose payload is a plain String rather than AlsarelUIEventArgs.
 */
namespace Alsarel.UI.Common.Events
{
    using System;
    using Microsoft.Practices.Prism.Events;

    public class LoadingMessageEvent: CompositePresentationEvent<String>
    {
    }
}
