/*
 * Prism event with a plain Object payload, so subscribers cast it themselves.
 */
namespace Alsarel.UI.Common.Events {
    using System;
    using Microsoft.Practices.Prism.Events;
    public class AppUpdatedEvent : CompositePresentationEvent<Object> {
    }
}
