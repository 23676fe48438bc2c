/*
 * Backs the depth-effects toolbar. It exposes commands for the view, listens for aggregated UI
 * events (undo, redo, copy, paste, cut, delete, toggles, moves), and turns each structural edit of
 * filter containers, masks and effects into a DfxEditCommand subclass run through DoEdit. Those
 * commands change the IDepthFXSession loaded for the current picture, wrapping each change in
 * StartAdjusting/EndAdjusting with IsUndoing raised, and undo/redo replay them between the
 * session's two stacks. The shell view model from SetContext supplies context and selection, and
 * the picture view model supplies the picture and solo preview. CheckCanEditDfx derives the
 * warning and edit flags from the picture, and the drag-and-drop members map dropped items and
 * presets into the same edit commands.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Forms;
using Alsarel.UI.Common.Controls.ColorPicker;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Common.Controls;
using Alsarel.UI.Common.Events;
using Alsarel.UI.ModePanel.Module.Common.View;
using Alsarel.UI.Images.Provider.Common;
using LFWrapper;

namespace Alsarel.UI.ModePanel.Module.Common.ViewModel
{
    /// <summary>
    /// The class is also the drag-and-drop endpoint for its own tree: Insert and AddNew receive
    /// dropped containers, masks, effects and presets and turn each into a DoEdit call, while most
    /// of the IDragSource members it implements return fixed answers.
    /// </summary>
    public class DepthFXToolbarViewModel : ViewModelBase, IDepthFXToolbarViewModel, Alsarel.UI.Common.Behaviors.IDropTarget, IDragSource,
        IDropFxData
    {
        #region Inner class DepthFX Edit Command

        /// <summary>
        /// Base for every undoable structural edit; DoEdit fills all of its properties before
        /// calling Execute, and the undo and redo handlers later call Undo and Execute on the same
        /// instance. The base methods do nothing, so each subclass decides which operands it reads.
        /// Because Execute runs again on redo, subclasses write back into these properties the
        /// instances they actually inserted, so the following Undo acts on the object now in the
        /// list.
        /// </summary>
        public class DfxEditCommand :
            IDfxEditCommand
        {
            /// <summary>
            /// Mask or effect type string read only by DfxCreateCommand, where an empty value means
            /// create a container; every other caller passes string.Empty.
            /// </summary>
            public string EffectType { get; set; }

            public ModelBase DfxData { get; set; }

            /// <summary>
            /// Session the command edits; DoEdit sets it to _CurrentSession when the command is
            /// made, so a command replayed later still edits the session it was created for.
            /// </summary>
            public IDepthFXSession CurrentSession { get; set; }

            /// <summary>
            /// Session a dragged container came from when it is dropped from another toolbar view
            /// model; DoEdit leaves it null otherwise, and DfxMoveCommand then falls back to
            /// CurrentSession.
            /// </summary>
            public IDepthFXSession SourceSession { get; set; }

            public FilterContainer SourceContainer { get; set; }

            public FilterContainer TargetContainer { get; set; }

            /// <summary>
            /// Original position, read only by DfxMoveCommand to restore a moved item or container;
            /// the other callers pass -1.
            /// </summary>
            public int SourceIndex { get; set; }

            /// <summary>
            /// Insertion position in the target list, or for delete commands the position the item
            /// held before removal so Undo can put it back there.
            /// </summary>
            public int TargetIndex { get; set; }

            /// <summary>
            /// The mask or effect being deleted, inserted or moved; null means the command acts on
            /// a container instead, and that null test is how each subclass picks its branch.
            /// </summary>
            public FxData SourceItem { get; set; }

            /// <summary>
            /// Anchor item for replace and relative moves; the third argument given to
            /// InsertMask/InsertEffect with it is true for replace and false for move.
            /// </summary>
            public FxData TargetItem { get; set; }

            public virtual void Undo()
            {
            }

            public virtual void Execute()
            {
            }

            public virtual void UpdateNewValue()
            {
            }
        }

        #endregion Inner class DepthFX Edit Command

        #region Inner class DepthFX Delete/Cut Command

        /// <summary>
        /// Removes an item or container. Execute removes SourceItem from SourceContainer, or when
        /// SourceItem is null removes SourceContainer itself from the session list; Undo inserts it
        /// again at TargetIndex. Example: deleting the third effect of a container records
        /// TargetIndex 2 in OnDeleteFxDataCommand, so Undo calls InsertEffect(item, 2) and the
        /// effect returns to its old slot.
        /// </summary>
        public class DfxDeleteCutCommand : DfxEditCommand
        {
            public override void Undo()
            {
                base.Undo();
                // Every command body in this class follows the same sequence: IsUndoing true,
                // StartAdjusting, the mutation, EndAdjusting, IsUndoing false. New branches must
                // keep both pairs matched and in this order.
                CurrentSession.IsUndoing = true;
                CurrentSession.StartAdjusting();
                if (SourceItem != null)
                {
                    // The mask/effect decision comes from the item's DfxData and selects both the
                    // insert method and the cast; with the as operator a mask cast to FilterEffect
                    // would give null.
                    bool isMask = ModelUtilities.IsMask(SourceItem.DfxData);
                    if (SourceContainer != null)
                    {
                        // SourceItem is replaced by the instance InsertMask/InsertEffect returns,
                        // so a redo of Execute removes the object now in the container rather than
                        // the one removed earlier.
                        if (isMask)
                            // If we deleted mask, add back to container
                            SourceItem = SourceContainer.InsertMask(SourceItem as FilterMask, TargetIndex);
                        else
                            // If we deleted effect, add back to container
                            SourceItem = SourceContainer.InsertEffect(SourceItem as FilterEffect, TargetIndex);
                    }
                }
                else if (SourceContainer != null)
                    // If we deleted container, add back to filter containers
                    CurrentSession.FilterContainers.Insert(TargetIndex, SourceContainer);
                CurrentSession.EndAdjusting();
                CurrentSession.IsUndoing = false;
            }

            /// <summary>
            /// Runs both for the first delete through DoEdit and for each redo; RemoveFxData is
            /// given the object itself, with the mask flag saying which of the container's lists it
            /// is in.
            /// </summary>
            public override void Execute()
            {
                base.Execute();
                CurrentSession.IsUndoing = true;
                CurrentSession.StartAdjusting();
                if (SourceItem != null)
                {
                    bool isMask = ModelUtilities.IsMask(SourceItem.DfxData);
                    if (SourceContainer != null)
                        SourceContainer.RemoveFxData(SourceItem, isMask);
                }
                else if (SourceContainer != null)
                    CurrentSession.FilterContainers.Remove(SourceContainer);
                CurrentSession.EndAdjusting();
                CurrentSession.IsUndoing = false;
            }
        }

        #endregion Inner class DepthFX Delete/Cut Command

        #region Inner class DepthFX Create Command

        /// <summary>
        /// Creates a new item or container. With a non-empty EffectType, Execute creates a mask or
        /// effect at TargetIndex in TargetContainer and keeps the result in SourceItem; with an
        /// empty one it creates a container, inserts it at TargetIndex and keeps it in
        /// TargetContainer. Undo removes whichever it kept. A redo calls the create method again,
        /// so each redo yields a fresh instance.
        /// </summary>
        public class DfxCreateCommand : DfxEditCommand
        {
            public override void Undo()
            {
                base.Undo();
                CurrentSession.IsUndoing = true;
                CurrentSession.StartAdjusting();
                if (SourceItem != null)
                {
                    bool isMask = ModelUtilities.IsMask(SourceItem.DfxData);
                    if (TargetContainer != null)
                        // If we added mask, remove from container
                        TargetContainer.RemoveFxData(SourceItem, isMask);
                }
                else if (TargetContainer != null)
                    // If we added container, remove from filter containers
                    CurrentSession.FilterContainers.Remove(TargetContainer);
                CurrentSession.EndAdjusting();
                CurrentSession.IsUndoing = false;
            }

            public override void Execute()
            {
                base.Execute();
                CurrentSession.IsUndoing = true;
                CurrentSession.StartAdjusting();
                // OnAddContainerCommand passes string.Empty, which is how a container creation is
                // told apart from AddMask/AddEffect, which pass the string mapped from the mask or
                // effect type.
                if (!string.IsNullOrEmpty(EffectType))
                {
                    // Create the mask or effect, insert into container
                    bool isMask = ModelUtilities.IsMask(EffectType);
                    if (TargetContainer != null)
                        if (isMask)
                            SourceItem = TargetContainer.CreateMask(TargetIndex, EffectType);
                        else
                            SourceItem = TargetContainer.CreateEffect(TargetIndex, EffectType);
                }
                else
                {
                    // Create container, insert into filter containers
                    TargetContainer = CurrentSession.CreateContainer();
                    CurrentSession.FilterContainers.Insert(TargetIndex, TargetContainer);
                }
                CurrentSession.EndAdjusting();
                CurrentSession.IsUndoing = false;
            }
        }

        #endregion Inner class DepthFX Create Command

        #region Inner class DepthFX Add/Paste Command

        /// <summary>
        /// Inserts an existing item or a copy of a container. When SourceItem is set it is inserted
        /// into TargetContainer at TargetIndex; otherwise TargetContainer is the clipboard or
        /// preset container, and a duplicate of it is inserted at TargetIndex. Undo removes
        /// SourceItem from TargetContainer, or TargetContainer from the session list, which by then
        /// refers to the inserted duplicate.
        /// </summary>
        public class DfxAddPasteCommand : DfxEditCommand
        {
            public override void Undo()
            {
                base.Undo();
                CurrentSession.IsUndoing = true;
                CurrentSession.StartAdjusting();
                if (SourceItem != null)
                {
                    bool isMask = ModelUtilities.IsMask(SourceItem.DfxData);
                    if (TargetContainer != null)
                        // If we added mask, remove from container
                        TargetContainer.RemoveFxData(SourceItem, isMask);
                }
                else if (TargetContainer != null)
                    // If we added container, remove from filter containers
                    CurrentSession.FilterContainers.Remove(TargetContainer);
                CurrentSession.EndAdjusting();
                CurrentSession.IsUndoing = false;
            }

            public override void Execute()
            {
                base.Execute();
                CurrentSession.IsUndoing = true;
                CurrentSession.StartAdjusting();
                if (SourceItem != null)
                {
                    bool isMask = ModelUtilities.IsMask(SourceItem.DfxData);
                    if (TargetContainer != null)
                        if (isMask)
                            SourceItem = TargetContainer.InsertMask(SourceItem as FilterMask, TargetIndex);
                        else
                            SourceItem = TargetContainer.InsertEffect(SourceItem as FilterEffect, TargetIndex);
                }
                else if (TargetContainer != null)
                {
                    // Overwriting TargetContainer with the duplicate is what lets Undo remove the
                    // inserted container; each redo duplicates the previously inserted one again,
                    // so the object in the list changes on every redo.
                    TargetContainer = CurrentSession.DuplicateContainer(TargetContainer);
                    CurrentSession.FilterContainers.Insert(TargetIndex, TargetContainer);
                }
                CurrentSession.EndAdjusting();
                CurrentSession.IsUndoing = false;
            }
        }

        #endregion Inner class DepthFX Add/Paste Command

        #region Inner class DepthFX Replace Command

        /// <summary>
        /// Swaps one item or container for another in place. For items, Execute inserts SourceItem
        /// (the clipboard copy) against TargetItem with the replace flag set, and Undo does the
        /// reverse with the two roles swapped. For containers the command swaps duplicates in and
        /// out, as traced in Execute and Undo below.
        /// </summary>
        public class DfxReplaceCommand : DfxEditCommand
        {
            public override void Undo()
            {
                base.Undo();
                CurrentSession.IsUndoing = true;
                CurrentSession.StartAdjusting();
                if (SourceItem != null)
                {
                    bool isMask = ModelUtilities.IsMask(SourceItem.DfxData);
                    // TargetItem is rewritten with the reinserted instance while SourceItem still
                    // names the inserted copy, so the next redo replaces that instance again.
                    if (TargetItem != null)
                        if (isMask)
                            TargetItem = TargetContainer.InsertMask(TargetItem as FilterMask,
                                SourceItem as FilterMask, true);
                        else
                            TargetItem = TargetContainer.InsertEffect(TargetItem as FilterEffect,
                                SourceItem as FilterEffect, true);
                }
                else if (TargetContainer != null)
                {
                    // Container undo example: the list is [A,X1,C] after X1, a duplicate of
                    // clipboard container X, replaced B at index 1. Undo duplicates B to B1 and
                    // inserts it at 1, giving [A,B1,X1,C], then removes SourceContainer X1, giving
                    // [A,B1,C]; TargetContainer now refers to B1 for the next redo.
                    TargetContainer = CurrentSession.DuplicateContainer(TargetContainer);
                    CurrentSession.FilterContainers.Insert(TargetIndex, TargetContainer);
                    CurrentSession.FilterContainers.Remove(SourceContainer);
                }
                CurrentSession.EndAdjusting();
                CurrentSession.IsUndoing = false;
            }

            public override void Execute()
            {
                base.Execute();
                CurrentSession.IsUndoing = true;
                CurrentSession.StartAdjusting();
                if (SourceItem != null)
                {
                    bool isMask = ModelUtilities.IsMask(SourceItem.DfxData);
                    if (TargetContainer != null && TargetItem != null)
                    {
                        if (isMask)
                            SourceItem = TargetContainer.InsertMask(SourceItem as FilterMask, TargetItem as FilterMask,
                                true);
                        else
                            SourceItem = TargetContainer.InsertEffect(SourceItem as FilterEffect,
                                TargetItem as FilterEffect, true);
                    }
                }
                else if (TargetContainer != null)
                {
                    // Execute example: list [A,B,C], replacing B (TargetIndex 1) with clipboard
                    // container X. The duplicate X1 is inserted at 1, giving [A,X1,B,C], then B is
                    // removed, giving [A,X1,C]; SourceContainer becomes X1 so Undo removes it.
                    SourceContainer = CurrentSession.DuplicateContainer(SourceContainer);
                    CurrentSession.FilterContainers.Insert(TargetIndex, SourceContainer);
                    CurrentSession.FilterContainers.Remove(TargetContainer);
                }
                CurrentSession.EndAdjusting();
                CurrentSession.IsUndoing = false;
            }
        }

        #endregion Inner class DepthFX Replace Command

        #region Inner class DepthFX Move Command

        /// <summary>
        /// Moves an item between or within containers, or a container within or between sessions.
        /// Item moves insert first, remove the original afterwards, and keep the inserted instance
        /// in SourceItem. Container moves go through DuplicateContainer in both Execute and Undo,
        /// so the moved container is a new object after each run.
        /// </summary>
        public class DfxMoveCommand : DfxEditCommand
        {
            public override void Undo()
            {
                base.Undo();
                CurrentSession.IsUndoing = true;
                CurrentSession.StartAdjusting();
                if (SourceItem != null)
                {
                    bool isMask = ModelUtilities.IsMask(SourceItem.DfxData);
                    if (SourceContainer != null && TargetContainer != null)
                    {
                        // Undo of an item move removes the moved instance from the target and
                        // reinserts it into the source container at SourceIndex, which
                        // DropMask/DropEffect read before the move.
                        TargetContainer.RemoveFxData(SourceItem, isMask);
                        if (isMask)
                            SourceItem = SourceContainer.InsertMask(SourceItem as FilterMask, SourceIndex);
                        else
                            SourceItem = SourceContainer.InsertEffect(SourceItem as FilterEffect, SourceIndex);
                    }
                }
                else
                {
                    // Container undo: the current copy (SourceContainer) is duplicated and removed
                    // from CurrentSession, and the duplicate goes back at SourceIndex in the
                    // session it came from. Example: after moving A gave [B,A1,C,D], Undo removes
                    // A1 and inserts A2 at index 0, giving [A2,B,C,D].
                    FilterContainer newContainer = CurrentSession.DuplicateContainer(SourceContainer);
                    CurrentSession.FilterContainers.Remove(SourceContainer);
                    IDepthFXSession targetSession = (SourceSession == null) ? CurrentSession : SourceSession;
                    targetSession.FilterContainers.Insert(SourceIndex, newContainer);
                    SourceContainer = newContainer;
                }
                CurrentSession.EndAdjusting();
                CurrentSession.IsUndoing = false;
            }

            public override void Execute()
            {
                base.Execute();
                CurrentSession.IsUndoing = true;
                CurrentSession.StartAdjusting();
                if (SourceItem != null)
                {
                    bool isMask = ModelUtilities.IsMask(SourceItem.DfxData);
                    if (TargetContainer != null)
                    {
                        FxData newFxData = null;
                        // With an anchor item the new copy is placed relative to TargetItem with
                        // the replace flag false; without one it goes to TargetIndex.
                        if (TargetItem != null)
                        {
                            if (isMask)
                                newFxData = TargetContainer.InsertMask(SourceItem as FilterMask,
                                    TargetItem as FilterMask, false);
                            else
                                newFxData = TargetContainer.InsertEffect(SourceItem as FilterEffect,
                                    TargetItem as FilterEffect, false);
                        }
                        else if (isMask)
                            newFxData = TargetContainer.InsertMask(SourceItem as FilterMask, TargetIndex);
                        else
                            newFxData = TargetContainer.InsertEffect(SourceItem as FilterEffect, TargetIndex);
                        // The original is removed only after the insert, and only from
                        // SourceContainer; for a move within one container both steps act on the
                        // same container.
                        SourceContainer.RemoveFxData(SourceItem, isMask);
                        SourceItem = newFxData;
                    }
                }
                else
                {
                    // The duplicate is made before the original leaves its session; the original
                    // is removed from SourceSession when the drag came from another toolbar view
                    // model, otherwise from CurrentSession.
                    FilterContainer newContainer = CurrentSession.DuplicateContainer(SourceContainer);
                    IDepthFXSession targetSession = (SourceSession == null) ? CurrentSession : SourceSession;
                    targetSession.FilterContainers.Remove(SourceContainer);
                    if (TargetContainer != null)
                    {
                        // TargetIndex is recomputed after the removal because removing the source
                        // shifts later containers down. Example: [A,B,C,D], drag A onto C:
                        // removing A gives [B,C,D], IndexOf(C) is 1, and the duplicate A1 is
                        // inserted there, giving [B,A1,C,D]. With no target the duplicate is
                        // appended at the end.
                        TargetIndex = CurrentSession.FilterContainers.IndexOf(TargetContainer);
                        CurrentSession.FilterContainers.Insert(TargetIndex, newContainer);
                    }
                    else
                        CurrentSession.FilterContainers.Add(newContainer);
                    SourceContainer = newContainer;
                }
                CurrentSession.EndAdjusting();
                CurrentSession.IsUndoing = false;
            }
        }

        #endregion Inner class DepthFX Move Command

        #region Command

        /// <summary>
        /// Each command below is created in the constructor. UpdateMenus raises CanExecuteChanged
        /// for the clipboard, history, preset, drag, solo and container commands, but not for the
        /// Add...Mask/Effect, the two selection, AddAllToPreset or SelectImage commands.
        /// </summary>
        public AppCommand<object> AddContainerCommand { get; set; }

        public AppCommand<object> StartDragCommand { get; set; }

        public AppCommand<object> EndDragCommand { get; set; }

        public AppCommand<object> ResetSliderCommand { get; set; }

        public AppCommand<object> SoloCommand { get; set; }

        public AppCommand<object> EnableCommand { get; set; }

        public AppCommand<object> DeleteFxDataCommand { get; set; }

        public AppCommand<object> CutFxDataCommand { get; set; }

        public AppCommand<object> CopyFxDataCommand { get; set; }

        public AppCommand<object> PasteMaskCommand { get; set; }

        public AppCommand<object> ReplaceMaskCommand { get; set; }

        public AppCommand<object> PasteEffectCommand { get; set; }

        public AppCommand<object> ReplaceEffectCommand { get; set; }

        public AppCommand<object> RedoDFXCommand { get; set; }

        public AppCommand<object> UndoDFXCommand { get; set; }

        public AppCommand<object> ExportPresetsCommand { get; set; }

        public AppCommand<object> LoadPresetsCommand { get; set; }

        public AppCommand<object> UpgradeVersionCommand { get; set; }

        public AppCommand<object> ProcessCommand { get; set; }

        public AppCommand<object> DeletePresetCommand { get; set; }

        public AppCommand<object> UpdatePresetSelectionCommand { get; set; }

        public AppCommand<object> AddAllToPresetCommand { get; set; }

        public AppCommand<object> DeleteContainerCommand { get; set; }

        public AppCommand<object> RenameContainerCommand { get; set; }

        public AppCommand<object> CutContainerCommand { get; set; }

        public AppCommand<object> CopyContainerCommand { get; set; }

        public AppCommand<object> PasteContainerCommand { get; set; }

        public AppCommand<object> ReplaceContainerCommand { get; set; }

        public AppCommand<object> SaveContainerCommand { get; set; }

        public AppCommand<object> UpdateSelectionCommand { get; set; }

        public AppCommand<object> AddDepthMaskCommand { get; set; }

        public AppCommand<object> AddShape2DMaskCommand { get; set; }

        public AppCommand<object> AddShape3DMaskCommand { get; set; }

        public AppCommand<object> AddExposureEffectCommand { get; set; }

        public AppCommand<object> AddSaturationEffectCommand { get; set; }

        public AppCommand<object> AddColorEffectCommand { get; set; }

        public AppCommand<object> AddContrastEffectCommand { get; set; }

        public AppCommand<object> AddHueEffectCommand { get; set; }

        public AppCommand<object> AddColorizeEffectCommand { get; set; }

        public AppCommand<object> AddImageInsertEffectCommand { get; set; }

        public AppCommand<object> SelectImageCommand { get; set; }

        #endregion Command

        #region Variable

        /// <summary>
        /// Shell view model supplied through SetContext; it holds the current context and
        /// SelectedFxData and receives CanUndoDfx/CanRedoDfx. AddMask, AddEffect, UpdateSelection,
        /// InvalidateSoloMode and the CanUndo/CanRedo setters read it without a null check, so
        /// SetContext must have given an IShellViewModel before they run.
        /// </summary>
        private IShellViewModel _svm;
        /// <summary>
        /// Picture view model, changed only through PictureVM so its PropertyChanged hook follows
        /// it; it supplies CurrentPicture, PictureMode and SoloData.
        /// </summary>
        private IPictureViewModel _pvm;
        /// <summary>
        /// Backing field of CurrentPicture; while non-null, this view model is hooked to its
        /// property, operation-status and history events and connected to its session.
        /// </summary>
        private IPicture _currentPicture;
        private ILibraryProvider _libraryProvider;
        private IUnityContainer _container;
        /// <summary>
        /// App-wide model holding DFXPresets and the DepthFX clipboard CopiedFxData; every paste
        /// and replace here reads CopiedFxData[0] only.
        /// </summary>
        private IAppModel _AppModel;
        /// <summary>
        /// Per-picture session provider: LoadSession returns the session for a picture and IsLoaded
        /// reports whether one was already loaded.
        /// </summary>
        private IDepthFXSessionInfo _depthFXSessionInfo;
        /// <summary>
        /// Session of the current picture. UpdateDFX, FindIndexOfContainer and FindIndexesOfFilter
        /// each reload it through LoadSession, and DoEdit hands it to every command as
        /// CurrentSession.
        /// </summary>
        private IDepthFXSession _CurrentSession;
        /// <summary>
        /// Cached undo/redo availability; the setters mirror changes to the shell view model and
        /// refresh the command state.
        /// </summary>
        private bool _canUndo;
        private bool _CanRedo;
        /// <summary>
        /// Placeholder stacks until UpdateDFX swaps in the session's UndoStack and RedoStack; reset
        /// to new empty stacks when the picture becomes null. HistoryStack_PropertyChanged is
        /// attached to whichever instances are current when a picture is set.
        /// </summary>
        private ObservableStack<IDfxCommand> _undoStack = new ObservableStack<IDfxCommand>();
        private ObservableStack<IDfxCommand> _redoStack = new ObservableStack<IDfxCommand>();
        private int _VPVersion;
        private bool _ShowNonRAW;
        private bool _ShowNeedsUpgrade;
        private bool _ShowProcessNeeded;
        private bool _ShowWarningIcon;
        private bool _ShowFireflyWarning;
        private bool _CanUpgrade;
        private bool _CanEditDFX;
        private bool _savingProperties;
        /// <summary>
        /// Re-entry guard for UpdateSelection, which clears view selections and publishes the
        /// result while it runs.
        /// </summary>
        private bool _updatingSelections = false;
        /// <summary>
        /// Container list shown by the view; UpdateDFX assigns it the collection returned by the
        /// session's FilterContainers, and a null picture replaces it with an empty one.
        /// </summary>
        private ObservableCollection<FilterContainer> _FilterContainers = new ObservableCollection<FilterContainer>();
        /// <summary>
        /// First item of the latest preset-list selection; export and delete are enabled only when
        /// it is set and not read-only, and PresetNameChanging renames it.
        /// </summary>
        private DFXPreset _selectedPreset;
        private bool _PresetNameChanging;
        private IList<SetViewParameterPropertyDelegate> _viewParameterPropertiesToSave = new List<SetViewParameterPropertyDelegate>();

        #endregion Variable

        #region Constructor

        /// <summary>
        /// Stores dependencies, fills AppModel.DFXPresets only if it is still null, binds the view,
        /// creates every command, then subscribes to the aggregated events. Each subscription runs
        /// on the UI thread and passes false for keepSubscriberReferenceAlive, so the Prism
        /// aggregator holds it weakly; each handler checks IsValidContext before acting.
        /// </summary>
        public DepthFXToolbarViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IDepthFXToolbarView view,
            IUnityContainer container, ILibraryProvider libProvider, IAppModel appModel,
            IDepthFXSessionInfo depthFXSessionInfo)
            : base(eventAggr, regMgr)
        {
            _libraryProvider = libProvider;
            _AppModel = appModel;
            _depthFXSessionInfo = depthFXSessionInfo;
            // _AppModel must be assigned first, because LoadPresets fills the collection through
            // the AppModel property.
            if (_AppModel.DFXPresets == null)
                LoadPresets();
            View = view;
            View.ViewModel = this;
            _container = container;
            // Drag-and-drop flags read through the IDropTarget/IDragSource members at the end of
            // the class; their private setters are used only here.
            IsReadOnly = false;
            CanMove = true;
            AddDepthMaskCommand = new AppCommand<object>(OnAddDepthMaskCommand);
            AddShape2DMaskCommand = new AppCommand<object>(OnAddShape2DMaskCommand);
            AddShape3DMaskCommand = new AppCommand<object>(OnAddShape3DMaskCommand);
            AddExposureEffectCommand = new AppCommand<object>(OnAddExposureEffectCommand);
            AddSaturationEffectCommand = new AppCommand<object>(OnAddSaturationEffectCommand);
            AddColorEffectCommand = new AppCommand<object>(OnAddColorEffectCommand);
            AddContrastEffectCommand = new AppCommand<object>(OnAddContrastEffectCommand);
            AddHueEffectCommand = new AppCommand<object>(OnAddHueEffectCommand);
            AddColorizeEffectCommand = new AppCommand<object>(OnAddColorizeEffectCommand);
            AddImageInsertEffectCommand = new AppCommand<object>(OnAddImageInsertEffectCommand);
            AddContainerCommand = new AppCommand<object>(OnAddContainerCommand, CanAddContainerCommand);
            StartDragCommand = new AppCommand<object>(OnStartDragCommand);
            EndDragCommand = new AppCommand<object>(OnEndDragCommand);
            ResetSliderCommand = new AppCommand<object>(OnResetSliderCommand);
            SoloCommand = new AppCommand<object>(OnSoloCommand, CanSoloCommand);
            EnableCommand = new AppCommand<object>(OnEnableCommand, CanEnableCommand);
            DeleteContainerCommand = new AppCommand<object>(OnDeleteContainerCommand, CanDeleteContainerCommand);
            RenameContainerCommand = new AppCommand<object>(OnRenameContainerCommand, CanRenameContainerCommand);
            RedoDFXCommand = new AppCommand<object>(OnRedoDFXCommand, CanRedoDFXCommand);
            UndoDFXCommand = new AppCommand<object>(OnUndoDFXCommand, CanUndoDFXCommand);
            ExportPresetsCommand = new AppCommand<object>(OnExportPresetsCommand, CanExportPresetsCommand);
            LoadPresetsCommand = new AppCommand<object>(OnLoadPresetsCommand, CanLoadPresetsCommand);
            DeletePresetCommand = new AppCommand<object>(OnDeletePresetCommand, CanDeletePresetCommand);
            UpdatePresetSelectionCommand = new AppCommand<object>(OnUpdatePresetSelectionCommand, CanUpdatePresetSelectionCommand);
            UpgradeVersionCommand = new AppCommand<object>(OnUpgradeVersionCommand, CanUpgradeVersionCommand);
            ProcessCommand = new AppCommand<object>(OnProcessCommand, CanProcessCommand);
            AddAllToPresetCommand = new AppCommand<object>(OnAddAllToPresetCommand, CanAddAllToPresetCommand);
            DeleteFxDataCommand = new AppCommand<object>(OnDeleteFxDataCommand, CanDeleteFxDataCommand);
            CopyFxDataCommand = new AppCommand<object>(OnCopyFxDataCommand, CanCopyFxDataCommand);
            CutFxDataCommand = new AppCommand<object>(OnCutFxDataCommand, CanCutFxDataCommand);
            ReplaceMaskCommand = new AppCommand<object>(OnReplaceMaskCommand, CanReplaceMaskCommand);
            PasteMaskCommand = new AppCommand<object>(OnPasteMaskCommand, CanPasteMaskCommand);
            ReplaceEffectCommand = new AppCommand<object>(OnReplaceEffectCommand, CanReplaceEffectCommand);
            PasteEffectCommand = new AppCommand<object>(OnPasteEffectCommand, CanPasteEffectCommand);
            SaveContainerCommand = new AppCommand<object>(OnSaveContainerCommand, CanSaveContainerCommand);
            ReplaceContainerCommand = new AppCommand<object>(OnReplaceContainerCommand, CanReplaceContainerCommand);
            PasteContainerCommand = new AppCommand<object>(OnPasteContainerCommand, CanPasteContainerCommand);
            CopyContainerCommand = new AppCommand<object>(OnCopyContainerCommand, CanCopyContainerCommand);
            CutContainerCommand = new AppCommand<object>(OnCutContainerCommand, CanCutContainerCommand);
            UpdateSelectionCommand = new AppCommand<object>(OnUpdateSelectionCommand, CanUpdateSelectionCommand);
            SelectImageCommand = new AppCommand<object>(OnSelectImageCommand, CanSelectImageCommand);

            // Subscribe to events
            EventAggregator.GetEvent<UndoDepthFXEvent>()
                .Subscribe(OnUndoDepthFXEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<RedoDepthFXEvent>()
                .Subscribe(OnRedoDepthFXEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<CopyFxDataEvent>()
                .Subscribe(OnCopyFxDataEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<PasteFxDataEvent>()
                .Subscribe(OnPasteFxDataEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<DeleteFxDataEvent>()
                .Subscribe(OnDeleteFxDataEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<CutFxDataEvent>()
                .Subscribe(OnCutFxDataEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ShowDepthFXEvent>()
                .Subscribe(OnShowDepthFX, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ToggleOnOffEvent>()
                .Subscribe(OnToggleOnOffEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ToggleInvertEvent>()
                .Subscribe(OnToggleInvertEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ToggleSoloEvent>()
                .Subscribe(OnToggleSoloEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<MoveSelectionEvent>()
                .Subscribe(OnMoveSelectionEvent, ThreadOption.UIThread, false);
        }
        #endregion Constructor

        #region Properties

        public IDepthFXToolbarView View { get; set; }

        /// <summary>
        /// Setter moves the PropertyChanged hook from the old picture view model to the new one, so
        /// only the current one drives PictureVM_PropertyChanged; assigning the same instance does
        /// nothing.
        /// </summary>
        public IPictureViewModel PictureVM
        {
            get => _pvm;
            set
            {
                if (_pvm != value)
                {
                    if (_pvm != null)
                        _pvm.PropertyChanged -= PictureVM_PropertyChanged;
                    _pvm = value;
                    if (_pvm != null)
                        _pvm.PropertyChanged += PictureVM_PropertyChanged;
                    OnPropertyChanged("PictureVM");
                }
            }
        }

        /// <summary>
        /// Switching pictures runs in a fixed order: unhook the old picture, its operation statuses
        /// and history stacks, and disconnect from its session while CurrentSession still belongs
        /// to it; store the new picture; then UpdateDFX loads the new session and stacks before the
        /// stack hooks and Connect are applied to them. A null picture gets fresh empty stacks and
        /// container list. Undo/redo availability is then recomputed from whichever stacks are
        /// current.
        /// </summary>
        public IPicture CurrentPicture
        {
            get => _currentPicture;
            set
            {
                if (_currentPicture != value)
                {
                    if (_currentPicture != null)
                    {
                        _currentPicture.PropertyChanged -= Picture_PropertyChanged;
                        _currentPicture.Operations.OperationStatuses.CollectionChanged -=
                            OperationStatuses_CollectionChanged;
                        _undoStack.PropertyChanged -= HistoryStack_PropertyChanged;
                        _redoStack.PropertyChanged -= HistoryStack_PropertyChanged;
                        CurrentSession.Disconnect(this);
                    }
                    _currentPicture = value;
                    OnPropertyChanged("CurrentPicture");
                    if (_currentPicture != null)
                    {
                        // Must run before the hooks below: it replaces _CurrentSession, _undoStack
                        // and _redoStack, and the following lines attach to the replacements.
                        UpdateDFX();
                        _currentPicture.PropertyChanged += Picture_PropertyChanged;
                        _currentPicture.Operations.OperationStatuses.CollectionChanged +=
                            OperationStatuses_CollectionChanged;
                        _undoStack.PropertyChanged += HistoryStack_PropertyChanged;
                        _redoStack.PropertyChanged += HistoryStack_PropertyChanged;
                        _CurrentSession.Connect(this);
                    }
                    else
                    {
                        // The null branch leaves _CurrentSession as it was, already disconnected
                        // above, and the next non-null picture skips Disconnect because
                        // _currentPicture is null by then.
                        _undoStack = new ObservableStack<IDfxCommand>();
                        _redoStack = new ObservableStack<IDfxCommand>();
                        FilterContainers = new ObservableCollection<FilterContainer>();
                    }

                    CanUndo = _undoStack.Count > 0;
                    CanRedo = _redoStack.Count > 0;
                    // Raised explicitly because CanUndo/CanRedo notify only when their value
                    // changes, while the commands' CanExecute reads stack instances that may have
                    // just been swapped.
                    UndoDFXCommand.RaiseCanExecuteChanged();
                    RedoDFXCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public int VPVersion
        {
            get => _VPVersion;
            set
            {
                if (_VPVersion != value)
                {
                    _VPVersion = value;
                    OnPropertyChanged("VPVersion");
                }
            }
        }

        /// <summary>
        /// Setter notifies only on change; UpdateDFX and the index helpers assign _CurrentSession
        /// directly, so those reloads raise no PropertyChanged.
        /// </summary>
        public IDepthFXSession CurrentSession
        {
            get => _CurrentSession;
            set
            {
                if (_CurrentSession != value)
                {
                    _CurrentSession = value;
                    OnPropertyChanged("CurrentSession");
                }
            }
        }

        /// <summary>
        /// These status flag setters raise PropertyChanged on every assignment, even for an
        /// unchanged value; CheckCanEditDfx assigns all of them on each call.
        /// </summary>
        public bool CanEditDFX
        {
            get => _CanEditDFX;
            set
            {
                _CanEditDFX = value;
                OnPropertyChanged("CanEditDFX");
            }
        }

        public bool ShowNonRAW
        {
            get => _ShowNonRAW;
            set
            {
                _ShowNonRAW = value;
                OnPropertyChanged("ShowNonRAW");
            }
        }

        public bool ShowNeedsUpgrade
        {
            get => _ShowNeedsUpgrade;
            set
            {
                _ShowNeedsUpgrade = value;
                OnPropertyChanged("ShowNeedsUpgrade");
            }
        }

        public bool ShowProcessNeeded
        {
            get => _ShowProcessNeeded;
            set
            {
                _ShowProcessNeeded = value;
                OnPropertyChanged("ShowProcessNeeded");
            }
        }

        public bool CanUpgrade
        {
            get => _CanUpgrade;
            set
            {
                _CanUpgrade = value;
                OnPropertyChanged("CanUpgrade");
            }
        }

        public bool ShowWarningIcon
        {
            get => _ShowWarningIcon;
            set
            {
                _ShowWarningIcon = value;
                OnPropertyChanged("ShowWarningIcon");
            }
        }

        public bool ShowFireflyWarning
        {
            get => _ShowFireflyWarning;
            set
            {
                _ShowFireflyWarning = value;
                OnPropertyChanged("ShowFireflyWarning");
            }
        }

        /// <summary>
        /// Changes only on a real transition; it then notifies bindings, mirrors the value to the
        /// shell view model's CanUndoDfx and refreshes UndoDFXCommand.
        /// </summary>
        public bool CanUndo
        {
            get => _canUndo;
            set
            {
                if (_canUndo != value)
                {
                    _canUndo = value;
                    OnPropertyChanged("CanUndo");
                    _svm.CanUndoDfx = _canUndo;
                    UndoDFXCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool CanRedo
        {
            get => _CanRedo;
            set
            {
                if (_CanRedo != value)
                {
                    _CanRedo = value;
                    _svm.CanRedoDfx = _CanRedo;
                    OnPropertyChanged("CanRedo");
                    RedoDFXCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Replaced as a whole by UpdateDFX and by a null picture; the view binds to whichever
        /// collection is current.
        /// </summary>
        public ObservableCollection<FilterContainer> FilterContainers
        {
            get => _FilterContainers;
            set
            {
                if (_FilterContainers != value)
                {
                    _FilterContainers = value;
                    OnPropertyChanged("FilterContainers");
                }
            }
        }

        public IAppModel AppModel
        {
            get => _AppModel;
            set
            {
                if (_AppModel != value)
                {
                    _AppModel = value;
                    OnPropertyChanged("AppModel");
                }
            }
        }

        /// <summary>
        /// Bound to the preset name editor. When it turns false and the edited PresetName differs,
        /// case- and culture-sensitively, from the stored preset's Name, the preset is renamed; any
        /// RenameError other than None puts the old name back. Example: editing "Warm" to "Warm 2"
        /// keeps the new text only if Rename returns None. _selectedPreset must be set before this
        /// becomes false.
        /// </summary>
        public bool PresetNameChanging
        {
            get => _PresetNameChanging;
            set
            {
                if (_PresetNameChanging != value)
                {
                    _PresetNameChanging = value;
                    OnPropertyChanged("PresetNameChanging");
                    if (!_PresetNameChanging && !_selectedPreset.PresetName.Equals(_selectedPreset.DepthFxPreset.Name, StringComparison.CurrentCulture))
                    {
                        // Save it
                        IDepthFxPreset.RenameError err = _selectedPreset.DepthFxPreset.Rename(_selectedPreset.PresetName);
                        if (err != IDepthFxPreset.RenameError.None)
                        {
                            // Revert
                            _selectedPreset.PresetName = _selectedPreset.DepthFxPreset.Name;
                        }
                    }
                }
            }
        }
        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Removes the same hooks the CurrentPicture setter adds and disconnects from the session,
        /// only when disposing and a picture is current.
        /// </summary>
        public override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing && _currentPicture != null)
            {
                _currentPicture.PropertyChanged -= Picture_PropertyChanged;
                _currentPicture.Operations.OperationStatuses.CollectionChanged -= OperationStatuses_CollectionChanged;
                _undoStack.PropertyChanged -= HistoryStack_PropertyChanged;
                _redoStack.PropertyChanged -= HistoryStack_PropertyChanged;
                CurrentSession.Disconnect(this);
            }
        }

        /// <summary>
        /// Moves the PropertyChanged hook from the previous shell view model to the new context.
        /// When the context is not an IShellViewModel, _svm becomes null and UpdateView is skipped,
        /// leaving the picture state as it was.
        /// </summary>
        public void SetContext(object newContext)
        {
            if (_svm != null)
                (_svm as INotifyPropertyChanged).PropertyChanged -= ShellViewModel_PropertyChanged;
            MyContext = newContext;
            _svm = this.MyContext as IShellViewModel;
            if (_svm != null)
            {
                (_svm as INotifyPropertyChanged).PropertyChanged += ShellViewModel_PropertyChanged;
                UpdateView();
            }
        }

        /// <summary>
        /// Linear search over every container, comparing with == against the container's Masks for
        /// a mask and Effects for an effect. The break leaves only the inner loop, so later
        /// containers are still scanned and, should the same instance appear twice, the last
        /// container found wins. Returns null for null input or when no container holds it.
        /// </summary>
        public FilterContainer FindContainer(FxData fxData)
        {
            FilterContainer container = null;
            if (fxData != null)
            {
                bool isMask = ModelUtilities.IsMask(fxData.DfxData);
                foreach (FilterContainer fc in FilterContainers)
                {
                    if (isMask)
                    {
                        foreach (FilterMask mask in fc.Masks)
                        {
                            if (mask == fxData)
                            {
                                container = fc;
                                break;
                            }
                        }
                    }
                    else
                    {
                        foreach (FilterEffect fe in fc.Effects)
                        {
                            if (fe == fxData)
                            {
                                container = fc;
                                break;
                            }
                        }
                    }
                }
            }
            return container;
        }

        /// <summary>
        /// Returns the position, in the freshly reloaded session's list, of the container whose
        /// underlying Container equals fxData's, so a different wrapper sharing that Container
        /// still matches. Returns -1 for a null argument, a null session or no match. Calling it
        /// also replaces _CurrentSession.
        /// </summary>
        private int FindIndexOfContainer(FilterContainer fxData)
        {
            _CurrentSession = _depthFXSessionInfo.LoadSession(_currentPicture, EventAggregator);
            int i = 0;
            int index = -1;
            if (_CurrentSession != null)
            {
                if (fxData != null)
                {
                    foreach (FilterContainer fc in _CurrentSession.FilterContainers)
                    {
                        if (fc.Container == fxData.Container)
                        {
                            index = i;
                            break;
                        }
                        i++;
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// Maps a mask or effect to (container, filter) positions in the session's raw
        /// ContainerList, using equivalence rather than identity: a container matches by
        /// IsEquivalentToExcludingFilters and a filter by IsEquivalentTo. filterIndex counts
        /// through the container's whole Filters list. Example: if the match is the third filter of
        /// the container at position 1, the result is (1, 2). A matching container without the
        /// filter does not stop the search; (-1, -1) means not found.
        /// </summary>
        public Tuple<int, int> FindIndexesOfFilter(FxData fxData)
        {
            if (fxData != null)
            {
                FilterContainer fc = FindContainer(fxData);
                if (fc != null)
                {
                    _CurrentSession = _depthFXSessionInfo.LoadSession(_currentPicture, EventAggregator);
                    int containerIndex = 0;
                    foreach (IDepthFxContainer container in _CurrentSession.ContainerList)
                    {
                        if (container.IsEquivalentToExcludingFilters(fc.Container))
                        {
                            int filterIndex = 0;
                            foreach (IDepthFxData filter in container.Filters)
                            {
                                if (filter.IsEquivalentTo(fxData.DfxData))
                                    return new Tuple<int, int>(containerIndex, filterIndex);
                                filterIndex++;
                            }
                        }
                        containerIndex++;
                    }
                }
            }
            return new Tuple<int, int>(-1, -1);
        }

        /// <summary>
        /// The new mask goes to the index of the currently selected mask when that mask belongs to
        /// fc, otherwise to 0. Example: masks [m0,m1,m2] with m2 selected gives index 2; a selected
        /// mask from another container, or a selected effect, leaves 0. The type string from
        /// EnumMapper becomes EffectType, which DfxCreateCommand passes to IsMask and CreateMask.
        /// </summary>
        public void AddMask(FilterContainer fc, FilterMaskType fm)
        {
            int index = 0;
            if (_svm.SelectedFxData != null && _svm.SelectedFxData.Count > 0 &&
                _svm.SelectedFxData[0] is FilterMask)
            {
                if (fc.Masks.Contains(_svm.SelectedFxData[0] as FilterMask))
                    index = fc.Masks.IndexOf(_svm.SelectedFxData[0] as FilterMask);
                if (index == -1)
                {
                    index = 0;
                }
            }
            InvalidateSoloMode();
            DoEdit(new DfxCreateCommand(), EnumMapper.TypedDepthFxData(fm), -1, null, null, index, null, fc);
        }

        /// <summary>
        /// Same placement rule as AddMask, applied to fc.Effects and the selected effect.
        /// </summary>
        public void AddEffect(FilterContainer fc, FilterEffectType fe)
        {
            int index = 0;
            if (_svm.SelectedFxData != null && _svm.SelectedFxData.Count > 0 &&
                _svm.SelectedFxData[0] is FilterEffect)
            {
                if (fc.Effects.Contains(_svm.SelectedFxData[0] as FilterEffect))
                    index = fc.Effects.IndexOf(_svm.SelectedFxData[0] as FilterEffect);
                if (index == -1)
                {
                    index = 0;
                }
            }
            InvalidateSoloMode();
            DoEdit(new DfxCreateCommand(), EnumMapper.TypedDepthFxData(fe), -1, null, null, index, null, fc);
        }

        /// <summary>
        /// Takes one item: the argument is treated as a single ModelBase, and anything else, a list
        /// included, counts as no item. It clears stale selections in the view, then stores and
        /// publishes the new selection through OnUpdateSelectionCommand.
        /// </summary>
        public void UpdateSelection(object selections)
        {
            // Start by updating the underlying data, so that menus are updated correctly.
            // Then, update our view's list of selections.
            if (!_updatingSelections)
            {
                _updatingSelections = true;

                ModelBase item = null;
                if (selections != null)
                {
                    item = selections as ModelBase;
                }
                // Inform the containing view of the change in selection.
                if (_svm.SelectedFxData != null && _svm.SelectedFxData.Count > 0 && item != _svm.SelectedFxData[0])
                {
                    // If we are selecting container, and previously selected something in the container,
                    // deselect the previously selected item.
                    // If we are selecting mask or effect, and previous wasn't container, deselect previous item.
                    // If we are selecting mask or effect, and previous was container, make sure containers are different.
                    // If we are selecting mask or effect, and previous was also mask or effect, make sure containers are different.
                    if (_svm.SelectedFxData[0] is FilterContainer)
                    {
                        // Container to container keeps the view's selection; container to item
                        // clears the previously selected container.
                        if (!(item is FilterContainer))
                        {
                            View.ClearSelection(null, _svm.SelectedFxData[0]);
                        }
                    }
                    else if (item is FilterContainer)
                    {
                        // Item to container: the previous item is cleared within its own
                        // container.
                        FilterContainer prevContainer = FindContainer(_svm.SelectedFxData[0] as FxData);
                        View.ClearSelection(prevContainer, _svm.SelectedFxData[0]);
                    }
                    else
                    {
                        FilterContainer prevContainer = FindContainer(_svm.SelectedFxData[0] as FxData);
                        bool prevIsMask = ModelUtilities.IsMask((_svm.SelectedFxData[0] as FxData).DfxData);
                        // Defaulting itemIsMask to the opposite of the previous kind makes a null
                        // item (a deselect) always differ, so the previous item is cleared.
                        // Examples: mask in A then effect in A clears (kinds differ); mask in A
                        // then another mask in A keeps it; mask in A then mask in B clears
                        // (containers differ).
                        bool itemIsMask = !prevIsMask;
                        FilterContainer itemContainer = null;
                        if (item != null)
                        {
                            itemIsMask = ModelUtilities.IsMask((item as FxData).DfxData);
                            itemContainer = FindContainer(item as FxData);
                        }
                        if (prevContainer != null)
                        {
                            if (itemContainer == null || itemContainer != prevContainer || prevIsMask != itemIsMask)
                            {
                                View.ClearSelection(prevContainer, _svm.SelectedFxData[0]);
                            }
                        }
                    }
                }

                // A one-item list, or an empty one for no item, is what OnUpdateSelectionCommand
                // stores on the shell and publishes.
                IList<ModelBase> selectionsToUpdate = new List<ModelBase>();
                if (item != null) selectionsToUpdate.Add(item);
                OnUpdateSelectionCommand(selectionsToUpdate);

                _updatingSelections = false;
            }
        }

        #endregion Public Methods

        #region Drop/Move Methods

        /// <summary>
        /// A move whose source container is found becomes a DfxMoveCommand; otherwise, a copy or a
        /// mask whose container cannot be found, the mask is inserted as a paste at targetIndex,
        /// which is 0 without a target mask. Example: moving a mask from index 1 of A onto the mask
        /// at index 3 of B gives SourceIndex 1, TargetIndex 3 and that mask as TargetItem.
        /// </summary>
        public void DropMask(FilterContainer targetContainer, FilterMask droppedMask, FilterMask targetMask, bool isMove,
            FilterContainer sourceContainer)
        {
            int sourceIndex = -1;
            if (isMove)
            {
                // If we didn't pass in the source container, it could be anywhere
                if (sourceContainer == null)
                    sourceContainer = FindContainer(droppedMask);
                if (sourceContainer != null)
                    sourceIndex = sourceContainer.Masks.IndexOf(droppedMask);
            }
            int targetIndex = targetMask == null ? 0 : targetContainer.Masks.IndexOf(targetMask);
            if (!isMove || sourceContainer == null)
            {
                InvalidateSoloMode();
                DoEdit(new DfxAddPasteCommand(), string.Empty, -1, droppedMask, null, targetIndex, null, targetContainer);
            }
            else
            {
                InvalidateSoloMode();
                DoEdit(new DfxMoveCommand(), string.Empty, sourceIndex, droppedMask, sourceContainer, targetIndex,
                    targetMask, targetContainer);
            }
        }

        /// <summary>
        /// Effect counterpart of DropMask with the same move-or-paste choice and index rules.
        /// </summary>
        public void DropEffect(FilterContainer targetContainer, FilterEffect droppedEffect, FilterEffect targetEffect,
            bool isMove, FilterContainer sourceContainer)
        {
            int sourceIndex = -1;
            if (isMove)
            {
                // If we didn't pass in the source container, it could be anywhere
                if (sourceContainer == null)
                    sourceContainer = FindContainer(droppedEffect);
                if (sourceContainer != null)
                    sourceIndex = sourceContainer.Effects.IndexOf(droppedEffect);
            }
            int targetIndex = targetEffect == null ? 0 : targetContainer.Effects.IndexOf(targetEffect);
            if (!isMove || sourceContainer == null)
            {
                InvalidateSoloMode();
                DoEdit(new DfxAddPasteCommand(), string.Empty, -1, droppedEffect, null, targetIndex, null,
                    targetContainer);
            }
            else
            {
                InvalidateSoloMode();
                DoEdit(new DfxMoveCommand(), string.Empty, sourceIndex, droppedEffect, sourceContainer, targetIndex,
                    targetEffect, targetContainer);
            }
        }

        #endregion Drop/Move Methods

        #region Event

        /// <summary>
        /// Moves the first selected container or item one slot up or down, clamped at the ends.
        /// Example: three containers with index 2 selected: up gives 1, down leaves 2 and nothing
        /// changes. These moves change the collections directly inside StartAdjusting/EndAdjusting
        /// and create no DfxEditCommand.
        /// </summary>
        private async void OnMoveSelectionEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                // determine whether we are moving up or down.
                bool moveUp = (bool)eventArgs.Payload;

                if (_svm.SelectedFxData != null && _svm.SelectedFxData.Count > 0)
                {
                    var selectedData = _svm.SelectedFxData;
                    if (selectedData[0] is IFilterContainer container)
                    {
                        // move container up or down.
                        int currentIndex = _FilterContainers.IndexOf(container as FilterContainer);
                        int newIndex = currentIndex;

                        if (moveUp && currentIndex > 0) newIndex--;
                        if (!moveUp && currentIndex < (_FilterContainers.Count - 1)) newIndex++;

                        if (newIndex != currentIndex)
                        {
                            CurrentSession.StartAdjusting();
                            _FilterContainers.Move(currentIndex, newIndex);
                            // After EndAdjusting the handler waits 200 ms before reselecting the
                            // moved container; the async void continuation resumes on the captured
                            // UI context. Moved masks and effects are not reselected.
                            CurrentSession.EndAdjusting();

                            // wait a little
                            await System.Threading.Tasks.Task.Delay(200);

                            // then update the selection.
                            View.MakeSelection(container as FilterContainer);
                        }
                    }
                    else if (selectedData[0] is FxData fxdata)
                    {
                        // move filter mask/effect up or down.
                        FilterContainer fc = FindContainer(fxdata);
                        // Masks and effects live in separate lists, so an item moves only among
                        // items of its own kind.
                        bool isMask = ModelUtilities.IsMask(fxdata.DfxData);
                        if (isMask)
                        {
                            FilterMask item = fxdata as FilterMask;
                            int currentIndex = fc.Masks.IndexOf(item);

                            int newIndex = currentIndex;
                            if (moveUp && currentIndex > 0) newIndex--;
                            if (!moveUp && currentIndex < (fc.Masks.Count - 1)) newIndex++;

                            if (newIndex != currentIndex)
                            {
                                CurrentSession.StartAdjusting();
                                fc.Masks.Move(currentIndex, newIndex);
                                CurrentSession.EndAdjusting();

                            }
                        }
                        else
                        {
                            FilterEffect item = fxdata as FilterEffect;
                            int currentIndex = fc.Effects.IndexOf(item);
                            int newIndex = currentIndex;

                            if (moveUp && currentIndex > 0) newIndex--;
                            if (!moveUp && currentIndex < (fc.Effects.Count - 1)) newIndex++;

                            if (newIndex != currentIndex)
                            {
                                CurrentSession.StartAdjusting();
                                fc.Effects.Move(currentIndex, newIndex);
                                CurrentSession.EndAdjusting();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only masks and effects (IFxData) can be soloed; a container first in the selection is
        /// ignored.
        /// </summary>
        private void OnToggleSoloEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                var selectedData = eventArgs.Payload as IList<ModelBase>;
                if ((selectedData != null) && selectedData.Count > 0 && selectedData[0] is IFxData)
                {
                    IFxData selectedItem = selectedData[0] as IFxData;
                    OnSoloCommand(selectedItem);
                }
            }
        }

        /// <summary>
        /// Each kind flips a different flag: a container its InvertMask, a mask the Invert of its
        /// mask data, and an effect the InvertMask of the container holding it. None of these go
        /// through DoEdit.
        /// </summary>
        private void OnToggleInvertEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                var selectedData = eventArgs.Payload as IList<ModelBase>;
                if ((selectedData != null) && selectedData.Count > 0)
                {
                    if (selectedData[0] is IFilterContainer)
                    {
                        // handle container
                        IFilterContainer containerItem = selectedData[0] as IFilterContainer;
                        containerItem.InvertMask = !containerItem.InvertMask;
                    }
                    else if (selectedData[0] is IFilterMask)
                    {
                        // handle mask
                        IFxMaskData maskItem = (selectedData[0] as IFilterMask).GetMaskData();
                        maskItem.Invert = !maskItem.Invert;
                    }
                    else if (selectedData[0] is IFilterEffect)
                    {
                        // handle effect
                        FxData effectItem = selectedData[0] as FxData;
                        FilterContainer fc = FindContainer(effectItem);
                        fc.InvertMask = !fc.InvertMask;
                    }
                }
            }
        }

        /// <summary>
        /// Containers and items both go to OnEnableCommand, which accepts anything implementing
        /// IBaseFxData.
        /// </summary>
        private void OnToggleOnOffEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                var selectedData = eventArgs.Payload as IList<ModelBase>;
                if ((selectedData != null) && selectedData.Count > 0)
                {
                    if (selectedData[0] is IFilterContainer)
                    {
                        // handle container
                        IFilterContainer containerItem = selectedData[0] as IFilterContainer;
                        OnEnableCommand(containerItem);
                    }
                    else if (selectedData[0] is IFxData)
                    {
                        // handle mask
                        IFxData maskItem = selectedData[0] as IFxData;
                        OnEnableCommand(maskItem);
                    }
                }
            }
        }

        /// <summary>
        /// Cut, delete and copy all dispatch on the first selected item only: a FilterContainer
        /// goes to the container command, anything else to the mask/effect command.
        /// </summary>
        private void OnCutFxDataEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                var selectedData = eventArgs.Payload as IList<ModelBase>;
                if ((selectedData != null) && selectedData.Count > 0)
                {
                    if (selectedData[0] is FilterContainer)
                    {
                        // handle container
                        OnCutContainerCommand(selectedData[0]);
                    }
                    else
                    {
                        // handle mask/effect
                        OnCutFxDataCommand(selectedData[0]);
                    }
                }
            }
        }

        private void OnDeleteFxDataEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                var selectedData = eventArgs.Payload as IList<ModelBase>;
                if ((selectedData != null) && selectedData.Count > 0)
                {
                    if (selectedData[0] is FilterContainer)
                    {
                        // handle container
                        OnDeleteContainerCommand(selectedData[0]);
                    }
                    else
                    {
                        // handle mask/effect
                        OnDeleteFxDataCommand(selectedData[0]);
                    }
                }
            }
        }

        private void OnCopyFxDataEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                var selectedData = eventArgs.Payload as IList<ModelBase>;
                if ((selectedData != null) && selectedData.Count > 0)
                {
                    if (selectedData[0] is FilterContainer)
                        OnCopyContainerCommand(selectedData[0]);
                    else
                        OnCopyFxDataCommand(selectedData[0]);
                }
            }
        }

        /// <summary>
        /// Paste dispatch by selection and clipboard type. A selected container goes to
        /// OnPasteContainerCommand; a copied mask with a mask selected is pasted at that mask; a
        /// copied mask with an effect selected goes to index 0 of that effect's container; copied
        /// effects mirror this. A copied container with a mask or effect selected matches no
        /// branch. With nothing selected a copied container goes to index 0, while a mask or effect
        /// shows an alert because no container can receive it.
        /// </summary>
        private void OnPasteFxDataEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                var selectedData = eventArgs.Payload as IList<ModelBase>;
                if (selectedData != null)
                {
                    if (selectedData.Count > 0)
                    {
                        if (selectedData[0] is FilterContainer)
                        {
                            // handle container
                            OnPasteContainerCommand(selectedData[0] as FilterContainer);
                        }
                        else if (_AppModel.CopiedFxData[0] is FilterMask)
                        {
                            if (selectedData[0] is FilterMask)
                            {
                                // handle paste mask and replace mask
                                OnPasteMaskCommand(selectedData[0] as FilterMask);
                            }
                            else
                            {
                                // handle paste mask and replace mask
                                FxData selectedItem = selectedData[0] as FxData;
                                FilterContainer fc = FindContainer(selectedItem);
                                OnPasteContainerCommand(fc);
                            }
                        }
                        else if (_AppModel.CopiedFxData[0] is FilterEffect)
                        {
                            if (selectedData[0] is FilterEffect)
                            {
                                // handle paste mask and replace effect
                                OnPasteEffectCommand(selectedData[0] as FilterEffect);
                            }
                            else
                            {
                                // handle paste effect and replace effect
                                FxData selectedItem = selectedData[0] as FxData;
                                FilterContainer fc = FindContainer(selectedItem);
                                OnPasteContainerCommand(fc);
                            }
                        }
                    }
                    else
                    {
                        if (_AppModel.CopiedFxData[0] is FilterContainer)
                            OnPasteContainerCommand(null);
                        else
                        {
                            // The alert is resolved from the Unity container each time; its
                            // message depends on whether the clipboard holds a mask or an effect.
                            IAlertViewModel alert = _container.Resolve<IAlertViewModel>();
                            alert.MyContext = MyContext;
                            alert.AlertButtons = AlertButton.OK;
                            alert.Caption = Alsarel.Resources.Common.Properties.Resources.GeneralErrorCaption;
                            if (_AppModel.CopiedFxData[0] is FilterMask)
                                alert.Message = Alsarel.Resources.Common.Properties.Resources.PasteMaskErrorMessage;
                            else if (_AppModel.CopiedFxData[0] is FilterEffect)
                                alert.Message = Alsarel.Resources.Common.Properties.Resources.PasteEffectErrorMessage;
                            alert.ShowAlert();
                        }
                    }
                }
            }
        }

        private void OnUndoDepthFXEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                OnUndoDFXCommand(null);
            }
        }

        private void OnRedoDepthFXEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                OnRedoDFXCommand(null);
            }
        }

        /// <summary>
        /// Re-reads the picture because it may have changed while another mode was active; an
        /// unchanged picture is ignored by the setter, but CheckCanEditDfx still refreshes the
        /// flags.
        /// </summary>
        private void OnShowDepthFX(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context) && _pvm != null)
            {
                // We may have been in some other mode than DepthFX, which means that this view model
                //  assumed that CurrentPicture was null. We need to check again since picture may have changed
                //  in the other mode.
                CurrentPicture = _pvm.CurrentPicture;
                CheckCanEditDfx();
            }
        }

        /// <summary>
        /// Reacts only to CurrentContext. Entering a DepthFX context runs UpdateView; otherwise the
        /// picture view model follows the context, and the picture is kept, with
        /// SetDepthFXModeEvent published, only while the window's selected mode is DepthFX, else
        /// cleared, which unhooks the old picture.
        /// </summary>
        private void ShellViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("CurrentContext", StringComparison.InvariantCultureIgnoreCase))
            {
                if (_svm != null && _svm.IsDepthFXContext())
                {
                    UpdateView();
                }
                else
                {
                    if (_svm.CurrentContext is IPictureViewModel)
                        PictureVM = _svm.CurrentContext as IPictureViewModel;
                    else
                        PictureVM = null;
                    IWindowModel wm = _svm as IWindowModel;
                    if (_pvm != null && wm != null && wm.SelectedAppMode == AppMode.DepthFXMode)
                    {
                        CurrentPicture = _pvm.CurrentPicture;
                        EventAggregator.GetEvent<SetDepthFXModeEvent>().Publish(new AlsarelUIEventArgs
                        {
                            Context = MyContext,
                            Payload = true
                        });
                    }
                    else
                        CurrentPicture = null;
                    CheckCanEditDfx();
                }
            }
        }

        /// <summary>
        /// While the window is in DepthFX mode a new picture is adopted at once, but the mode event
        /// is published only outside full screen.
        /// </summary>
        private void PictureVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("CurrentPicture", StringComparison.InvariantCultureIgnoreCase))
            {
                IWindowModel wm = _svm as IWindowModel;
                if (wm != null && wm.SelectedAppMode == AppMode.DepthFXMode)
                {
                    CurrentPicture = _pvm.CurrentPicture;
                    // Don't do anything if the viewer is full screen - we keep the old mode until the user goes back to main window.
                    if (_pvm.PictureMode != PictureMode.FullScreen)
                    {
                        EventAggregator.GetEvent<SetDepthFXModeEvent>().Publish(new AlsarelUIEventArgs
                        {
                            Context = MyContext,
                            Payload = true
                        });
                    }
                    CheckCanEditDfx();
                }
            }
        }

        /// <summary>
        /// Only in full-screen mode do changes of CanBeAdjusted, IsReadOnly or AccelStacks re-run
        /// UpdateView; in other modes these notifications are ignored here.
        /// </summary>
        private void Picture_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("CanBeAdjusted", StringComparison.InvariantCultureIgnoreCase)
                || e.PropertyName.Equals("IsReadOnly", StringComparison.InvariantCultureIgnoreCase))
            {
                if (_pvm != null && _pvm.PictureMode == PictureMode.FullScreen) UpdateView();
            }
            else if (e.PropertyName.Equals("AccelStacks", StringComparison.InvariantCultureIgnoreCase))
            {
                if (_pvm != null && _pvm.PictureMode == PictureMode.FullScreen) UpdateView();
            }
        }

        /// <summary>
        /// Operation statuses gate ProcessCommand and UpgradeVersionCommand, which both need zero
        /// statuses, so any change refreshes can-execute state.
        /// </summary>
        private void OperationStatuses_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateMenus();
        }

        /// <summary>
        /// Keeps CanUndo/CanRedo in step with stack counts however they change, including after
        /// DoEdit, which does not set CanUndo itself.
        /// </summary>
        private void HistoryStack_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Count", StringComparison.InvariantCultureIgnoreCase))
            {
                CanUndo = _undoStack.Count > 0;
                CanRedo = _redoStack.Count > 0;
            }
        }
        #endregion Event

        #region Command Methods

        /// <summary>
        /// Reprocesses only the current picture; enabled when ShowProcessNeeded is set and no
        /// operation is pending.
        /// </summary>
        private void OnProcessCommand(object param)
        {
            IList<IPicture> picsToProcess = new List<IPicture>();
            picsToProcess.Add(_currentPicture);
            _libraryProvider.ReprocessPictures(picsToProcess);
        }

        private bool CanProcessCommand(object arg)
        {
            return ShowProcessNeeded && _currentPicture != null &&
                   _currentPicture.Operations != null &&
                   _currentPicture.Operations.OperationStatuses != null &&
                   _currentPicture.Operations.OperationStatuses.Count == 0;
        }

        /// <summary>
        /// Moves the picture's view parameters to the latest version only when they differ.
        /// </summary>
        private void OnUpgradeVersionCommand(object param)
        {
            if (CurrentPicture != null)
            {
                int latestVersion = NGVersionIDMetadata.LatestVersion();
                if (_currentPicture.ViewParameters.version != latestVersion)
                {
                    _currentPicture.SetViewParameterVersion(latestVersion);
                }
            }
        }

        /// <summary>
        /// Pictures of the Firefly camera model can never be upgraded, matching CanUpgrade in
        /// CheckCanEditDfx.
        /// </summary>
        private bool CanUpgradeVersionCommand(object arg)
        {
            return ShowNeedsUpgrade && _currentPicture != null &&
                   _currentPicture.CameraModel != NGPictureCameraModel.Firefly &&
                   _currentPicture.Operations != null &&
                   _currentPicture.Operations.OperationStatuses != null &&
                   _currentPicture.Operations.OperationStatuses.Count == 0;
        }

        /// <summary>
        /// Imports the chosen preset files on a worker task, each appending to presetsToFill and
        /// recording any non-None ImportError with its file name in errs. After the await the
        /// handler is back on the UI context and wraps each imported preset in a DFXPreset added to
        /// AppModel.DFXPresets. Cancelling the dialog does nothing.
        /// </summary>
        private async void OnLoadPresetsCommand(object param)
        {
            string[] fileNames = null;

            OpenFileDialog browser = new OpenFileDialog
            {
                Filter =
                    $"{Alsarel.Resources.Common.Properties.Resources.DFXPreset} (*.{Alsarel.Resources.Common.Properties.Resources.DFXPresetExt})|*.{Alsarel.Resources.Common.Properties.Resources.DFXPresetExt}",
                Multiselect = true,
                Title = Alsarel.Resources.Common.Properties.Resources.ImportPrefix
            };
            System.Windows.Forms.DialogResult result =
                Alsarel.UI.Common.Controls.Utils.ShowDialog(Alsarel.UI.Common.Controls.Utils.ApplicationActiveWindow(), browser);
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                fileNames = browser.FileNames;
                IList<IDepthFxPreset> presetsToFill = new List<IDepthFxPreset>();

                IList<KeyValuePair<string, NGDepthFxPresetCollection.ImportError>> errs =
                    new List<KeyValuePair<string, NGDepthFxPresetCollection.ImportError>>();
                // Do import as task, since it could be slow if many files.
                await System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    foreach (string fileName in fileNames)
                    {
                        NGDepthFxPresetCollection.ImportError ret =
                            NGDepthFxPresetCollection.ImportPresets(fileName, presetsToFill);
                        if (ret != NGDepthFxPresetCollection.ImportError.None)
                            errs.Add(new KeyValuePair<string, NGDepthFxPresetCollection.ImportError>(fileName, ret));
                    }
                });
                // load up the presets 
                foreach (IDepthFxPreset preset in presetsToFill)
                {
                    AppModel.DFXPresets.Add(new DFXPreset { DepthFxPreset = preset });
                }
            }
        }

        private bool CanLoadPresetsCommand(object param)
        {
            return true;
        }

        /// <summary>
        /// Exports the selected writable preset to the chosen file, starting in
        /// AppModel.LastExportFolder with the preset's name as the default file name.
        /// </summary>
        private void OnExportPresetsCommand(object param)
        {
            if (_selectedPreset != null && !_selectedPreset.DepthFxPreset.ReadOnly)
            {
                SaveFileDialog browser = new SaveFileDialog
                {
                    AddExtension = true,
                    CheckFileExists = false,
                    Filter =
                        $"{Alsarel.Resources.Common.Properties.Resources.DFXPreset} (*.{Alsarel.Resources.Common.Properties.Resources.DFXPresetExt})|*.{Alsarel.Resources.Common.Properties.Resources.DFXPresetExt}",
                    FilterIndex = 1,
                    InitialDirectory = AppModel.LastExportFolder,
                    FileName = _selectedPreset.PresetName,
                    Title = Alsarel.Resources.Common.Properties.Resources.ExportDialogTitle
                };
                DialogResult result =
                    Alsarel.UI.Common.Controls.Utils.ShowDialog(Alsarel.UI.Common.Controls.Utils.ApplicationActiveWindow(), browser);
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    NGDepthFxPresetCollection.ExportError presetErr =
                        NGDepthFxPresetCollection.ExportPreset(_selectedPreset.DepthFxPreset, browser.FileName);
                }
            }
        }

        private bool CanExportPresetsCommand(object param)
        {
            return (_selectedPreset != null && !_selectedPreset.DepthFxPreset.ReadOnly);
        }

        /// <summary>
        /// Deletes the preset passed in, removing it from AppModel.DFXPresets only when
        /// RemovePreset reports Success; the enabled state comes from _selectedPreset instead.
        /// </summary>
        private void OnDeletePresetCommand(object param)
        {
            if ((param != null) && (param is DFXPreset))
            {
                DFXPreset selectedPreset = param as DFXPreset;
                NGDepthFxPresetCollection.RemoveError err =
                    NGDepthFxPresetCollection.RemovePreset(selectedPreset.DepthFxPreset);
                if (err == NGDepthFxPresetCollection.RemoveError.Success)
                {
                    AppModel.DFXPresets.Remove(selectedPreset);
                }
            }
        }

        private bool CanDeletePresetCommand(object param)
        {
            return (_selectedPreset != null && !_selectedPreset.DepthFxPreset.ReadOnly);
        }

        /// <summary>
        /// Keeps only the first selected preset. A null argument leaves _selectedPreset unchanged
        /// and an empty selection clears it; the foreach casts every item to DFXPreset, so another
        /// type would throw InvalidCastException. Example: selection [p1, p2] selects p1.
        /// </summary>
        private void OnUpdatePresetSelectionCommand(object selections)
        {
            if (selections != null)
            {
                _selectedPreset = null;
                //1. Get selection from listview and convert it into an enumerable of objects.
                IEnumerable<object> selectedItems = selections as IEnumerable<object>;
                IList<DFXPreset> currentSelection = new List<DFXPreset>();
                foreach (DFXPreset g in selectedItems)
                {
                    _selectedPreset = g;
                    break; // Only get one
                }
            }
            UpdateMenus();
        }

        private bool CanUpdatePresetSelectionCommand(object param)
        {
            return true;
        }

        /// <summary>
        /// Builds one preset from every container's underlying IDepthFxContainer, tagged with the
        /// picture's view-parameter version; nothing happens when the list is empty.
        /// </summary>
        private void OnAddAllToPresetCommand(object param)
        {
            // Get a list of the current containers and save in a preset

            IList<IDepthFxContainer> containersToPreset = new List<IDepthFxContainer>();
            foreach (IFilterContainer fc in this.FilterContainers)
            {
                containersToPreset.Add(fc.Container);
            }
            if (containersToPreset.Count > 0)
            {
                IDepthFxPreset idfxp =
                    NGDepthFxPresetCollection.AddPreset(containersToPreset, _currentPicture.ViewParameters.version);
                AppModel.DFXPresets.Add(new DFXPreset { DepthFxPreset = idfxp });
            }
        }

        private bool CanAddAllToPresetCommand(object param)
        {
            return true;
        }

        /// <summary>
        /// Pops the latest command, calls Undo and moves it to the redo stack; redo does the
        /// opposite with Execute. Because the same object is replayed, each command's Execute must
        /// work against the state its Undo left.
        /// </summary>
        private void OnUndoDFXCommand(object param)
        {
            if (_undoStack != null && _undoStack.Count > 0)
            {
                IDfxCommand command = _undoStack.Pop();
                command.Undo();
                _redoStack.Push(command);
                CanUndo = _undoStack.Count > 0;
                CanRedo = _redoStack.Count > 0;
            }
        }

        private bool CanUndoDFXCommand(object param)
        {
            return _undoStack.Count > 0;
        }

        private void OnRedoDFXCommand(object param)
        {
            if (_redoStack != null && _redoStack.Count > 0)
            {
                IDfxCommand command = _redoStack.Pop();
                command.Execute();
                _undoStack.Push(command);
                CanUndo = _undoStack.Count > 0;
                CanRedo = _redoStack.Count > 0;
            }
        }

        private bool CanRedoDFXCommand(object param)
        {
            return _redoStack.Count > 0;
        }

        /// <summary>
        /// Copies the incoming items into a new list on the shell view model, each cast to
        /// ModelBase by the foreach, then publishes DfxUpdateSelectionsEvent with the original
        /// argument, even when it is null.
        /// </summary>
        private void OnUpdateSelectionCommand(object selections)
        {
            if (selections != null)
            {
                IEnumerable<object> selectedItems = selections as IEnumerable<object>;
                IList<ModelBase> selectedData = new List<ModelBase>();

                foreach (ModelBase item in selectedItems)
                {
                    selectedData.Add(item);
                }

                _svm.SelectedFxData = selectedData;
            }

            // let other panels know about this (to update clipboard)
            EventAggregator.GetEvent<DfxUpdateSelectionsEvent>().Publish(new AlsarelUIEventArgs
            {
                Context = MyContext,
                Payload = selections,
            });
        }

        private bool CanUpdateSelectionCommand(object param)
        {
            return true;
        }

        /// <summary>
        /// The new container goes before the selected container, or at the top when none is
        /// selected. Example: [A,B,C] with B selected gives index 1 and [A,New,B,C].
        /// </summary>
        private void OnAddContainerCommand(object param)
        {
            if (_currentPicture != null)
            {
                int index = 0;
                // Determine where to insert the container command by looking at the selection
                if (_svm.SelectedFxData != null && _svm.SelectedFxData.Count > 0 &&
                    _svm.SelectedFxData[0] is FilterContainer)
                    index = FilterContainers.IndexOf(_svm.SelectedFxData[0] as FilterContainer);
                InvalidateSoloMode();
                DoEdit(new DfxCreateCommand(), string.Empty, -1, null, null, index, null, null);
            }
        }

        private bool CanAddContainerCommand(object param)
        {
            return true;
        }

        private void OnRenameContainerCommand(object param)
        {
            if (param != null && param is FilterContainer)
            {
                var container = param as FilterContainer;
                View.InitiateRename(container);
            }
        }

        private bool CanRenameContainerCommand(object param)
        {
            return true;
        }

        /// <summary>
        /// Saves one container as a new preset using the picture's current view-parameter version.
        /// </summary>
        private void OnSaveContainerCommand(object param)
        {
            if (param != null && param is IFilterContainer)
            {
                // Save this container as a preset
                IList<IDepthFxContainer> containersToPreset = new List<IDepthFxContainer>();
                containersToPreset.Add((param as IFilterContainer).Container);
                IDepthFxPreset idfxp =
                    NGDepthFxPresetCollection.AddPreset(containersToPreset, _currentPicture.ViewParameters.version);
                AppModel.DFXPresets.Add(new DFXPreset { DepthFxPreset = idfxp });
            }
        }

        private bool CanSaveContainerCommand(object param)
        {
            return true;
        }

        /// <summary>
        /// Replaces the container passed in with the clipboard container: the clipboard one becomes
        /// SourceContainer, the replaced one TargetContainer, and targetIndex its current position;
        /// a container not in the list is ignored.
        /// </summary>
        private void OnReplaceContainerCommand(object param)
        {
            if (param != null && _AppModel.CopiedFxData != null)
            {
                FilterContainer replacedContainer = param as FilterContainer;
                FilterContainer replacingContainer = _AppModel.CopiedFxData[0] as FilterContainer;
                if (replacedContainer != null && replacingContainer != null)
                {
                    int targetIndex = _FilterContainers.IndexOf(replacedContainer);
                    if (targetIndex >= 0)
                    {
                        InvalidateSoloMode();
                        DoEdit(new DfxReplaceCommand(), string.Empty, -1, null, replacingContainer, targetIndex, null,
                            replacedContainer);
                    }
                }
            }
        }

        private bool CanReplaceContainerCommand(object param)
        {
            // Reads CopiedFxData[0], so a non-null clipboard list must not be empty when this
            // runs.
            return _AppModel.CopiedFxData != null && _AppModel.CopiedFxData[0] is IFilterContainer;
        }

        /// <summary>
        /// A copied container is inserted before pastedToContainer, or at index 0 when none is
        /// given, and nothing happens when the given container is not in the list. A copied mask or
        /// effect goes to index 0 of pastedToContainer; with no container the command's Execute
        /// finds no TargetContainer and changes nothing.
        /// </summary>
        private void OnPasteContainerCommand(object param)
        {
            if (_AppModel.CopiedFxData != null)
            {
                FilterContainer pastedToContainer = param as FilterContainer;
                if (_AppModel.CopiedFxData[0] is FilterContainer)
                {
                    FilterContainer copiedContainer = _AppModel.CopiedFxData[0] as FilterContainer;
                    int targetIndex = -1;
                    if (pastedToContainer != null && copiedContainer != null)
                        targetIndex = _FilterContainers.IndexOf(pastedToContainer);
                    else if (pastedToContainer == null && copiedContainer != null)
                        targetIndex = 0;
                    if (targetIndex >= 0)
                    {
                        InvalidateSoloMode();
                        DoEdit(new DfxAddPasteCommand(), string.Empty, -1, null, null, targetIndex, null,
                            copiedContainer);
                    }
                }
                else if (_AppModel.CopiedFxData[0] is FilterMask)
                {
                    InvalidateSoloMode();
                    DoEdit(new DfxAddPasteCommand(), string.Empty, -1, _AppModel.CopiedFxData[0] as FilterMask, null, 0,
                        null, pastedToContainer);
                }
                else if (_AppModel.CopiedFxData[0] is FilterEffect)
                {
                    InvalidateSoloMode();
                    DoEdit(new DfxAddPasteCommand(), string.Empty, -1, _AppModel.CopiedFxData[0] as FilterEffect, null, 0,
                        null, pastedToContainer);
                }
            }
        }

        private bool CanPasteContainerCommand(object param)
        {
            return _AppModel.CopiedFxData != null;
        }

        /// <summary>
        /// The clipboard receives what DuplicateContainer returns rather than the container itself;
        /// other panels are told through DfxClipboardChangeEvent.
        /// </summary>
        private void OnCopyContainerCommand(object param)
        {
            if (param != null && param is ModelBase && param is FilterContainer)
            {
                // Make copy of container and put it on the clipboard
                FilterContainer containerCopy = CurrentSession.DuplicateContainer(param as FilterContainer);
                IList<ModelBase> copyDfxData = new List<ModelBase>();
                copyDfxData.Add(containerCopy);
                _AppModel.CopyFxDataToAppClipboard(copyDfxData);
                UpdateMenus();
                EventAggregator.GetEvent<DfxClipboardChangeEvent>().Publish(new AlsarelUIEventArgs
                {
                    Context = MyContext
                });
            }
        }

        private bool CanCopyContainerCommand(object param)
        {
            return true;
        }

        /// <summary>
        /// Deletes first, then copies the same container object; that object is still held by the
        /// delete command as SourceContainer, which its Undo reinserts.
        /// </summary>
        private void OnCutContainerCommand(object param)
        {
            if (param != null && param is FilterContainer)
            {
                OnDeleteContainerCommand(param);
                OnCopyContainerCommand(param);
            }
        }

        private bool CanCutContainerCommand(object param)
        {
            return true;
        }

        /// <summary>
        /// The container's current index is recorded as TargetIndex so Undo can reinsert it there.
        /// </summary>
        private void OnDeleteContainerCommand(object param)
        {
            if (param != null && param is FilterContainer)
            {
                FilterContainer containerToDelete = param as FilterContainer;
                int index = _FilterContainers.IndexOf(containerToDelete);
                InvalidateSoloMode();
                DoEdit(new DfxDeleteCutCommand(), string.Empty, -1, null, containerToDelete, index, null, null);
            }
        }

        private bool CanDeleteContainerCommand(object param)
        {
            return true;
        }

        /// <summary>
        /// The Add...Mask and Add...Effect handlers below ignore any parameter that is not a
        /// FilterContainer and otherwise pass a fixed type to AddMask or AddEffect.
        /// </summary>
        private void OnAddShape3DMaskCommand(object obj)
        {
            FilterContainer fc = obj as FilterContainer;
            if (fc != null)
                AddMask(fc, FilterMaskType.Shape3D);
        }

        private void OnAddShape2DMaskCommand(object obj)
        {
            FilterContainer fc = obj as FilterContainer;
            if (fc != null)
                AddMask(fc, FilterMaskType.Shape2D);
        }

        private void OnAddDepthMaskCommand(object obj)
        {
            FilterContainer fc = obj as FilterContainer;
            if (fc != null)
                AddMask(fc, FilterMaskType.Depth);
        }

        private void OnAddImageInsertEffectCommand(object obj)
        {
            FilterContainer fc = obj as FilterContainer;
            if (fc != null)
                AddEffect(fc, FilterEffectType.ImageInsert);
        }

        private void OnAddColorizeEffectCommand(object obj)
        {
            FilterContainer fc = obj as FilterContainer;
            if (fc != null)
                AddEffect(fc, FilterEffectType.Colorize);
        }

        private void OnAddHueEffectCommand(object obj)
        {
            FilterContainer fc = obj as FilterContainer;
            if (fc != null)
                AddEffect(fc, FilterEffectType.Hue);
        }

        private void OnAddContrastEffectCommand(object obj)
        {
            FilterContainer fc = obj as FilterContainer;
            if (fc != null)
                AddEffect(fc, FilterEffectType.Contrast);
        }

        private void OnAddColorEffectCommand(object obj)
        {
            FilterContainer fc = obj as FilterContainer;
            if (fc != null)
                AddEffect(fc, FilterEffectType.Color);
        }

        private void OnAddSaturationEffectCommand(object obj)
        {
            FilterContainer fc = obj as FilterContainer;
            if (fc != null)
                AddEffect(fc, FilterEffectType.Saturation);
        }

        private void OnAddExposureEffectCommand(object obj)
        {
            FilterContainer fc = obj as FilterContainer;
            if (fc != null)
                AddEffect(fc, FilterEffectType.Exposure);
        }

        /// <summary>
        /// Replace finds its slot through TargetItem, so TargetIndex is -1; the clipboard mask
        /// becomes SourceItem.
        /// </summary>
        private void OnReplaceMaskCommand(object param)
        {
            if (param != null && _AppModel.CopiedFxData != null)
            {
                InvalidateSoloMode();
                FilterContainer fc = FindContainer(param as FxData);
                DoEdit(new DfxReplaceCommand(), string.Empty, -1, _AppModel.CopiedFxData[0] as FilterMask, null, -1,
                    param as FilterMask, fc);
            }
        }

        private bool CanReplaceMaskCommand(object param)
        {
            // Paste and replace of masks and effects are enabled by the clipboard's first item
            // type alone; the parameter is not checked.
            return _AppModel.CopiedFxData != null && _AppModel.CopiedFxData[0] is FilterMask;
        }

        /// <summary>
        /// Pastes the clipboard mask at the index of the mask passed in, within that mask's
        /// container.
        /// </summary>
        private void OnPasteMaskCommand(object param)
        {
            if (param != null && param is FilterMask && _AppModel.CopiedFxData != null)
            {
                InvalidateSoloMode();
                FilterContainer fc = FindContainer(param as FxData);
                int index = fc.Masks.IndexOf(param as FilterMask);
                DoEdit(new DfxAddPasteCommand(), string.Empty, -1, _AppModel.CopiedFxData[0] as FilterMask, null, index,
                    null, fc);
            }
        }

        private bool CanPasteMaskCommand(object param)
        {
            return _AppModel.CopiedFxData != null && _AppModel.CopiedFxData[0] is FilterMask;
        }

        private void OnReplaceEffectCommand(object param)
        {
            if (param != null && _AppModel.CopiedFxData != null)
            {
                InvalidateSoloMode();
                FilterContainer fc = FindContainer(param as FxData);
                DoEdit(new DfxReplaceCommand(), string.Empty, -1, _AppModel.CopiedFxData[0] as FilterEffect, null, -1,
                    param as FilterEffect, fc);
            }
        }

        private bool CanReplaceEffectCommand(object param)
        {
            return _AppModel.CopiedFxData != null && _AppModel.CopiedFxData[0] is FilterEffect;
        }

        private void OnPasteEffectCommand(object param)
        {
            if (param != null && param is FilterEffect && _AppModel.CopiedFxData != null)
            {
                InvalidateSoloMode();
                FilterContainer fc = FindContainer(param as FxData);
                int index = fc.Effects.IndexOf(param as FilterEffect);
                DoEdit(new DfxAddPasteCommand(), string.Empty, -1, _AppModel.CopiedFxData[0] as FilterEffect, null,
                    index, null, fc);
            }
        }

        private bool CanPasteEffectCommand(object param)
        {
            return _AppModel.CopiedFxData != null && _AppModel.CopiedFxData[0] is FilterEffect;
        }

        /// <summary>
        /// Copies any ModelBase argument via DuplicateFxData and places the copy alone on the
        /// clipboard, only when a copy is returned.
        /// </summary>
        private void OnCopyFxDataCommand(object param)
        {
            if (param != null && param is ModelBase)
            {
                ModelBase copyFxData = CurrentSession.DuplicateFxData(param as FxData);
                if (copyFxData != null)
                {
                    IList<ModelBase> dfxData = new List<ModelBase>();
                    dfxData.Add(copyFxData);
                    _AppModel.CopyFxDataToAppClipboard(dfxData);
                    UpdateMenus();
                    EventAggregator.GetEvent<DfxClipboardChangeEvent>().Publish(new AlsarelUIEventArgs
                    {
                        Context = MyContext
                    });
                }
            }
        }

        private bool CanCopyFxDataCommand(object param)
        {
            return true;
        }

        /// <summary>
        /// Only items found in a container are cut; as with containers, delete runs before copy.
        /// </summary>
        private void OnCutFxDataCommand(object param)
        {
            if (param != null && param is FxData)
            {
                FilterContainer fc = FindContainer(param as FxData);
                if (fc != null)
                {
                    OnDeleteFxDataCommand(param);
                    OnCopyFxDataCommand(param);
                }
            }
        }

        private bool CanCutFxDataCommand(object param)
        {
            return true;
        }

        /// <summary>
        /// The index is taken from Masks or Effects according to the item's kind and stored as
        /// TargetIndex for Undo.
        /// </summary>
        private void OnDeleteFxDataCommand(object param)
        {
            if (param != null && param is FxData)
            {
                FxData fxDataToRemove = param as FxData;
                FilterContainer fc = FindContainer(fxDataToRemove);
                if (fc != null)
                {
                    int i = ModelUtilities.IsMask(fxDataToRemove.DfxData)
                        ? fc.Masks.IndexOf(fxDataToRemove as FilterMask)
                        : fc.Effects.IndexOf(fxDataToRemove as FilterEffect);
                    InvalidateSoloMode();
                    DoEdit(new DfxDeleteCutCommand(), string.Empty, -1, fxDataToRemove, fc, i, null, null);
                }
            }
        }

        private bool CanDeleteFxDataCommand(object param)
        {
            return true;
        }

        /// <summary>
        /// Turning on: CanEdit becomes true when the item itself is soloed or nothing is soloed;
        /// for example, with another effect soloed the enabled item stays non-editable. Turning
        /// off: a soloed item leaves solo first through OnSoloCommand, otherwise it just loses
        /// CanEdit; IsEnabled is cleared last in both cases.
        /// </summary>
        private void OnEnableCommand(object param)
        {
            if (param != null && param is IBaseFxData)
            {
                IBaseFxData enableItem = param as IBaseFxData;
                if (!enableItem.IsEnabled)
                {
                    enableItem.IsEnabled = true;
                    bool solo = AreAnyItemsIsSolo();
                    enableItem.CanEdit = enableItem.IsSolo || !solo;
                }
                else
                {
                    // Turning off -- turn off solo if it is on
                    if (enableItem.IsSolo)
                        OnSoloCommand(enableItem);
                    else
                        enableItem.CanEdit = false;
                    enableItem.IsEnabled = false;
                }
            }
        }

        private bool CanEnableCommand(object param)
        {
            return true;
        }

        /// <summary>
        /// Toggling off: every mask and effect is unsoloed and made editable if enabled, then this
        /// item is made editable and the picture's solo preview is turned off with -1. Toggling on:
        /// every item is unsoloed and locked, then only this one is soloed, enabled and editable;
        /// the picture gets the container index from FindIndexesOfFilter with the item's DfxData,
        /// and the view selects the item when it is not already first in the selection.
        /// </summary>
        private void OnSoloCommand(object param)
        {
            if (param != null && param is FxData)
            {
                FxData soloItem = param as FxData;
                if (soloItem.IsSolo)
                {
                    UpdateContainers(false, true);
                    soloItem.IsSolo = false;
                    soloItem.CanEdit = true;
                    _pvm.SoloData(-1, null); // turn off solo mode
                }
                else
                {
                    UpdateContainers(false, false);
                    soloItem.IsSolo = true;
                    soloItem.IsEnabled = true;
                    soloItem.CanEdit = true;
                    // turn on solo mode for this item only (containerIndex and filterIndex are both zero-based indexes)
                    Tuple<int, int> itemIndex = FindIndexesOfFilter(soloItem);
                    _pvm.SoloData(itemIndex.Item1, soloItem.DfxData);
                    // If user turned on solo mode without going through selection mechanism, update selection
                    if (_svm.SelectedFxData == null || _svm.SelectedFxData.Count == 0 ||
                        _svm.SelectedFxData[0] != soloItem)
                    {
                        FilterContainer fc = FindContainer(soloItem);
                        View.MakeSelection(fc, soloItem);
                    }
                }
            }
        }

        private bool CanSoloCommand(object param)
        {
            return true; // no constraints here
        }

        /// <summary>
        /// Drag start and end are forwarded to the session; EndDrag commits only when the control
        /// is a Slider or ColorPickerButton, so any other control passes false.
        /// </summary>
        private void OnStartDragCommand(object slider)
        {
            if (_pvm != null && slider != null) CurrentSession.StartDrag();
        }

        private void OnEndDragCommand(object slider)
        {
            if (_pvm != null && slider != null)
            {
                bool commitChanges = false;
                commitChanges =
                    slider is Slider || slider is ColorPickerButton; // only commit changes for slider or picker
                CurrentSession.EndDrag(commitChanges);
            }
        }

        /// <summary>
        /// Chooses what to reset from the control's DataContext type, checked as effect, then mask,
        /// then container, and from its Name; unknown names change nothing. The values written are
        /// fixed defaults per control and bypass DoEdit.
        /// </summary>
        private void OnResetSliderCommand(object param)
        {
            if (param != null)
            {
                System.Windows.FrameworkElement e = param as System.Windows.FrameworkElement;
                FilterEffect eff = e.DataContext as FilterEffect;
                if (eff != null)
                {
                    switch (e.Name)
                    {
                        case "ExposureSlider":
                            eff.ExposureValue = 0.0f;
                            break;
                        case "ContrastSlider":
                            eff.ContrastValue = 0.0f;
                            break;
                        case "BrightnessSlider":
                            eff.BrightnessValue = 0.0f;
                            break;
                        case "ColorOpacitySlider":
                            eff.ColorOpacity = 100;
                            break;
                        case "MidValueSlider":
                            eff.MidValue = 0.5f;
                            break;
                        case "HueSlider":
                            eff.HueValue = 0.0f;
                            break;
                        case "SaturationSlider":
                            eff.SaturationValue = 0.0f;
                            break;
                        case "ImageScaleSlider":
                            eff.ImageScaleValue = 100.0f;
                            break;
                        case "ImageRotationSlider":
                            eff.ImageRotationValue = 0.0f;
                            break;
                        default:
                            break;
                    }
                    return;
                }

                FilterMask mask = e.DataContext as FilterMask;
                if (mask != null)
                {
                    switch (e.Name)
                    {
                        case "Mask2DRadialBlendSlider":
                            mask.Mask2DRadial.Blend = 100;
                            break;
                        case "Mask2DRadialRotationSlider":
                            mask.Mask2DRadial.Rotation = 0.0f;
                            break;
                        case "Mask2DRadialAspectSlider":
                            mask.Mask2DRadial.AspectRatio = 0.0f;
                            break;
                        case "Mask2DRadialRadiusSlider":
                            mask.Mask2DRadial.Radius = 0.1f;
                            break;
                        case "Mask2DRadialFalloffSlider":
                            mask.Mask2DRadial.Falloff = 0.0f;
                            break;
                        case "Mask2DRadialBiasSlider":
                            mask.Mask2DRadial.Bias = 0.0f;
                            break;
                        case "Mask3DRadialBlendSlider":
                            mask.Mask3DRadial.Blend = 100;
                            break;
                        case "Mask3DRadialRotationSlider":
                            mask.Mask3DRadial.Rotation = 0.0f;
                            break;
                        case "Mask3DRadialAspectSlider":
                            mask.Mask3DRadial.AspectRatio = 0.0f;
                            break;
                        case "Mask3DRadialRadiusSlider":
                            mask.Mask3DRadial.Radius = 0.1f;
                            break;
                        case "Mask3DRadialFalloffSlider":
                            mask.Mask3DRadial.Falloff = 0.0f;
                            break;
                        case "Mask3DRadialBiasSlider":
                            mask.Mask3DRadial.Bias = 0.0f;
                            break;
                        case "Mask3DRadialSoftnessSlider":
                            mask.Mask3DRadial.Softness = 100.0f;
                            break;
                        case "Mask3DRadialDepthBiasSlider":
                            mask.Mask3DRadial.DepthBias = 0.0f;
                            break;
                        case "MaskDepthBlendSlider":
                            mask.MaskDepth.Blend = 100;
                            break;
                        case "MaskDepthSoftnessSlider":
                            mask.MaskDepth.Softness = 100.0f;
                            break;
                        case "MaskDepthBiasSlider":
                            mask.MaskDepth.Bias = 0.0f;
                            break;
                        default:
                            break;
                    }
                    return;
                }

                FilterContainer container = e.DataContext as FilterContainer;
                if (container != null)
                {
                    switch (e.Name)
                    {
                        case "BlendSlider":
                            container.Blend = 100;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the chosen file into a frozen BitmapImage. OnLoad caching reads the whole image
        /// during EndInit, so the FileStream can be closed afterwards. Formats other than Rgb24,
        /// Gray32Float and Bgra32 are wrapped in a FormatConvertedBitmap to Bgra32, while those
        /// three are kept as they are. The effect's file name and full path are set only after the
        /// bitmap is assigned.
        /// </summary>
        private void OnSelectImageCommand(object param)
        {
            if (param != null && param is FilterEffect)
            {
                FilterEffect eff = param as FilterEffect;
                OpenFileDialog browser = new OpenFileDialog
                {
                    Multiselect = false,
                    Title = Alsarel.Resources.Common.Properties.Resources.ImportPrefix
                };
                DialogResult result =
                    Alsarel.UI.Common.Controls.Utils.ShowDialog(Alsarel.UI.Common.Controls.Utils.ApplicationActiveWindow(), browser);
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    string nameStr = string.Empty;
                    bool err = false;
                    try
                    {
                        System.Windows.Media.Imaging.BitmapImage bmp =
                            new System.Windows.Media.Imaging.BitmapImage();
                        using (FileStream fs = new FileStream(browser.FileName, FileMode.Open, FileAccess.Read))
                        {
                            bmp.BeginInit();
                            bmp.StreamSource = fs;
                            bmp.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                            bmp.EndInit();
                        }
                        bmp.Freeze();
                        if (bmp.Format != System.Windows.Media.PixelFormats.Rgb24 && bmp.Format != System.Windows.Media.PixelFormats.Gray32Float && bmp.Format != System.Windows.Media.PixelFormats.Bgra32)
                        {
                            System.Windows.Media.Imaging.FormatConvertedBitmap converted = new System.Windows.Media.Imaging.FormatConvertedBitmap();
                            converted.BeginInit();
                            converted.Source = bmp;
                            converted.DestinationFormat = System.Windows.Media.PixelFormats.Bgra32;
                            converted.EndInit();

                            eff.ImageBitmap = converted;
                        }
                        else
                        {
                            eff.ImageBitmap = bmp; // if supported, use as-is
                        }

                        eff.ImageFileValue = Path.GetFileName(browser.FileName);
                        eff.ImagePath = browser.FileName;
                    }
                    catch (Exception ex)
                    {
                        err = true;
                        NGLog.Error(ex.Message);
                    }
                    // Any exception while opening, decoding or converting is logged and reported
                    // as an unsupported image format; fields assigned before the exception stay
                    // assigned.
                    if (err)
                    {
                        IAlertViewModel alert = _container.Resolve<IAlertViewModel>();
                        alert.MyContext = MyContext;
                        alert.AlertButtons = AlertButton.OK;
                        alert.Caption = Alsarel.Resources.Common.Properties.Resources.PictureImportFailureCaption;
                        alert.Message = Alsarel.Resources.Common.Properties.Resources.UnsupportedImageFormatMessage;
                        alert.ShowAlert();
                    }
                }
            }
        }

        private bool CanSelectImageCommand(object param)
        {
            return true;
        }

        #endregion Command Methods

        #region Utility Methods

        /// <summary>
        /// Replaces AppModel.DFXPresets with a new collection of every stored preset; read-only
        /// presets get their display name from LookupSystemPresetName, which returns the name
        /// unchanged, and writable ones are given no PresetName here.
        /// </summary>
        private void LoadPresets()
        {
            AppModel.DFXPresets = new ObservableCollection<DFXPreset>();
            IList<IDepthFxPreset> DFXpresets = NGDepthFxPresetCollection.LoadPresets();
            if (DFXpresets != null)
            {
                DFXPreset preset;
                foreach (IDepthFxPreset presetItem in DFXpresets)
                {
                    preset = new DFXPreset { DepthFxPreset = presetItem };
                    if (presetItem.ReadOnly)
                    {
                        preset.PresetName = LookupSystemPresetName(presetItem.Name);
                    }
                    AppModel.DFXPresets.Add(preset);
                }
            }
        }

        private string LookupSystemPresetName(string presetName)
        {
            return presetName;
        }

        /// <summary>
        /// Single entry point for structural edits: the command is first stored as the session's
        /// CurrentUndo, all operands are filled, and then it runs through CurrentUndo. Nothing here
        /// pushes it onto the undo stack. sourceSession is passed only for containers dragged from
        /// another toolbar view model.
        /// </summary>
        private void DoEdit(DfxEditCommand dfxCommand, string effType, int sourceIndex, FxData sourceItem,
            FilterContainer sourceContainer, int targetIndex, FxData targetItem, FilterContainer targetContainer,
            IDepthFXSession sourceSession = null)
        {
            _CurrentSession.CurrentUndo = dfxCommand;
            dfxCommand.EffectType = effType;
            dfxCommand.SourceIndex = sourceIndex;
            dfxCommand.SourceItem = sourceItem;
            dfxCommand.SourceContainer = sourceContainer;
            dfxCommand.TargetIndex = targetIndex;
            dfxCommand.TargetItem = targetItem;
            dfxCommand.TargetContainer = targetContainer;
            dfxCommand.SourceSession = sourceSession;
            dfxCommand.CurrentSession = _CurrentSession;
            _CurrentSession.CurrentUndo.Execute();
        }

        /// <summary>
        /// Inserts pastefm next to targetfm only when targetfm is in fc, or at index 0 when there
        /// is no target; returns null when nothing was inserted. PasteEffect is the effect
        /// counterpart.
        /// </summary>
        private FilterMask PasteMask(FilterContainer fc, FilterMask targetfm, FilterMask pastefm, bool replaceMask)
        {
            FilterMask pastedMask = null;
            if (fc != null && pastefm != null)
            {
                if (targetfm != null)
                {
                    // Only paste next to the target if it belongs to this container
                    if (fc.Masks.IndexOf(targetfm) >= 0)
                        pastedMask = fc.InsertMask(pastefm, targetfm, replaceMask);
                }
                else
                    pastedMask = fc.InsertMask(pastefm, 0);
            }
            return pastedMask;
        }

        private FilterEffect PasteEffect(FilterContainer fc, FilterEffect targetfe, FilterEffect pastefe, bool replaceEffect)
        {
            FilterEffect pastedEffect = null;
            if (fc != null && pastefe != null)
            {
                if (targetfe != null)
                {
                    // Only paste next to the target if it belongs to this container
                    if (fc.Effects.IndexOf(targetfe) >= 0)
                        pastedEffect = fc.InsertEffect(pastefe, targetfe, replaceEffect);
                }
                else
                    pastedEffect = fc.InsertEffect(pastefe, 0);
            }
            return pastedEffect;
        }

        /// <summary>
        /// Refreshes can-execute state after clipboard, selection, operation-status or
        /// edit-permission changes.
        /// </summary>
        private void UpdateMenus()
        {
            AddContainerCommand.RaiseCanExecuteChanged();
            StartDragCommand.RaiseCanExecuteChanged();
            EndDragCommand.RaiseCanExecuteChanged();
            ResetSliderCommand.RaiseCanExecuteChanged();
            SoloCommand.RaiseCanExecuteChanged();
            EnableCommand.RaiseCanExecuteChanged();
            DeleteFxDataCommand.RaiseCanExecuteChanged();
            CutFxDataCommand.RaiseCanExecuteChanged();
            CopyFxDataCommand.RaiseCanExecuteChanged();
            PasteMaskCommand.RaiseCanExecuteChanged();
            ReplaceMaskCommand.RaiseCanExecuteChanged();
            RedoDFXCommand.RaiseCanExecuteChanged();
            UndoDFXCommand.RaiseCanExecuteChanged();
            ExportPresetsCommand.RaiseCanExecuteChanged();
            LoadPresetsCommand.RaiseCanExecuteChanged();
            UpgradeVersionCommand.RaiseCanExecuteChanged();
            ProcessCommand.RaiseCanExecuteChanged();
            DeleteContainerCommand.RaiseCanExecuteChanged();
            RenameContainerCommand.RaiseCanExecuteChanged();
            CutContainerCommand.RaiseCanExecuteChanged();
            CopyContainerCommand.RaiseCanExecuteChanged();
            PasteContainerCommand.RaiseCanExecuteChanged();
            ReplaceContainerCommand.RaiseCanExecuteChanged();
            SaveContainerCommand.RaiseCanExecuteChanged();
            PasteEffectCommand.RaiseCanExecuteChanged();
            ReplaceEffectCommand.RaiseCanExecuteChanged();
            DeletePresetCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// True when any mask or effect in any container is soloed; the containers' own solo state
        /// is not checked.
        /// </summary>
        private bool AreAnyItemsIsSolo()
        {
            bool solo = false;
            foreach (FilterContainer container in _FilterContainers)
            {
                foreach (FilterMask item in container.Masks)
                {
                    if (item.IsSolo)
                    {
                        solo = true;
                        break;
                    }
                }
                if (!solo)
                {
                    foreach (FilterEffect item in container.Effects)
                    {
                        if (item.IsSolo)
                        {
                            solo = true;
                            break;
                        }
                    }
                }
            }
            return solo;
        }

        /// <summary>
        /// Sets IsSolo on every mask and effect, and CanEdit to IsEnabled when edit is true,
        /// otherwise false. So (false, true) unsoloes all and leaves only enabled items editable,
        /// while (false, false) unsoloes and locks all.
        /// </summary>
        private void UpdateContainers(bool solo, bool edit)
        {
            foreach (FilterContainer container in _FilterContainers)
            {
                foreach (FilterMask item in container.Masks)
                {
                    item.IsSolo = solo;
                    bool canEdit = edit;
                    if (edit)
                        canEdit = item.IsEnabled;
                    item.CanEdit = canEdit;
                }
                foreach (FilterEffect item in container.Effects)
                {
                    item.IsSolo = solo;
                    bool canEdit = edit;
                    if (edit)
                        canEdit = item.IsEnabled;
                    item.CanEdit = canEdit;
                }
            }
        }

        /// <summary>
        /// Each DoEdit call in this class comes after this. It clears solo on every item, turns off
        /// the picture's solo preview, which SoloData keys by a container index that an edit may
        /// shift, and re-runs UpdateSelection with the shell's current selection.
        /// </summary>
        private void InvalidateSoloMode()
        {
            UpdateContainers(false, true);
            _pvm.SoloData(-1, null); // turn off solo mode
            UpdateSelection(_svm.SelectedFxData);
        }

        /// <summary>
        /// With a picture view model as context, it adopts that view model and its picture and
        /// requests DepthFX mode unless full screen; any other context, or no shell, clears both.
        /// CheckCanEditDfx runs in every case.
        /// </summary>
        private void UpdateView()
        {
            if (_svm != null)
            {
                if (_svm.CurrentContext is IPictureViewModel)
                {
                    PictureVM = _svm.CurrentContext as IPictureViewModel;
                    CurrentPicture = _pvm.CurrentPicture;
                    // Don't do anything if the viewer is full screen - we keep the old mode until the user goes back to main window.
                    if (_pvm.PictureMode != PictureMode.FullScreen)
                    {
                        EventAggregator.GetEvent<SetDepthFXModeEvent>().Publish(new AlsarelUIEventArgs
                        {
                            Context = MyContext,
                            Payload = true
                        });
                    }
                }
                else
                {
                    PictureVM = null;
                    CurrentPicture = null;
                }
            }
            else
            {
                PictureVM = null;
                CurrentPicture = null;
            }
            CheckCanEditDfx();
        }

        /// <summary>
        /// Derives the status flags in order, later ones reading earlier ones. Example:
        /// non-Firefly, writable, version 4: CanUpgrade true, ShowNeedsUpgrade true,
        /// ShowProcessNeeded false, CanEditDFX false, warning shown. Version 5 with CanBeAdjusted
        /// false: ShowProcessNeeded true, still not editable. Version 5 and adjustable: CanEditDFX
        /// true, no warning. A read-only picture sets ShowNonRAW and cannot be edited.
        /// </summary>
        private void CheckCanEditDfx()
        {
            if (_currentPicture != null)
            {
                var p = _currentPicture;
                var vp = _currentPicture.ViewParameters;
                VPVersion = vp.version;
                CanUpgrade = (p.CameraModel != NGPictureCameraModel.Firefly && !p.IsReadOnly);
                ShowNonRAW = p.IsReadOnly;
                ShowNeedsUpgrade = (!ShowNonRAW && CanUpgrade && !IsMinDFXVersion(VPVersion));
                ShowFireflyWarning = p.CameraModel == NGPictureCameraModel.Firefly;
                ShowProcessNeeded = !ShowFireflyWarning && !p.CanBeAdjusted && !p.IsReadOnly && !ShowNeedsUpgrade;
                CanEditDFX = !ShowNonRAW && !ShowNeedsUpgrade && !ShowProcessNeeded &&
                             (p.CameraModel != NGPictureCameraModel.Firefly);
                ShowWarningIcon = !CanEditDFX;
            }
            else
            {
                CanEditDFX = false;
                ShowNonRAW = false;
                CanUpgrade = false;
                ShowNeedsUpgrade = false;
                ShowWarningIcon = false;
                ShowProcessNeeded = false;
                ShowFireflyWarning = false;
            }
            UpdateMenus();
        }

        /// <summary>
        /// True for a version of 5 or more; 4 gives false, which makes CheckCanEditDfx show the
        /// upgrade prompt for an upgradable picture.
        /// </summary>
        private bool IsMinDFXVersion(int vpVersion)
        {
            return vpVersion >= 5;
        }

        /// <summary>
        /// Compares with the latest version id from NGVersionIDMetadata.
        /// </summary>
        private bool IsCurrentVersion(int vpVersion)
        {
            int latestVersionId = NGVersionIDMetadata.LatestVersion();
            return latestVersionId == vpVersion;
        }

        /// <summary>
        /// IsLoaded is read before LoadSession so the solo preview is turned off only when this
        /// picture's session is loaded for the first time; an already loaded session keeps its
        /// state. If LoadSession returns null, the previous stacks and container list stay in
        /// place.
        /// </summary>
        private void UpdateDFX()
        {
            bool loaded = _depthFXSessionInfo.IsLoaded(_currentPicture);
            _CurrentSession = _depthFXSessionInfo.LoadSession(_currentPicture, EventAggregator);
            if (_CurrentSession != null)
            {
                _undoStack = _CurrentSession.UndoStack;
                _redoStack = _CurrentSession.RedoStack;
                FilterContainers = _CurrentSession.FilterContainers;
            }
            if (_currentPicture != null && !loaded)
                _pvm.SoloData(-1, null); // turn off solo mode
        }

        #endregion Utility Methods

        #region Interface Implementations

        public bool IsReadOnly { get; private set; }

        public bool CanMove { get; private set; }

        /// <summary>
        /// Remaining drag members return fixed answers: removal does nothing and the source never
        /// counts as the same context.
        /// </summary>
        public void RemoveItems(object dataToMove)
        {
        }

        public bool IsSameContext(object targetContext)
        {
            return false;
        }

        /// <summary>
        /// Drop onto empty space. A container from this list is moved with no target, so
        /// DfxMoveCommand appends it at the end; one from another toolbar carries that toolbar's
        /// session as SourceSession. A preset is loaded for the picture's version and each
        /// container is inserted at index 0 in reverse order, one undoable command each. Example:
        /// [P0,P1,P2] inserts P2, then P1, then P0 at 0, ending as P0,P1,P2 ahead of the existing
        /// containers.
        /// </summary>
        public void AddNew(object parentContext, object source, object dataToDrop, bool isMove, IDragSource ds)
        {
            if (dataToDrop is object[])
            {
                object[] tmpObj = dataToDrop as object[];
                if (tmpObj[0] is FilterContainer)
                {
                    FilterContainer srcFilterContainer = tmpObj[0] as FilterContainer;
                    if (FilterContainers.Contains(srcFilterContainer))
                    {
                        InvalidateSoloMode();
                        int sourceIndex = FilterContainers.IndexOf(srcFilterContainer);
                        DoEdit(new DfxMoveCommand(), string.Empty, sourceIndex, null, srcFilterContainer, -1, null, null);
                    }
                    else
                    {
                        IDepthFXToolbarViewModel dragSourceDFVM = ds as IDepthFXToolbarViewModel;
                        if (dragSourceDFVM != null)
                        {
                            InvalidateSoloMode();
                            int sourceIndex = dragSourceDFVM.FilterContainers.IndexOf(srcFilterContainer);
                            DoEdit(new DfxMoveCommand(), string.Empty, sourceIndex, null, srcFilterContainer, -1, null, null,
                                dragSourceDFVM.CurrentSession);
                        }
                    }
                }
                else if (tmpObj[0] is DFXPreset)
                {
                    IDepthFxPreset itemPreset = (tmpObj[0] as DFXPreset).DepthFxPreset;
                    IList<IDepthFxContainer> dfxContainers = new List<IDepthFxContainer>();
                    IDepthFxPreset.LoadError ret =
                        itemPreset.Load(dfxContainers, _currentPicture.ViewParameters.version);
                    if (ret == IDepthFxPreset.LoadError.None && dfxContainers != null && dfxContainers.Count > 0)
                    {
                        // Insert in reverse order to add in correct expected order
                        int containerIndex = 0;
                        for (int i = dfxContainers.Count - 1; i >= 0; --i)
                        {
                            InvalidateSoloMode();
                            // Each preset container is wrapped for the current session, and
                            // DfxAddPasteCommand then inserts a duplicate of that wrapper.
                            FilterContainer newFilterContainer = new FilterContainer(dfxContainers[i], _CurrentSession);
                            DoEdit(new DfxAddPasteCommand(), string.Empty, -1, null, null, containerIndex, null,
                                newFilterContainer);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drop onto a container. Masks and effects already in the target are ignored; others go to
        /// DropMask/DropEffect with no anchor, so index 0, using the drag source as the source
        /// container for a move. A container is moved before the target unless it is the target
        /// itself. Preset containers are inserted at the target's index in reverse order: with the
        /// target at 2 and preset [P0,P1], P0 ends at 2, P1 at 3 and the target at 4.
        /// </summary>
        public void Insert(object parentContext, object target, object dataToDrop, bool isMove, IDragSource ds)
        {
            if (dataToDrop is object[])
            {
                object[] tmpObj = dataToDrop as object[];
                FilterContainer targetContainer = target as FilterContainer;
                if (tmpObj.Count<object>() > 0)
                {
                    if (tmpObj[0] is FilterMask)
                    {
                        FilterMask mask = tmpObj[0] as FilterMask;
                        if (!targetContainer.Masks.Contains(mask))
                        {
                            FilterContainer selectedContainer = null;
                            if (isMove)
                                selectedContainer = ds as FilterContainer;

                            DropMask(targetContainer, mask, null, isMove, selectedContainer);
                        }
                    }
                    else if (tmpObj[0] is FilterEffect)
                    {
                        FilterEffect eff = tmpObj[0] as FilterEffect;
                        if (!targetContainer.Effects.Contains(eff))
                        {
                            FilterContainer selectedContainer = null;
                            if (isMove)
                                selectedContainer = ds as FilterContainer;

                            DropEffect(targetContainer, eff, null, isMove, selectedContainer);
                        }
                    }
                    else if (tmpObj[0] is FilterContainer)
                    {
                        FilterContainer srcFilterContainer = tmpObj[0] as FilterContainer;
                        if (FilterContainers.Contains(srcFilterContainer))
                        {
                            if (srcFilterContainer != targetContainer)
                            {
                                InvalidateSoloMode();
                                int sourceIndex = FilterContainers.IndexOf(srcFilterContainer);
                                DoEdit(new DfxMoveCommand(), string.Empty, sourceIndex, null, srcFilterContainer, -1, null,
                                    targetContainer);
                            }
                        }
                        else
                        {
                            IDepthFXToolbarViewModel dragSourceDFVM = ds as IDepthFXToolbarViewModel;
                            if (dragSourceDFVM != null)
                            {
                                InvalidateSoloMode();
                                int sourceIndex = dragSourceDFVM.FilterContainers.IndexOf(srcFilterContainer);
                                DoEdit(new DfxMoveCommand(), string.Empty, sourceIndex, null, srcFilterContainer, -1,
                                    null, targetContainer, dragSourceDFVM.CurrentSession);
                            }
                        }
                    }
                    else if (tmpObj[0] is DFXPreset)
                    {
                        IDepthFxPreset itemPreset = (tmpObj[0] as DFXPreset).DepthFxPreset;
                        IList<IDepthFxContainer> dfxContainers = new List<IDepthFxContainer>();
                        IDepthFxPreset.LoadError ret =
                            itemPreset.Load(dfxContainers, _currentPicture.ViewParameters.version);
                        if (ret == IDepthFxPreset.LoadError.None && dfxContainers != null && dfxContainers.Count > 0)
                        {
                            // Insert in reverse order to add in correct expected order
                            int targetIndex = _FilterContainers.IndexOf(targetContainer);
                            for (int i = dfxContainers.Count - 1; i >= 0; --i)
                            {
                                InvalidateSoloMode();
                                FilterContainer newFilterContainer = new FilterContainer(dfxContainers[i], _CurrentSession);
                                DoEdit(new DfxAddPasteCommand(), string.Empty, -1, null, null, targetIndex, null,
                                    newFilterContainer);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any parent context other than this view model counts as an insert-into drop.
        /// </summary>
        public bool IsInsertInto(object parentContext, object dataToDrop)
        {
            return (this != parentContext);
        }

        public bool IsInsertBefore => false;

        public bool IsSameContainerDrop()
        {
            return false;
        }

        public bool CanImportInto => false;

        public bool IsImportInto(IDragSource ds)
        {
            return false;
        }

        #endregion Interface Implementations

        #region Inner Interface

        /// <summary>
        /// Explicit interface member forwarding to the base MyContext.
        /// </summary>
        object IDepthFXToolbarViewModel.MyContext
        {
            get => this.MyContext;
            set => this.MyContext = value;
        }

        #endregion Inner Interface
    }
}
