/*
 * Flags shared by effect data: enabled, soloed and editable state.
 */
using Alsarel.UI.Common;

namespace Alsarel.UI.Models
{
    public interface IBaseFxData
    {
        bool IsEnabled { get; set; }
        bool IsSolo { get; set; }
        bool CanEdit { get; set; }
    }
}
