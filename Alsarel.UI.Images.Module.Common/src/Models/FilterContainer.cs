namespace Alsarel.UI.Models
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Alsarel.UI.Common;
    using Alsarel.UI.Common.Behaviors;
    using Alsarel.UI.Common.Controls;
    using Alsarel.UI.Images.Module.Common.ViewModel;
    using Alsarel.Resources.Common.Properties;

    /// <summary>
    /// Model for a filter container, contains a list of filters and 
    /// properties to tell how to combine the properties
    /// </summary>
    public class FilterContainer : ModelBase, IFilterContainer, IBaseFxData, IDropTarget, IDragSource
    {
        /// <summary>
        /// Only held on this model: unlike the other flags it is never sent to the engine and never
        /// recorded for undo.
        /// </summary>
        private bool _IsSolo = false;
        private bool _InvertMask = false;
        private string _ContainerName = Resources.FilterContainer_DefaultName;
        /// <summary>
        /// Protected so derived containers can change the flag without raising a property change.
        /// </summary>
        protected bool _CanEdit = true;
        private bool _IsEnabled = true;
        private int _Blend = 100;
        private BlendMode _BlendingMode = BlendMode.on;
        private IDepthFxContainer _container;
        /// <summary>
        /// Master order of every filter, masks and effects interleaved, as pushed to the engine
        /// through Container.Filters. Masks and Effects are per-kind views over the same filters,
        /// so every add, insert or remove must update both sides.
        /// </summary>
        private ObservableCollection<IDepthFxData> _origData = new ObservableCollection<IDepthFxData>();
        /// <summary>
        /// Null when the parameterless constructor is used, so the undo-tracked setters need a
        /// session before they are used.
        /// </summary>
        private IDepthFXSession _currentSession;

        public ObservableCollection<FilterMask> Masks { get; set; }
        public ObservableCollection<FilterEffect> Effects { get; set; }
        public IDepthFxContainer Container
        {
            get { return _container; }
            set
            {
                if (_container != value)
                {
                    _container = value;
                    OnPropertyChanged("Container");
                }
            }
        }
        /// <summary>
        /// Blending amount for this filter container
        /// </summary>
        public int Blend
        {
            get { return _Blend; }
            set
            {
                // The comparison uses the raw value, so 150 while Blend is already 100 still
                // records undo and writes to the engine, even though the stored value stays 100.
                if (_Blend != value)
                {
                    // Undo is recorded before the field changes so it captures the old value. It
                    // receives the value as passed, before clamping.
                    _currentSession.CheckUndo(this, "Blend", _Blend, value);
                    _Blend = Utils.Clamp(value, 0, 100);
                    OnPropertyChanged("Blend");
                    // The engine takes a 0..1 fraction, so 75 is sent as 0.75.
                    _container.SetFloatProperty("colorCombineBlend", (float)_Blend / 100.0f);
                    // Runs last so the session refreshes only after the engine property is set.
                    _currentSession.UpdateDfxData();
                }
            }
        }
        /// <summary>
        /// Blend mode for this filter container
        /// </summary>
        public BlendMode BlendingMode
        {
            get { return _BlendingMode; }
            set
            {
                if (_BlendingMode != value)
                {
                    _currentSession.CheckUndo(this, "BlendingMode", _BlendingMode, value);
                    _BlendingMode = value;
                    OnPropertyChanged("BlendingMode");
                    // The engine stores the mode by its enum name, which GetValues parses back.
                    _container.SetStringProperty("colorCombineMode", _BlendingMode.ToString());
                    _currentSession.UpdateDfxData();
                }
            }
        }
        /// <summary>
        /// Whether the container is solo'd or not
        /// </summary>
        public bool IsSolo
        {
            get { return _IsSolo; }
            set
            {
                if (_IsSolo != value)
                {
                    _IsSolo = value;
                    OnPropertyChanged("IsSolo");
                }
            }
        }
        /// <summary>
        /// Whether the container is enabled
        /// </summary>
        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                if (_IsEnabled != value)
                {
                    _currentSession.CheckUndo(this, "IsEnabled", _IsEnabled, value);
                    _IsEnabled = value;
                    OnPropertyChanged("IsEnabled");
                    _container.SetBoolProperty("enable", _IsEnabled);
                    _currentSession.UpdateDfxData();
                }
            }
        }
        /// <summary>
        /// Whether to invert the mask combination for this container
        /// </summary>
        public bool InvertMask
        {
            get { return _InvertMask; }
            set
            {
                if (_InvertMask != value)
                {
                    _currentSession.CheckUndo(this, "InvertMask", _InvertMask, value);
                    _InvertMask = value;
                    OnPropertyChanged("InvertMask");
                    _container.SetBoolProperty("maskCombineInvert", _InvertMask);
                    _currentSession.UpdateDfxData();
                }
            }
        }
        /// <summary>
        /// Name of the container (for FilterList GUI)
        /// </summary>
        public string ContainerName
        {
            get { return _ContainerName; }
            set
            {
                // Only a label, so the change is not recorded for undo and not sent to the engine.
                if (_ContainerName != value)
                {
                    _ContainerName = value;
                    OnPropertyChanged("ContainerName");
                }
            }
        }
        /// <summary>
        /// Whether we are allowed to edit in the GUI
        /// </summary>
        public bool CanEdit
        {
            get { return _CanEdit; }
            set
            {
                if (_CanEdit != value)
                {
                    _CanEdit = value;
                    OnPropertyChanged("CanEdit");
                }
            }
        }

        /// <summary>
        /// Default Contructor for a filter container, used in IoC
        /// </summary>
        public FilterContainer()
        {
            IsReadOnly = false;
            CanMove = true;
            // With no backing container, InitCollections leaves the collections empty.
            InitCollections();
            InitCommands();            
        }
        /// <summary>
        /// Constructor for a filter container
        /// </summary>
        /// <param name="container">Backing C++ container for this object</param>
        /// <param name="currentSession">Depth FX session it belongs to</param>
        public FilterContainer(IDepthFxContainer container, IDepthFXSession currentSession)
        {
            IsReadOnly = false;
            CanMove = true;
            _container = container;
            _currentSession = currentSession;
            // Runs before InitCollections and writes the backing fields directly, so loading does
            // not record undo or write back to the engine.
            GetValues();
            InitCollections();
            InitCommands();
        }

        /// <summary>
        /// Adds a new FxData object to the effecs or masks collection
        /// </summary>
        /// <param name="newFxData">The FxData object wishing to be added</param>
        /// <param name="isMask">True if the object is a mask, false if it is an effect</param>
        public void AddFxData(FxData newFxData, bool isMask)
        {
            if (isMask)
            {
                Masks.Add(newFxData as FilterMask);
                
            }
            else
            {
                Effects.Add(newFxData as FilterEffect);
            }
            // Only the local lists change here. Container.Filters is not reassigned, so the engine
            // order is updated on a later push.
            _origData.Add(newFxData.DfxData);
        }

        /// <summary>
        /// Removes an object from the FxDataSet
        /// </summary>
        /// <param name="fxData">The object to remove</param>
        /// <param name="isMask">Whether the object was a mask (true) or effect (false)</param>
        /// <returns>Where it was originally at in the set</returns>
        public int RemoveFxData(FxData fxData, bool isMask)
        {
            // The returned index is the position within Masks or Effects, not within the master
            // order, and is -1 if the item was not present.
            int idx = 0;
            if (isMask)
            {
                idx = Masks.IndexOf(fxData as FilterMask);
                Masks.Remove(fxData as FilterMask);
            }
            else
            {
                idx = Effects.IndexOf(fxData as FilterEffect);
                Effects.Remove(fxData as FilterEffect);
            }
            _origData.Remove(fxData.DfxData);
            // Reassigning the whole list is how the new order reaches the engine.
            _container.Filters = _origData;
            return idx;
        }

        /// <summary>
        /// Clones the values from the input filtercontainer to this filtercontainer
        /// </summary>
        /// <param name="fc">FilterContainer to clone from</param>
        public void Clone(FilterContainer fc)
        {
            // The flag is raised for the whole copy and cleared afterwards. An exception in a
            // setter leaves it set.
            _currentSession.IsLoadingProperties = true;
            ContainerName = fc.ContainerName;
            IsEnabled = fc.IsEnabled;
            // Set after IsEnabled because the copy overrides any link between the two flags.
            CanEdit = fc.CanEdit;
            Blend = fc.Blend;
            BlendingMode = fc.BlendingMode;
            InvertMask = fc.InvertMask;
            _currentSession.IsLoadingProperties = false;
        }

        /// <summary>
        /// Creates a new FilterMask and forwads it to the FilterContainer
        /// </summary>
        /// <param name="targetIndex">Target index of the mask to create</param>
        /// <param name="effType">A string that repersents the type of effect we wish to create</param>
        /// <returns>New FilterMask</returns>
        public FilterMask CreateMask(int targetIndex, string effType, FilterMask clonefm = null)
        {
            // The engine creates the filter first, and the model wraps whatever data it returns.
            IDepthFxData dfxData = _container.AddFilter(effType);
            var newFM = new FilterMask(dfxData, _currentSession);
            if (clonefm != null)
            {
                newFM.Clone(clonefm);
            }
            // Must come before FindMaskOriginalPosition, which expects newFM to be in Masks and
            // Masks.Count to include it.
            Masks.Insert(targetIndex, newFM);
            int pos = FindMaskOriginalPosition(targetIndex, newFM);
            // When no master position is found, the filter stays in Masks but is left out of the
            // list pushed to the engine.
            if (pos != -1)
            {
                _origData.Insert(pos, dfxData);
            }

            _container.Filters = _origData;
            return newFM;
        }

        /// <summary>
        /// Creates a new FilterMask and forwads it to the depthfx library
        /// </summary>
        /// <param name="targetIndex">target index of the mask to create</param>
        /// <param name="fm">The type of mask to create</param>
        /// <returns>New FilterMask</returns>
        public FilterMask CreateMask(int targetIndex, FilterMaskType fm, FilterMask clonefm = null)
        {
            string effType = EnumMapper.TypedDepthFxData(fm);
            return CreateMask(targetIndex, effType, clonefm);
        }
        /// <summary>
        /// Adds a mask and updates the rendering engine
        /// </summary>
        /// <param name="pastefm">The new filter mask that we wish to add</param>
        /// <param name="atTop">Whether to add the mask to the top or bottom of the list</param>
        /// <returns>New FilterMask</returns>
        public FilterMask AddMask(FilterMask pastefm, bool atTop)
        {

            // The type is taken from the pasted mask, and its settings are copied after the engine
            // filter exists.
            IDepthFxData dfxData = _container.AddFilter(EnumMapper.TypedDepthFxData(pastefm.MaskType));
            var newFM = new FilterMask(dfxData, _currentSession);
            newFM.Clone(pastefm);
            // atTop puts the mask first in both Masks and the master order. Otherwise it is
            // appended to both, ahead of or behind the effects accordingly.
            if (atTop)
            {
                Masks.Insert(0, newFM);
                _origData.Insert(0, dfxData);
            }
            else
            {
                Masks.Add(newFM);
                _origData.Add(dfxData);
            }
            _container.Filters = _origData;
            return newFM;
        }
        /// <summary>
        /// Inserts a mask and updates the rendering engine
        /// </summary>
        /// <param name="pastefm">The filter mask that needs to be added</param>
        /// <param name="targetIndex">The index in which to add the mask</param>
        /// <returns>The new filter mask</returns>
        public FilterMask InsertMask(FilterMask pastefm, int targetIndex)
        {
            // The new filter is a copy of the pasted mask's type and settings, so the same mask
            // can be pasted many times.
            return CreateMask(targetIndex, pastefm.MaskType, pastefm);
        }
        /// <summary>
        /// Inserts a mask and updates the rendering engine
        /// </summary>
        /// <param name="pastefm">The filter mask that needs to be added</param>
        /// <param name="fmTarget">How close to position it</param>
        /// <param name="replaceTarget">Whether to replace the filter mask</param>
        /// <returns>The new filter mask</returns>
        public FilterMask InsertMask(FilterMask pastefm, FilterMask fmTarget, bool replaceTarget)
        {
            // get where the new mask is going to go
            int index = Masks.IndexOf(fmTarget);
            // Precondition: fmTarget must be in Masks, and its DfxData in the master order.
            // Otherwise IndexOf gives -1 and Insert throws after the engine filter is already
            // created.
            IDepthFxData dfxData = _container.AddFilter(EnumMapper.TypedDepthFxData(pastefm.MaskType));
            var newFM = new FilterMask(dfxData, _currentSession);
            newFM.Clone(pastefm);
            Masks.Insert(index, newFM);

            // get where the new mask is going to go in the original data
            index = _origData.IndexOf(fmTarget.DfxData);
            // Inserting at the target's master index places the new filter directly before the
            // target, matching its place in Masks.
            _origData.Insert(index, dfxData);
            // The target is removed only after the new mask occupies its slot, so a replace keeps
            // the same position in both lists.
            if (replaceTarget)
            {
                Masks.Remove(fmTarget);
                _origData.Remove(fmTarget.DfxData);
            }
            _container.Filters = _origData;
            return newFM;
        }

        /// <summary>
        /// Creates a new FilterEffect and forwards it to the FilterContainer
        /// </summary>
        /// <param name="targetIndex">Target index of the effect to create</param>
        /// <param name="effType">A string that repersents the type of effect we wish to create</param>
        /// <returns>New FilterMask</returns>
        public FilterEffect CreateEffect(int targetIndex, string effType, FilterEffect clonefe = null)
        {
            IDepthFxData dfxData = _container.AddFilter(effType);
            var newFE = new FilterEffect(dfxData, _currentSession);
            if (clonefe != null)
            {
                newFE.Clone(clonefe);
            }
            // Must come before FindEffectOriginalPosition, which locates newFE inside Effects.
            Effects.Insert(targetIndex, newFE);
            int pos = FindEffectOriginalPosition(targetIndex, newFE);
            if (pos != -1)
            {
                _origData.Insert(pos, dfxData);
            }
            _container.Filters = _origData;
            return newFE;
        }

        /// <summary>
        /// Creates a new FilterMask and forwads it to the depthfx library
        /// </summary>
        /// <param name="targetIndex">target index of the mask to create</param>
        /// <param name="fm">The type of mask to create</param>
        /// <returns>New FilterMask</returns>
        public FilterEffect CreateEffect(int targetIndex, FilterEffectType fe , FilterEffect clonefe = null)
        {
            string effType = EnumMapper.TypedDepthFxData(fe);
            return CreateEffect(targetIndex, effType, clonefe);
        }
        /// <summary>
        /// Adds a effect and updates the rendering engine
        /// </summary>
        /// <param name="pastefe">The new filter effect that we wish to add</param>
        /// <param name="atTop">Whether to add the mask to the top or bottom of the list</param>
        /// <returns>New FilterEffect</returns>
        public FilterEffect AddEffect(FilterEffect pastefe, bool atTop)
        {
            IDepthFxData dfxData = _container.AddFilter(EnumMapper.TypedDepthFxData(pastefe.EffectType));
            var newFE = new FilterEffect(dfxData, _currentSession);
            newFE.Clone(pastefe);
            if (atTop)
            {
                Effects.Insert(0, newFE);
                _origData.Insert(0, dfxData);
            }
            else
            {
                Effects.Add(newFE);
                _origData.Add(dfxData);
            }
            _container.Filters = _origData;
            return newFE;
        }
        /// <summary>
        /// Inserts a effect and updates the rendering engine
        /// </summary>
        /// <param name="pastefe">The filter effect that needs to be added</param>
        /// <param name="targetIndex">The index in which to add the effect</param>
        /// <returns>The new filter effect</returns>
        public FilterEffect InsertEffect(FilterEffect pastefe, int targetIndex)
        {
            return CreateEffect(targetIndex, pastefe.EffectType, pastefe);
        }
        /// <summary>
        /// Inserts a effect and updates the rendering engine
        /// </summary>
        /// <param name="pastefe">The filter effect that needs to be added</param>
        /// <param name="feTarget">How close to position it</param>
        /// <param name="replaceTarget">Whether to replace the filter effect</param>
        /// <returns>The new filter effect</returns>
        public FilterEffect InsertEffect(FilterEffect pastefe, FilterEffect feTarget, bool replaceTarget)
        {
            // get where the new effect is going to go
            int index = Effects.IndexOf(feTarget);
            // Same rules as the mask version: feTarget must be present in Effects and in the
            // master order.
            IDepthFxData dfxData = _container.AddFilter(EnumMapper.TypedDepthFxData(pastefe.EffectType));
            var newFE = new FilterEffect(dfxData, _currentSession);
            newFE.Clone(pastefe);
            Effects.Insert(index, newFE);

            // get where the new effect is going to go in the original data
            index = _origData.IndexOf(feTarget.DfxData);
            _origData.Insert(index, dfxData);
            // The new effect already sits before the target, so removing the target leaves it in
            // the target's place.
            if (replaceTarget)
            {
                Effects.Remove(feTarget);
                _origData.Remove(feTarget.DfxData);
            }
            _container.Filters = _origData;
            return newFE;
        }

        private void InitCommands()
        {
        }

        private void InitCollections()
        {
            Masks = new ObservableCollection<FilterMask>();
            Effects = new ObservableCollection<FilterEffect>();
            _origData = new ObservableCollection<IDepthFxData>();
            if (_container == null) return;
            int nFilter = 0;
            // Copies the engine order as is. Each filter is classified once, so Masks and Effects
            // keep their relative engine order.
            foreach (IDepthFxData ifx in _container.Filters)
            {
                _origData.Add(ifx);
                if (ModelUtilities.IsMask(ifx))
                {
                    FilterMask newFM = new FilterMask(ifx, _currentSession);
                    Masks.Add(newFM);
                }
                else
                {
                    FilterEffect newFM = new FilterEffect(ifx, _currentSession);
                    Effects.Add(newFM);
                }
                nFilter++;
            }
        }

        private void GetValues()
        {
            _IsEnabled = _container.GetBoolProperty("enable");
            // A disabled container loads as not editable. Only loading links the two flags; the
            // setters do not.
            _CanEdit = _IsEnabled;
            // The cast truncates, so 0.755 loads as 75, not 76.
            _Blend = (int)(_container.GetFloatProperty("colorCombineBlend") * 100.0f);
            // If the engine string is not a BlendMode name, TryParse writes the enum's default
            // value, replacing the field's initial value.
            Enum.TryParse(_container.GetStringProperty("colorCombineMode"), out _BlendingMode);
            _InvertMask = _container.GetBoolProperty("maskCombineInvert");
        }

        /// <summary>
        /// Looks up the effect in the master list and returns the index where it was originally at
        /// </summary>
        /// <param name="data">Reference to the effect (or mask)</param>
        /// <returns>The index it was originally at</returns>
        public int FindOriginalPosition(FxData data)
        {
            int ret = 0;
            foreach (var dd in _container.Filters)
            {
                if (dd.IsEquivalentTo(data.DfxData))
                {
                    return ret;
                }
                ret++;
            }
            return -1;
        }
        /// <summary>
        /// Master index at which a mask inserted at targetIndex is placed. Index 0 goes to the
        /// start of the master order. The last index goes to _origData.Count, which is counted
        /// before the insert. Otherwise it goes just after the master index of the mask before it.
        /// Example: master [M0,E0,M1] with Masks [M0,X,M1] after inserting X at 1 gives master
        /// index 1.
        /// </summary>
        private int FindMaskOriginalPosition(int targetIndex, FilterMask newFM)
        {
            int pos = -1;
            // Checked before the last-index case, so inserting into an empty Masks yields 0.
            if (targetIndex == 0)
                pos = 0;
            else if (targetIndex == Masks.Count - 1)
                pos = _origData.Count;
            else
            {
                FilterMask prevFM = null;
                foreach (var item in Masks)
                {
                    if (item == newFM)
                    {
                        break;
                    }
                    prevFM = item;
                }
                // Not reached for targetIndex 0, which is handled above, so a previous item always
                // exists here.
                if (prevFM == null)
                {
                    pos = 0;
                }
                else
                {
                    pos = _origData.IndexOf(prevFM.DfxData) + 1;
                }

            }
            return pos;
        }
        /// <summary>
        /// Same rule as FindMaskOriginalPosition, applied to Effects.
        /// </summary>
        private int FindEffectOriginalPosition(int targetIndex, FilterEffect newFE)
        {
            int pos = -1;
            if (targetIndex == 0)
                pos = 0;
            else if (targetIndex == Effects.Count - 1)
                pos = _origData.Count;
            else
            {
                FilterEffect prevFE = null;
                foreach (var item in Effects)
                {
                    if (item == newFE)
                    {
                        break;
                    }
                    prevFE = item;
                }
                if (prevFE == null)
                {
                    pos = 0;
                }
                else
                {
                    pos = _origData.IndexOf(prevFE.DfxData) + 1;
                }

            }
            return pos;
        }

        #region IDropTarget Members

        public bool IsReadOnly { get; private set; }
        public bool CanMove { get; private set; }

        public void RemoveItems(object dataToMove)
        {

        }
        public bool IsSameContext(object targetContext)
        {
            return false;
        }

        public void AddNew(object parentContext, object source, object dataToDrop, bool isMove, IDragSource ds)
        {
        }

        public void Insert(object parentContext, object target, object dataToDrop, bool isMove, IDragSource ds)
        {
            // Only the first dragged item is used. Drops with several items move just that one.
            if (dataToDrop is object[])
            {
                object[] data = dataToDrop as object[];
                if (data[0] is FilterMask)
                {                    
                    FilterMask dataToDrag = data[0] as FilterMask;                    
                    FilterMask dataWhereWeDropped = target as FilterMask;
                    // A drop from within this container is a reorder, always treated as a move
                    // with no source container.
                    if (Masks.Contains(dataToDrag))
                    {
                        // Dropping an item onto itself is ignored.
                        if (dataToDrag != dataWhereWeDropped)
                        {
                            _currentSession.DropMask(this, dataToDrag, dataWhereWeDropped, true, null);
                        }
                    }
                    else
                    {
                        FilterContainer fcWhereHeDroppedFrom = null;
                        // The source container is passed only for moves, so a copy leaves the
                        // origin untouched.
                        if (isMove && ds != null)
                        {
                            fcWhereHeDroppedFrom = ds as FilterContainer;
                        }
                        _currentSession.DropMask(this, dataToDrag, dataWhereWeDropped, isMove, fcWhereHeDroppedFrom);
                    }
                }
                else if (data[0] is FilterEffect)
                {

                    FilterEffect dataToDrag = data[0] as FilterEffect;
                    FilterEffect dataWhereWeDropped = target as FilterEffect;
                    if (Effects.Contains(dataToDrag))
                    {
                        if (dataToDrag != dataWhereWeDropped)
                        {
                            _currentSession.DropEffect(this, dataToDrag, dataWhereWeDropped, true, null);
                        }
                    }
                    else
                    {
                        FilterContainer fcWhereHeDroppedFrom = null;
                        // Unlike the mask branch there is no null check on ds; a null ds still
                        // yields a null source through the as cast.
                        if (isMove)
                        {
                            fcWhereHeDroppedFrom = ds as FilterContainer;
                        }
                        _currentSession.DropEffect(this, dataToDrag, dataWhereWeDropped, isMove, fcWhereHeDroppedFrom);
                    }
                }
            }
        }

        public bool IsInsertInto(object parentContext, object dataToDrop)
        {
            // Returns true for every context except this container.
            return (parentContext == this) ? false : true;
        }

        public bool IsInsertBefore
        {
            get { return true; }
        }
        /// <summary>
        /// Used by the FTM to determine if there is a single FilterContainer that is currently being operated on
        /// </summary>
        /// <returns>False always</returns>
        public bool IsSameContainerDrop()
        {
            return false;
        }
        /// <summary>
        /// Used by the FTM to determine if an import can be imported into us
        /// </summary>
        public bool CanImportInto
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Used by the FTM to determine if a file can be imported into this filter container
        /// </summary>
        /// <param name="ds">Drag source of the object to import</param>
        /// <returns>False</returns>
        public bool IsImportInto(IDragSource ds)
        {
            return false;
        }

        #endregion
    }
}
