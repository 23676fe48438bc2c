/*
 * Returns the histogram for one NGHistogramComponent colour channel.
 */
namespace Alsarel.UI {
    public interface IHistogramCollection {
        IHistogram getHistogram(NGHistogramComponent component);
    }
}
