/*
 * Depth editor toolbar view contract: it holds its paired view model and refreshes histograms
 * without an argument.
 */
using Alsarel.UI.ModePanel.Module.Common.ViewModel;
namespace Alsarel.UI.ModePanel.Module.Common.View
{
    public interface IDepthEditorToolbarView
    {
        IDepthEditorToolbarViewModel ViewModel { get; set; }
        void UpdateHistograms();
    }
}
