namespace Alsarel.UI
{
    /// <summary>
    /// Selects one colour channel of a histogram collection.
    /// </summary>
    public enum NGHistogramComponent
    {
        R, // Red
        G, // Green
        B, // Blue
    };
}
