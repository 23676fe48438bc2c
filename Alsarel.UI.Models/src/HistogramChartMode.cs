namespace Alsarel.UI.Models
{
    /// <summary>
    /// Which histogram a chart shows; all shows every channel.
    /// </summary>
    public enum HistogramChartMode
    {
        all,
        Luminance,
        Red,
        Green,
        Blue
    }
}
