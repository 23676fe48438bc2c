/*
 * Describes a radial shape by position, radius, rotation, falloff, aspect ratio and bias. Position
 * and falloff each appear as a System.Windows Point and as separate float components, and the
 * interface does not tie the two forms together.
 */
using System.Windows;

namespace Alsarel.UI.Models
{
    public interface IFxRadialData
    {
        Point Position { get; set; }
        float PositionX { get; set; }
        float PositionY { get; set; }
        float Radius { get; set; }
        float Rotation { get; set; }
        float Falloff { get; set; } 
        Point FalloffOffset { get; set; }
        float FalloffX { get; set; }
        float FalloffY { get; set; }
        float AspectRatio { get; set; } 
        float Bias { get; set; }
    }
}
