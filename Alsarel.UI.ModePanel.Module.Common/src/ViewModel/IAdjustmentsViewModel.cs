/*
 * Adjustments view model contract: a paired view, an untyped context with a SetContext method, an
 * aperture value, and DOFSliding, which is told whether sliding is starting.
 */
using Alsarel.UI.ModePanel.Module.Common.View;
namespace Alsarel.UI.ModePanel.Module.Common.ViewModel
{
    public interface IAdjustmentsViewModel
    {
        IAdjustmentsView View { get; set; }
        object MyContext { get; set; }
        double ApertureValue { get; set; }

        void SetContext(object MyContext);
        void DOFSliding(bool isStarting);
    }
}
