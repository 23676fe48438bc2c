/*
 * Prism event typed over Object, so the payload needs a cast before use.
 */
namespace Alsarel.UI.Common.Events {
    using System;
    using Microsoft.Practices.Prism.Events;
    public class DisplaysUpdatedEvent : CompositePresentationEvent<Object> {
    }
}
