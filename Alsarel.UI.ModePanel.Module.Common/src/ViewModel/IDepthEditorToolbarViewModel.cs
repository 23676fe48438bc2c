/*
 * Depth editor toolbar view model contract: a paired view, an untyped context with SetContext, and
 * a reference to the depth editor view model from the images module.
 */
using Alsarel.UI.ModePanel.Module.Common.View;
using Alsarel.UI.Images.Module.Common.ViewModel;

namespace Alsarel.UI.ModePanel.Module.Common.ViewModel
{
    public interface IDepthEditorToolbarViewModel
    {
        IDepthEditorToolbarView View { get; set; }
        object MyContext { get; set; }
        IDepthEditorViewModel DepthEditorVM { get; set; }

        void SetContext(object MyContext);
    }
}
