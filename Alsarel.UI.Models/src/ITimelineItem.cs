/*
 * Exposes a read-only TimeSpan giving an item's animation time.
 */
using System;
namespace Alsarel.UI.Models
{
    public interface ITimelineItem
    {
        TimeSpan AnimationTime { get; }
    }
}
