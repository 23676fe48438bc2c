/*
 * Effect data that adds, on top of the shared flags, the underlying depth effect data and the
 * session it belongs to.
 */
using Alsarel.UI.Common;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Models;

namespace Alsarel.UI.Models
{
    public interface IFxData : IBaseFxData
    {
        IDepthFxData DfxData { get; }
        IDepthFXSession CurrentSession { get; set; }
    }
}
