/*
 * Depth FX toolbar view model contract: it pairs with its view, tracks the current picture, that
 * picture's view model and the depth FX session, and keeps an observable list of filter
 * containers. Callers look up the container for an FxData, add masks and effects by type to a
 * container, and apply dropped masks and effects.
 */
using Alsarel.UI.ModePanel.Module.Common.View;
using Alsarel.UI.Models;
using Alsarel.UI.Common;
using Alsarel.UI.Images.Module.Common.ViewModel;
using System.Collections.ObjectModel;

namespace Alsarel.UI.ModePanel.Module.Common.ViewModel
{
    public interface IDepthFXToolbarViewModel
    {
        IDepthFXToolbarView View { get; set; }
        object MyContext { get; set; }
        IPictureViewModel PictureVM { get; set; }
        IPicture CurrentPicture { get; set; }
        IDepthFXSession CurrentSession { get; set; }
        ObservableCollection<FilterContainer> FilterContainers { get; set; }

        void SetContext(object MyContext);
        FilterContainer FindContainer(FxData fxData);
        void AddMask(FilterContainer filterContainer, FilterMaskType fm);
        void AddEffect(FilterContainer filterContainer, FilterEffectType fe);
        /// <summary>
        /// A drop names the target container, the dropped item, the item it landed on, whether it
        /// is a move, and the container it came from.
        /// </summary>
        void DropMask(FilterContainer targetContainer, FilterMask droppedMask, FilterMask targetMask, bool isMove, FilterContainer sourceContainer);
        void DropEffect(FilterContainer targetContainer, FilterEffect droppedEffect, FilterEffect targetEffect, bool isMove, FilterContainer sourceContainer);
        void UpdateSelection(object selections);
    }
}
