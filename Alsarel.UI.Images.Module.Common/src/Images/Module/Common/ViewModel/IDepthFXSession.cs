/*
 * Editing session for the depth effects of one picture. It holds the picture, its view parameters,
 * the filter containers, and undo and redo stacks of IDfxCommand entries. Toolbar view models
 * connect and disconnect from it. Adjustments and slider drags are bracketed by their Start and
 * End calls. Container and effect edits go through the create, duplicate and drop operations.
 * Sessions are obtained through IDepthFXSessionInfo.LoadSession.
 */
#region Namespaces

using System.Collections.Generic;
using System.Collections.ObjectModel;
using Alsarel.UI.Common;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Events;

#endregion

namespace Alsarel.UI.Images.Module.Common.ViewModel
{
    /// <summary>
    /// Editing session for the depth effects of a picture.
    /// </summary>
    public interface IDepthFXSession
    {
        IEventAggregator EventAggr { get; set; }
        IPicture CurrentPicture { get; set; }
        IViewParameters VP { get; set; }
        bool IsUndoing { get; set; }
        bool IsLoadingProperties { get; set; }
        bool IsDraggingSlider { get; set; }
        IDfxCommand CurrentUndo { get; set; }
        ObservableStack<IDfxCommand> UndoStack { get; set; }
        ObservableStack<IDfxCommand> RedoStack { get; set; }
        ObservableCollection<FilterContainer> FilterContainers { get; set; }
        IList<IDepthFxContainer> ContainerList { get; set; }

        object GetContexts();
        bool ValidContext(object context);
        void Connect(ViewModelBase depthFXToolbarViewModel);
        void Disconnect(ViewModelBase depthFXToolbarViewModel);
        void StartAdjusting();
        void EndAdjusting();
        void StartDrag();
        /// <summary>
        /// The flag tells the session whether to update the slider value when the drag ends.
        /// </summary>
        void EndDrag(bool updateSliderValue);
        void UpdateDfxData();
        bool CanAddUndoItem();
        /// <summary>
        /// Generic so a property of any type can be compared; it receives the owning data object,
        /// the property name, and the old and new values.
        /// </summary>
        void CheckUndo<T>(ModelBase data, string propName, T oldValue, T newValue);
        FilterContainer CreateContainer();
        FilterContainer DuplicateContainer(FilterContainer pastefc);
        FxData DuplicateFxData(FxData fxData);
        /// <summary>
        /// Same drop signatures as IDropFxData, taking both the target and source containers and an
        /// isMove flag.
        /// </summary>
        void DropMask(FilterContainer targetContainer, FilterMask droppedMask, FilterMask targetMask, bool isMove, FilterContainer sourceContainer);
        void DropEffect(FilterContainer targetContainer, FilterEffect droppedEffect, FilterEffect targetEffect, bool isMove, FilterContainer sourceContainer);
    }
}
