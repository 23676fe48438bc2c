/*
 * Declares a histogram contract: a float range, bin count, integer values per bin index, bin
 * values and ratio-to-bin lookup.
 */
namespace Alsarel.UI {
    public interface IHistogram {
        float GetMin();
        float GetMax();
        int GetBinCount();
        int GetArea();
        int GetAt(int index);
        float GetBinValue(int index);
        int GetMaxValue();
        int GetMinValue();
        int GetBinByRatio(float ratio);
    }

}
