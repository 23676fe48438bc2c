/*
 * Presentation view model contract: its paired view plus an untyped context, which can be set
 * through the property or through SetContext.
 */
using Alsarel.UI.ModePanel.Module.Common.View;
namespace Alsarel.UI.ModePanel.Module.Common.ViewModel
{
    public interface IPresentationViewModel
    {
        IPresentationView View { get; set; }
        object MyContext { get; set; }
        void SetContext(object MyContext);
    }
}
