namespace Alsarel.UI.Models
{
    /// <summary>
    /// The panel a window shows beside its pictures; the names are parsed from converter
    /// parameters.
    /// </summary>
    public enum AppMode
    {
        IDLE,
        Library,
        Albums,
        Info,
        Filters,
        DepthFXMode
    }
}
