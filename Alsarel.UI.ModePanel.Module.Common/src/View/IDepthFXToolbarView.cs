/*
 * Depth FX toolbar view contract: it holds its view model, starts renaming a filter container, and
 * clears or makes selections of a model item inside a parent container or of a whole container.
 */
using Alsarel.UI.ModePanel.Module.Common.ViewModel;
using Alsarel.UI.Models;
using Alsarel.UI.Common;
namespace Alsarel.UI.ModePanel.Module.Common.View
{
    public interface IDepthFXToolbarView
    {
        IDepthFXToolbarViewModel ViewModel { get; set; }

        void InitiateRename(FilterContainer fc);
        void ClearSelection(FilterContainer parentFC, ModelBase modelBase);
        void MakeSelection(FilterContainer parentFC, ModelBase modelBase);
        void MakeSelection(FilterContainer filtercontainer);
    }
}
