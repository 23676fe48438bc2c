/*
 * Two drop operations, one for masks and one for effects. Each takes the target container, the
 * dropped item, the item at the drop target, a move flag and the source container.
 */
#region Namespaces

using Alsarel.UI.Models;

#endregion

namespace Alsarel.UI.Images.Module.Common.ViewModel
{
    /// <summary>
    /// Handles dropping masks and effects onto containers.
    /// </summary>
    public interface IDropFxData
    {
        void DropMask(FilterContainer targetContainer, FilterMask droppedMask, FilterMask targetMask, bool isMove, FilterContainer sourceContainer);
        void DropEffect(FilterContainer targetContainer, FilterEffect droppedEffect, FilterEffect targetEffect, bool isMove, FilterContainer sourceContainer);
    }
}
