/*
 * Contract for a device view: a view model reference plus select-all, unselect-all and clearing of
 * an album field.
 */
#region Namespaces

using Alsarel.UI.Images.Module.Common.ViewModel;

#endregion //Namespaces

namespace Alsarel.UI.Images.Module.Common.View
{
    public interface IDeviceView
    {
        IDeviceViewModel ViewModel { get; set; }
        void SelectAll();
        void UnSelectAll();
        void ClearAlbumField();
    }
}
