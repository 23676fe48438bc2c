namespace Alsarel.UI.Models
{
    /// <summary>
    /// The named falloff curve of a depth-range mask; stored by name in the engine's falloffType
    /// and parsed from command parameters.
    /// </summary>
    public enum FalloffType
    {
        Linear,
        Smooth
    }
}
