/*
 * Adjustments view contract: it holds its paired view model and redraws histograms from a supplied
 * collection.
 */
using Alsarel.UI.ModePanel.Module.Common.ViewModel;
namespace Alsarel.UI.ModePanel.Module.Common.View
{
    public interface IAdjustmentsView
    {
        IAdjustmentsViewModel ViewModel { get; set; }
        void UpdateHistograms(IHistogramCollection histogramCollection);
    }
}
