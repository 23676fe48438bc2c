/*
 * One observable animation frame: an Id plus settable effect, pan, zoom, time offset, focus and
 * perspective values.
 */
using System.ComponentModel;

namespace Alsarel.UI.Models
{
    public interface IAnimationFrame : INotifyPropertyChanged
    {
        string Id { get; }
        NGAnimationEffect AnimationEffect { get; set; }
        NGPoint PanPoint { get; set; }
        float ZoomFactor { get; set; }
        float TimeOffset { get; set; }
        float FocusLambda { get; set; }
        NGPoint FocusPoint { get; set; }
        NGPoint PerspectivePoint { get; set; }
    }
}
