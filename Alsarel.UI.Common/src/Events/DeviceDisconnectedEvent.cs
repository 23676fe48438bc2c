/*
 * Prism event with an untyped Object payload, which may be null or anything.
 */
namespace Alsarel.UI.Common.Events {
    using System;
    using Microsoft.Practices.Prism.Events;
    public class DeviceDisconnectedEvent : CompositePresentationEvent<Object> {
    }
}
