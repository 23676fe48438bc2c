/*
 * View model contract for a connected device typed as IUsbCamera, with its view, a filter flag, a
 * context object and deletion of the current selections.
 */
#region Namespaces

using Alsarel.UI.Common;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Models;

#endregion

namespace Alsarel.UI.Images.Module.Common.ViewModel
{
    public interface IDeviceViewModel
    {
        IDeviceView View { get; set; }

        IUsbCamera CurrentDevice { get; set; }

        bool IsNewFilterOn { get; set; }

        object MyContext { get; set; }

        void DeleteSelections();
    }
}
