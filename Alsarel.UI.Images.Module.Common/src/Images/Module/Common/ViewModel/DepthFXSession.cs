/*
 * Holds the depth-effect editing state for one picture: an observable list of filter containers
 * copied from the picture's view parameters, a flat container list rebuilt whenever that
 * collection changes, and undo and redo stacks. Connected view models are reached through their
 * PictureVM property, and every render bracket, view-property update and save is sent to each of
 * them in turn. Edits are queued as setter delegates that SaveViewParameters flushes, and that
 * same call commits any pending undo command. Flags for undoing, loading and slider dragging
 * decide when undo entries may be recorded and when saving must wait for a drag to end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Alsarel.UI.Common;
using Alsarel.UI.Models;
using System.Windows;
using System.Windows.Threading;
using System.Collections.Specialized;
using Microsoft.Practices.Prism.Events;

namespace Alsarel.UI.Images.Module.Common.ViewModel
{
    public delegate void ViewDelegate();

    public class DepthFXSession : ModelBase, IDepthFXSession
    {
        /// <summary>
        /// Committed commands; SaveViewParameters pushes CurrentUndo here and clears RedoStack at
        /// the same time, so any new edit discards the redo history.
        /// </summary>
        private ObservableStack<IDfxCommand> _UndoStack = new ObservableStack<IDfxCommand>();
        public ObservableStack<IDfxCommand> UndoStack
        { get { return _UndoStack; }
          set { if (_UndoStack != value) { _UndoStack = value; OnPropertyChanged("UndoStack"); } }
        }
        
        private ObservableStack<IDfxCommand> _RedoStack = new ObservableStack<IDfxCommand>();
        public ObservableStack<IDfxCommand> RedoStack
        { get { return _RedoStack; }
          set { if (_RedoStack != value) { _RedoStack = value; OnPropertyChanged("RedoStack"); } }
        }

        private IPicture _currentPicture = null;
        public IPicture CurrentPicture
        {
            get { return _currentPicture; }
            set
            {
                if (_currentPicture != value)
                {
                    _currentPicture = value;
                    OnPropertyChanged("CurrentPicture");
                }
            }

        }

        /// <summary>
        /// The session works on these wrappers, and ContainerList is the flat list derived from
        /// them that gets written back into the picture's view parameters.
        /// </summary>
        private ObservableCollection<FilterContainer> _FilterContainers = new ObservableCollection<FilterContainer>();
        public ObservableCollection<FilterContainer> FilterContainers
        {
            get { return _FilterContainers; }
            set
            {
                if (_FilterContainers != value)
                {
                    // The handler is moved from the old collection to the new one, so only the
                    // current collection can trigger BuildList, and the list is rebuilt at once
                    // from the new contents.
                    if (_FilterContainers != null)
                        _FilterContainers.CollectionChanged -= FilterContainers_CollectionChanged;
                    _FilterContainers = value;
                    if (_FilterContainers != null)
                    {
                        _FilterContainers.CollectionChanged += FilterContainers_CollectionChanged;
                        BuildList();
                    }
                    OnPropertyChanged("FilterContainers");
                }
            }
        }

        /// <summary>
        /// Set by DfxCommand while it writes a value back through reflection, so CanAddUndoItem
        /// refuses to record that write as a new edit.
        /// </summary>
        private bool _IsUndoing = false;
        public bool IsUndoing
        {
            get { return _IsUndoing; }
            set { if (_IsUndoing != value) { _IsUndoing = value; OnPropertyChanged("IsUndoing"); } }
        }

        private bool _IsLoadingProperties = false;
        public bool IsLoadingProperties
        {
            get { return _IsLoadingProperties; }
            set { if (_IsLoadingProperties != value) { _IsLoadingProperties = value; OnPropertyChanged("IsLoadingProperties"); } }
        }

        /// <summary>
        /// True between StartDrag and EndDrag; while it is set, UpdateViewProperty neither saves
        /// nor opens its own render bracket, because StartDrag already opened one.
        /// </summary>
        private bool _IsDraggingSlider = false;
        public bool IsDraggingSlider
        {
            get { return _IsDraggingSlider; }
            set { if (_IsDraggingSlider != value) { _IsDraggingSlider = value; OnPropertyChanged("IsDraggingSlider"); } }
        }

        private IList<IDepthFxContainer> _ContainerList = null;
        public IList<IDepthFxContainer> ContainerList
        {
            get { return _ContainerList; }
            set { if (_ContainerList != value) { _ContainerList = value; OnPropertyChanged("ContainerList"); } }
        }

        /// <summary>
        /// Pending command created by CheckUndo and not yet committed; it moves onto UndoStack only
        /// when SaveViewParameters runs.
        /// </summary>
        private IDfxCommand _CurrentUndo = null;
        public IDfxCommand CurrentUndo
        {
            get { return _CurrentUndo; }
            set { if (_CurrentUndo != value) { _CurrentUndo = value; OnPropertyChanged("CurrentUndo"); } }
        }

        public IEventAggregator EventAggr { get; set; }
        public IViewParameters VP { get; set; }

        /// <summary>
        /// Queued setters that are applied to each picture view model and then cleared together by
        /// SaveViewParameters.
        /// </summary>
        IList<SetViewParameterPropertyDelegate> _viewParameterPropertiesToSave = new List<SetViewParameterPropertyDelegate>();
        /// <summary>
        /// Connected view models; each one that exposes a PictureVM property receives the render,
        /// update and save calls.
        /// </summary>
        IList<ViewModelBase> _contexts = new List<ViewModelBase>();

        /// <summary>
        /// LoadData fills FilterContainers before the handler is attached, so loading fires no
        /// rebuilds; BuildList then runs once on the finished collection.
        /// </summary>
        public DepthFXSession(IPicture picture, IEventAggregator eventAggr)
        {
            _currentPicture = picture;
            this.EventAggr = eventAggr;
            VP = picture.ViewParameters;
            LoadData();
            BuildList();
            FilterContainers.CollectionChanged += new NotifyCollectionChangedEventHandler(FilterContainers_CollectionChanged);
        }

        /// <summary>
        /// Returns a list holding the MyContext value of each connected view model, in connection
        /// order.
        /// </summary>
        public object GetContexts()
        {
            IList<object> c = new List<object>();
            foreach (var vm in _contexts)
            {
                c.Add( vm.MyContext);
            }
            return c;
        }

        /// <summary>
        /// A shell view model matches when some connected model's MyContext is that object; any
        /// other object matches only when it is itself connected. For a shell view model, the
        /// identity check below is never reached.
        /// </summary>
        public bool ValidContext(object context)
        {
            bool rVal = false;
            foreach (var vm in _contexts)
            {
                IShellViewModel isvm = context as IShellViewModel;
                if (isvm != null)
                {
                    if (vm.MyContext != context)
                        continue;

                    rVal = true;
                    break;
                }

                if (vm == context)
                {
                    rVal = true;
                    break;
                }
            }
            return rVal;
        }

        /// <summary>
        /// Adding is skipped if the model is already connected, so a model is never listed twice
        /// and never gets the fan-out calls twice.
        /// </summary>
        public void Connect(ViewModelBase depthFXToolbarViewModel)
        {
            if (!_contexts.Contains(depthFXToolbarViewModel))
                _contexts.Add(depthFXToolbarViewModel);
        }

        public void Disconnect(ViewModelBase depthFXToolbarViewModel)
        {
            if (_contexts.Contains(depthFXToolbarViewModel))
                _contexts.Remove(depthFXToolbarViewModel);
        }

        public void StartAdjusting()
        {
            RendererStartAdjusting();
        }


        /// <summary>
        /// The picture's dfx is set directly and then set again through SaveDFX, which also pushes
        /// the list to every view model and commits before the renderer bracket is closed.
        /// </summary>
        public void EndAdjusting()
        {
            IViewParameters vp = _currentPicture.ViewParameters;
            vp.dfx = ContainerList;
            SaveDFX();

            RendererEndAdjusting();
        }

        public void StartDrag()
        {
            RendererStartAdjusting();
            IsDraggingSlider = true;
        }
        /// <summary>
        /// The pending command's OldValue was captured at the first change of the drag, since
        /// CanAddUndoItem blocks new commands while one is pending. Passing true re-reads the
        /// property so NewValue becomes the final slider value, and SaveViewParameters then commits
        /// it.
        /// </summary>
        public void EndDrag(bool updateSliderValue)
        {
            RendererEndAdjusting();

            if (CurrentUndo != null)
            {
                if (updateSliderValue)
                {
                    CurrentUndo.UpdateNewValue();
                }
            }

            IsDraggingSlider = false;

            SaveViewParameters();
        }

        public bool CanAddUndoItem()
        {
            // Example: while dragging, the first change finds CurrentUndo null and is recorded,
            // but later ticks find it set and are refused. When not dragging, each change replaces
            // any pending command.
            return (!IsUndoing && !IsLoadingProperties && ((IsDraggingSlider && CurrentUndo == null) || !IsDraggingSlider));
        }

        public void CheckUndo<T>(ModelBase data, string propName, T oldValue, T newValue)
        {
            if (CanAddUndoItem())
            {
                CurrentUndo = new DfxCommand<T>() { DfxData = data, Name = propName, OldValue = oldValue, NewValue = newValue, CurrentSession = this };
            }
        }

        //this is for individual property updates
        public void UpdateDfxData()
        {
            if (!IsLoadingProperties)
            {
                // Queues a dfx save and then pushes the same dfx assignment to every view;
                // UpdateViewProperty, when not dragging, flushes that queue.
                SaveViewProperty();
                UpdateViewProperty(true);
            }
        }

        public void SaveDFX()
        {
            if (!IsLoadingProperties)
            {
                // Queues the save, copies ContainerList into each view model's view parameters,
                // then flushes the queue and commits any pending undo.
                SaveViewProperty(vp => vp.dfx = ContainerList);

                foreach (ViewModelBase context in _contexts)
                {
                    IPictureViewModel pvm = GetPictureViewModel(context);
                    if (pvm != null)
                        pvm.UpdateViewProperty(vp => vp.dfx = ContainerList);
                }

                SaveViewParameters();
            }
        }

        public void UpdateViewProperty(SetViewParameterPropertyDelegate setPropertyOnViewParameters, bool bypassPreview=false)
        {
            if (IsLoadingProperties)
                return;

            // Saving first flushes the queued setters and commits the pending undo before the new
            // value reaches the views.
            if (!IsDraggingSlider)
            {
                SaveViewParameters();
                RendererStartAdjusting();
            }

            foreach (ViewModelBase context in _contexts)
            {
                IPictureViewModel pvm = GetPictureViewModel(context);
                if (pvm != null)
                    pvm.UpdateViewProperty(setPropertyOnViewParameters);
            }

            if (!IsDraggingSlider)
            { 
                RendererEndAdjusting();
            }
        }

        public void SaveViewProperty(SetViewParameterPropertyDelegate setPropertyOnViewParameters)
        {
            if (IsLoadingProperties)
                return;

            // Nothing is applied here; the delegate waits until the next SaveViewParameters call.
            _viewParameterPropertiesToSave.Add(setPropertyOnViewParameters);
        }

        public FilterContainer CreateContainer()
        {
            IDepthFxContainer dfxContainer = new NGDepthFxContainer();

            return new FilterContainer(dfxContainer, this);
        }


        /// <summary>
        /// Builds a copy backed by a new NGDepthFxContainer. Masks are added to the underlying
        /// container before effects, each as a new filter of the same type with its settings
        /// cloned; AddFxData receives true for masks and false for effects.
        /// </summary>
        public FilterContainer DuplicateContainer(FilterContainer pastefc)
        {
            IDepthFxContainer dfxContainer = new NGDepthFxContainer();
            FilterContainer fc = new FilterContainer(dfxContainer, this);

            fc.Clone(pastefc);

            foreach( FilterMask fm in pastefc.Masks)
            {
                IDepthFxData dd = dfxContainer.AddFilter(EnumMapper.TypedDepthFxData(fm.MaskType));
                FilterMask nfm = new FilterMask(dd, this);
                nfm.Clone(fm);
                fc.AddFxData(nfm, true);
            }

            foreach (FilterEffect fe in pastefc.Effects)
            {
                IDepthFxData dd = dfxContainer.AddFilter(EnumMapper.TypedDepthFxData(fe.EffectType));
                FilterEffect nfe = new FilterEffect(dd, this);
                nfe.Clone(fe);
                fc.AddFxData(nfe, false);
            }

            return fc;
        }

        /// <summary>
        /// Returns null for null input. Otherwise the copy belongs to a new single-item container
        /// and is added straight to its Masks or Effects collection, with ModelUtilities.IsMask
        /// choosing the branch.
        /// </summary>
        public FxData DuplicateFxData(FxData fxData)
        {
            FxData fxd = null;
            if( fxData != null )
            {
                IDepthFxContainer dfxContainer = new NGDepthFxContainer();
                FilterContainer fc = new FilterContainer(dfxContainer, this);

                if (ModelUtilities.IsMask(fxData.DfxData))
                {
                    FilterMask fm = fxData as FilterMask;
                    IDepthFxData dd = dfxContainer.AddFilter(EnumMapper.TypedDepthFxData(fm.MaskType));
                    FilterMask nfm = new FilterMask(dd, this);
                    nfm.Clone(fm);
                    fc.Masks.Add(nfm);
                    fxd = nfm;
                }
                else
                {
                    FilterEffect fe = fxData as FilterEffect;
                    IDepthFxData dd = dfxContainer.AddFilter(EnumMapper.TypedDepthFxData(fe.EffectType));
                    FilterEffect nfe = new FilterEffect(dd, this);
                    nfe.Clone(fe);
                    fc.Effects.Add(nfe);
                    fxd = nfe;
                }
            }

            return fxd;
        }

        /// <summary>
        /// Only the first connected view model handles drops, and only if it implements
        /// IDropFxData; otherwise the drop does nothing. DropEffect follows the same rule.
        /// </summary>
        public void DropMask(FilterContainer targetContainer, FilterMask droppedMask, FilterMask targetMask, bool isMove, FilterContainer sourceContainer)
        {
            if (_contexts != null && _contexts.Count > 0)
            {
                IDropFxData idfxd = _contexts[0] as IDropFxData;

                if (idfxd != null)
                {
                    idfxd.DropMask(targetContainer, droppedMask, targetMask, isMove, sourceContainer);
                }
            }
        }
        public void DropEffect(FilterContainer targetContainer, FilterEffect droppedEffect, FilterEffect targetEffect, bool isMove, FilterContainer sourceContainer)
        {
            if (_contexts != null && _contexts.Count > 0)
            {
                IDropFxData idfxd = _contexts[0] as IDropFxData;

                if (idfxd != null)
                {
                    idfxd.DropEffect(targetContainer, droppedEffect, targetEffect, isMove, sourceContainer);
                }
            }
        }


        private void FilterContainers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Runs BuildList on the UI thread at Send priority and blocks until it finishes, so
            // ContainerList is current when the change notification returns.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Send, (Action)delegate()
                {
                    BuildList();
                });
        }

        /// <summary>
        /// Reflection lookup of a public PictureVM property; returns null when the property is
        /// missing or its value is not an IPictureViewModel, and callers then skip that model.
        /// </summary>
        private IPictureViewModel GetPictureViewModel(ViewModelBase dfxVM)
        {
            IPictureViewModel pvm = null;
            var pictureVMProperty = dfxVM.GetType().GetProperty("PictureVM");
            if (pictureVMProperty != null)
            {
                pvm = pictureVMProperty.GetValue(dfxVM, null) as IPictureViewModel;
            }
            return pvm;
        }

        private void LoadData()
        {
            // Each stored container is wrapped and then duplicated, so the session edits new
            // NGDepthFxContainer copies, and the picture sees them only when ContainerList is
            // written back.
            IViewParameters vp = _currentPicture.ViewParameters;

            IList<IDepthFxContainer> containerList = vp.dfx;
            if (containerList != null)
            {
                foreach (IDepthFxContainer dfxContainer in containerList)
                {
                    FilterContainer fc = new FilterContainer(dfxContainer, this);
                    FilterContainer dfc = DuplicateContainer(fc);
                    FilterContainers.Add(dfc);
                }
            }
        }

        private void BuildList()
        {
            ContainerList = GetDFXList();
        }

        private void RendererStartAdjusting()
        {
            foreach (ViewModelBase context in _contexts)
            {
                IPictureViewModel pvm = GetPictureViewModel(context);
                if (pvm != null)
                    pvm.BeginDfxAdjusting();
            }
        }
        private void RendererEndAdjusting()
        {
            foreach (ViewModelBase context in _contexts)
            {
                IPictureViewModel pvm = GetPictureViewModel(context);
                if (pvm != null)
                    pvm.EndDfxAdjusting();
            }
        }

        protected void SaveViewProperty()
        {
            SaveViewProperty(vp => vp.dfx = ContainerList);
        }
        protected void UpdateViewProperty(bool bypassPreview=false)
        {
            UpdateViewProperty(vp => vp.dfx = ContainerList, bypassPreview);
        }

        private void SaveViewParameters()
        {
            if (_currentPicture != null)
            {
                // Every view model gets the same queued list, which is cleared only after all of
                // them have been called.
                foreach (ViewModelBase context in _contexts)
                {
                    IPictureViewModel pvm = GetPictureViewModel(context);
                    if (pvm != null)
                        pvm.SaveViewProperties(_viewParameterPropertiesToSave);
                }
                _viewParameterPropertiesToSave.Clear();

                if (CurrentUndo != null)
                {
                    // Committing an edit makes the redo history invalid, so it is cleared before
                    // the push.
                    RedoStack.Clear();
                    UndoStack.Push(CurrentUndo);
                    CurrentUndo = null;
                }
            }
        }

        public IList<IDepthFxContainer> GetDFXList()
        {
            // Holds the underlying containers of FilterContainers in collection order, so
            // reordering that collection reorders the saved dfx list.
            IList<IDepthFxContainer> dList = new List<IDepthFxContainer>();
            // add each filter container info to the dfx data list
            foreach (FilterContainer fc in _FilterContainers)
            {
                Console.WriteLine("{0}: {1}  Masks: {2}  Effects: {3}", "GetDFXList", fc.ContainerName, fc.Masks.Count, fc.Effects.Count);
                dList.Add(fc.Container);
            }

            return dList;
        }
    }
}
