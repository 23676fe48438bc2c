/*
 * Drives a photo adjustments panel. Each slider-bound property clamps its value to limits carried
 * by the current picture's view parameters, queues a delegate that writes the value into those
 * parameters, applies it to the picture view model inside a preview mode, and records an undo
 * item. The panel follows the shell view model's context and selection to pick the picture to
 * edit, and it rewires change handlers on the picture, the picture view model, its renderer and
 * its crop view model. Two flags steer the flow: _loadingProperties makes setters only store and
 * announce values while a picture loads, and _bDraggingSlider holds saving back so a whole drag is
 * saved and undone as one step. Undo is a stack of IUndoItem objects: most restore a property by
 * name through reflection, and others replay crop, version or parameter snapshots.
 */
namespace Alsarel.UI.ModePanel.Module.Common.ViewModel
{
    using Alsarel.UI.Common;
    using Alsarel.UI.Common.Behaviors;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Media.Imaging;
    using Alsarel.Resources.Common.Properties;
    using Alsarel.UI.Common.Events;
    using Alsarel.UI.Images.Module.Common.ViewModel;
    using Alsarel.UI.Images.Provider.Common;
    using Alsarel.UI.ModePanel.Module.Common;
    using Alsarel.UI.ModePanel.Module.Common.Presets;
    using Alsarel.UI.ModePanel.Module.Common.View;
    using Alsarel.UI.Models;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;
    using Unity;
    using NG.Player;
    using System;
    using System.ComponentModel;

    public class AdjustmentsViewModel : ViewModelBase, IAdjustmentsViewModel
    {
        #region Constants

        /// <summary>
        /// Aspect ratios written as width over height, which SelectCropMode matches against a
        /// crop's aspect. Each one is also tried inverted there, so a portrait 3:4 crop selects the
        /// same FourByThree mode as a landscape 4:3 crop.
        /// </summary>
        private const double sixteenBynine = 16.0 / 9.0;
        private const double sixteenByten = 16.0 / 10.0;
        private const double fourByfive = 4.0 / 5.0;
        private const double fourBythree = 4.0 / 3.0;
        private const double threeBytwo = 3.0 / 2.0;
        private const double fiveByseven = 5.0 / 7.0;
        private const double eightHalfByeleven = 8.5 / 11.0;

        #endregion

        #region Fields

        /// <summary>
        /// The _undo stack.
        /// </summary>
        private Stack<IUndoItem> _undoStack = new Stack<IUndoItem>();
        /// <summary>
        /// The _white balance modes.
        /// </summary>
        private ObservableCollection<WhiteBalanceMode> _whiteBalanceModes = new ObservableCollection<WhiteBalanceMode>();
        /// <summary>
        /// The _crop modes.
        /// </summary>
        private ObservableCollection<CropMode> _cropModes = new ObservableCollection<CropMode>();

        /// <summary>
        /// The _view parameter properties to save.
        /// </summary>
        private IList<SetViewParameterPropertyDelegate> _viewParameterPropertiesToSave = new List<SetViewParameterPropertyDelegate>();

        /// <summary>
        /// Shell view model taken from the context in SetContext. Its SelectedPics and
        /// CurrentContext decide which picture is edited and which commands are enabled. UpdateView
        /// and the CanUndo setter read it directly, so SetContext must have supplied a shell view
        /// model before they run.
        /// </summary>
        private IShellViewModel _svm;
        /// <summary>
        /// Picture view model of the picture shown in single-picture view, or null in other
        /// contexts. It receives every live parameter change and the preview mode calls, and its
        /// renderer supplies histograms, depth map state and the region of interest image.
        /// </summary>
        private IPictureViewModel _pvm;
        /// <summary>
        /// Picture whose view parameters the sliders mirror. It is changed through CurrentPicture,
        /// so that event handlers, the undo history and the analytics flags switch along with it.
        /// </summary>
        private IPicture _currentPicture;
        /// <summary>
        /// Resolves the preset, save preset and alert dialogs on demand in the command handlers.
        /// </summary>
        private IUnityContainer _container;
        /// <summary>
        /// Handles work that spans several pictures: applying adjustments, reprocessing and
        /// reverting a selection.
        /// </summary>
        private ILibraryProvider _libraryProvider;
        /// <summary>
        /// Undo item built by the first setter call of a change and held until SaveViewParameters
        /// pushes it onto _undoStack. While a drag is in progress, its presence keeps later setter
        /// calls from replacing it, so the item keeps the value from before the drag began.
        /// </summary>
        private IUndoItem _currentUndo;
        /// <summary>
        /// Each flag lets its analytics event fire once per picture. ResetAnalytics clears all
        /// three whenever CurrentPicture changes.
        /// </summary>
        private bool _adjustedPicture = false;
        private bool _adjustedAperture = false;
        private bool _adjustedTilt = false;

        private int _tempValue;
        private int _tintValue;
        private float _exposureValue;
        private int _whitesValue;
        private int _contrastValue;
        private int _blacksValue;
        private int _highlightsValue;
        private int _shadowsValue;
        private int _clarityValue;
        private int _vibranceValue;
        private int _saturationValue;
        private int _saturationRedValue;
        private int _saturationGreenValue;
        private int _saturationBlueValue;
        private int _saturationCyanValue;
        private int _saturationMagentaValue;
        private int _saturationYellowValue;
        private int _sharpnessValue;
        private float _sharpenRadiusValue;
        private int _sharpenMaskingValue;
        private int _SharpenDetailValue;
        private int _chromaNoiseValue;
        private int _lumaNoiseValue;
        private bool _UseDefringeValue;
        private float _AberrationRadiusValue;
        private int _AberrationThresholdValue;
        private float _tiltValue;
        private float _rotationValue;
        /// <summary>
        /// SetDefaults overwrites these field initializers. The constructor runs it through
        /// InitValues before the view is attached.
        /// </summary>
        private double _apertureValue = 1.0;
        private float _focusValue;
        private float _SpreadValue;
        private int _DepthOpacityValue = 100;
        private float _verticalValue;
        private float _horizontalValue;
        private double _FocusLowValue;
        private double _FocusHighValue;
        private double _FocusMinimum;
        private double _FocusMaximum;
        private bool _UseReduceFlare;
        private BitmapSource _RegionOfInterest;

        /// <summary>
        /// True while a slider drag is in progress, and also set briefly by setters that bracket
        /// their own preview. While it is true, UpdateViewProperty neither saves nor toggles
        /// preview mode, and CanAddUndoItem allows only one pending undo item.
        /// </summary>
        private bool _bDraggingSlider;
        private HistogramChartMode _ChartMode;

        /// <summary>
        /// Warning state shown in the panel. CheckCanSetAdjustments recomputes all of it together
        /// from the current picture.
        /// </summary>
        private string _WarningText = string.Empty;
        private bool _ShowWarningIcon = false;
        private bool _ShowWarningText = false;
        private bool _CanUpgrade = false;
        private bool _CanReprocess = false;
        private bool _CanSetAll = false;
        private bool _CanSetTilt = false;
        private bool _CanSetAperture = false;
        private bool _canSetAdjustments;
        private bool _CanSetVirtualCamera = false;
        private bool _canLoadPresets;
        private bool _canSavePresets;
        private bool _canUndo;
        /// <summary>
        /// While true, setters only clamp, store and announce values. SaveViewProperty queues
        /// nothing, UpdateViewProperty does nothing, CheckUndo records nothing, and the crop mode
        /// is not pushed back to the crop view model. UpdateProperties and several event handlers
        /// raise it around their own assignments.
        /// </summary>
        private bool _loadingProperties;
        /// <summary>
        /// True only during the SaveViewProperties call in SaveViewParameters.
        /// Picture_PropertyChanged checks it, so a ViewParameters change raised by that save does
        /// not reload every slider.
        /// </summary>
        private bool _savingProperties;

        /// <summary>
        /// Selected entry of WhiteBalanceModes. Only its Mode is compared when a new entry is
        /// assigned.
        /// </summary>
        private WhiteBalanceMode _WBMode;
        private CropMode _selectedCropMode;
        /// <summary>
        /// Crop view model of the current picture view model. It is kept so that
        /// CropVM_PropertyChanged can be detached when the picture view model or its crop view
        /// model is replaced.
        /// </summary>
        private ICropViewModel _cropVM;
        private IDepthEditorToolbarViewModel _DMEToolbarVM;
        private int _VPVersion;
        private bool _IsNegativeSpread;

        /// <summary>
        /// When true, the focus range keeps its low end at or below its high end. Turning the limit
        /// on clamps a negative spread to zero, and the depth picker handler moves the opposite end
        /// to match. UpdateProperties sets it from the sign of the loaded spread.
        /// </summary>
        private bool _RangeLimitOn = true;
        private bool _UseGuides = true;

        /// <summary>
        /// State carried from the start to the end of a tilt or rotation drag: the renderer's depth
        /// map mode before the drag, and whether DOFSliding switched it to guides and must restore
        /// it.
        /// </summary>
        private bool _bResetDepthMode;
        private NGDepthMapMode _bDepthMode;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AdjustmentsViewModel"/> class.
        /// </summary>
        public AdjustmentsViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IAdjustmentsView view, IDepthEditorToolbarViewModel depthToolsVM, IUnityContainer container, ILibraryProvider libProvider)
            : base(eventAggr, regMgr)
        {
            // Assigned before InitValues, so the toolbar view model is in place when the defaults
            // are announced. SetContext later forwards each new context to it.
            DMEToolbarVM = depthToolsVM;
            _libraryProvider = libProvider;
            // Fills the white balance and crop mode lists and then applies defaults. It must run
            // before anything reads WBMode or SelectedCropMode, because SetDefaults takes the
            // first entry of each list.
            InitValues();

            // Links the view and the view model both ways. The renderer handlers later call the
            // view's UpdateHistograms.
            this.View = view;
            this.View.ViewModel = this;
            _container = container;
            // Commands given a second delegate take their enabled state from it. The setters and
            // UpdateView call RaiseCanExecuteChanged on those commands whenever the inputs of that
            // delegate change.
            StartDragCommand = new AppCommand<object>(OnStartDragCommand);
            EndDragCommand = new AppCommand<object>(OnEndDragCommand);
            LoadPresetCommand = new AppCommand<object>(OnLoadPresetCommand, CanLoadPresetCommand);
            SavePresetCommand = new AppCommand<object>(OnSavePresetCommand, CanSavePresetCommand);
            RevertCommand = new AppCommand<object>(OnRevertCommand);
            UndoCommand = new AppCommand<object>(OnUndoCommand, CanUndoCommand);
            CropCommand = new AppCommand<object>(OnCropCommand);
            EditDepthMapCommand = new AppCommand<object>(OnEditDepthMapCommand);
            ColorPickerCommand = new AppCommand<object>(OnColorPickerCommand);
            ReprocessCommand = new AppCommand<object>(OnReprocessCommand, CanReprocessCommand);
            AutoTiltCommand = new AppCommand<object>(OnAutoTiltCommand, CanAutoTiltCommand);
            SetChartModeCommand = new AppCommand<object>(OnSetChartModeCommand);
            ZoomPickerCommand = new AppCommand<object>(OnZoomPickerCommand);
            DepthModeCommand = new AppCommand<object>(OnDepthModeCommand);
            UpgradeVersionCommand = new AppCommand<object>(OnUpgradeVersionCommand);
            DowngradeVersionCommand = new AppCommand<object>(OnDowngradeVersionCommand);
            DepthPickerCommand = new AppCommand<object>(OnDepthPickerCommand);
            ResetSliderCommand = new AppCommand<object>(OnResetSliderCommand);
            AutoToneCommand = new AppCommand<object>(OnAutoToneCommand, CanAutoToneCommand);
            DefaultToneCommand = new AppCommand<object>(OnDefaultToneCommand, CanDefaultToneCommand);
            RegionOfInterestModeCommand = new AppCommand<object>(OnRegionOfInterestModeCommand, CanRegionOfInterestModeCommand);

            // Each handler runs on the publishing thread. Passing false for
            // keepSubscriberReferenceAlive makes the aggregator hold this view model only by weak
            // reference. The handlers check IsValidContext before acting.
            EventAggregator.GetEvent<SelectedPicsChangedEvent>().Subscribe(OnSelectedPicsChangedEvent, ThreadOption.PublisherThread, false);
            EventAggregator.GetEvent<UndoEvent>().Subscribe(OnUndoEvent, ThreadOption.PublisherThread, false);
            EventAggregator.GetEvent<RememberCropStateEvent>().Subscribe(OnRememberCropStateEvent, ThreadOption.PublisherThread, false);
            EventAggregator.GetEvent<RememberWBInfoEvent>().Subscribe(OnRememberWBInfoEvent, ThreadOption.PublisherThread, false);
            EventAggregator.GetEvent<CropAppliedEvent>().Subscribe(OnCropAppliedEvent, ThreadOption.PublisherThread, false);
            EventAggregator.GetEvent<PickedDepthEvent>().Subscribe(OnPickedDepthEvent, ThreadOption.PublisherThread, false);
            EventAggregator.GetEvent<DOFSlidingEvent>().Subscribe(OnDOFSlidingEvent, ThreadOption.PublisherThread, false);
        }

        #endregion

        #region IAdjustmentsViewModel Members

        /// <summary>
        /// Gets or sets the context.
        /// </summary>
        object IAdjustmentsViewModel.MyContext
        {
            get
            {
                return MyContext;
            }
            set
            {
                MyContext = value;
            }
        }

        /// <summary>
        /// The set context.
        /// </summary>
        /// <param name="newContext">
        /// The new context.
        /// </param>
        public void SetContext(object newContext)
        {
            // Detaches from the previous shell view model first, so a replaced context stops
            // driving this panel.
            if (_svm != null)
            {
                (_svm as INotifyPropertyChanged).PropertyChanged -= ShellViewModel_PropertyChanged;
            }
            MyContext = newContext;
            DMEToolbarVM.SetContext(MyContext);
            // A context that is not an IShellViewModel leaves _svm null and skips every step
            // below. The picture, the flags and the command state then keep their previous values.
            _svm = MyContext as IShellViewModel;
            if (_svm != null)
            {
                (_svm as INotifyPropertyChanged).PropertyChanged += ShellViewModel_PropertyChanged;
                // Picks the picture to edit. In single-picture view it is the picture view model's
                // picture; otherwise it is the one selected picture, or none when zero or several
                // are selected. Example: two pictures selected in the library give a null
                // CurrentPicture, which resets the sliders to their defaults.
                if (_svm.CurrentContext is IPictureViewModel)
                {
                    PictureViewModel = _svm.CurrentContext as IPictureViewModel;
                    CurrentPicture = _pvm.CurrentPicture;
                }
                else if (_svm.SelectedPics.Count == 1)
                {
                    CurrentPicture = _svm.SelectedPics[0];
                }
                else
                {
                    CurrentPicture = null;
                }

                // Recomputes the enabled flags and command states for the new selection count.
                UpdateView(_svm.SelectedPics.Count);
            }
        }

        /// <summary>
        /// The undo crop.
        /// </summary>
        /// <param name="cropParams">
        /// The crop params.
        /// </param>
        public void UndoCrop(NGCropParameters cropParams)
        {
            // Undoing a crop is delegated: the stored crop parameters are published with this
            // panel's context, for the receiver of SetCropStateEvent to apply.
            EventAggregator.GetEvent<SetCropStateEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = cropParams });
        }

        /// <summary>
        /// The undo upgrade.
        /// </summary>
        /// <param name="oldVersion">
        ///    The old IViewParameters ViewParameters.
        /// </param>
        public void UndoUpgrade(IViewParameters oldVersion)
        {
            // Restores the parameters held by a VersionUndoItem only when the picture's version
            // now differs from the stored one. The picture view model is then refreshed from them
            // and the picture's version is set back. If the versions already match, nothing
            // changes.
            if (_currentPicture.ViewParameters.version != oldVersion.version)
            {
                _currentPicture.ViewParameters = oldVersion;
                _pvm.UpdateViewProperties(oldVersion);
                _currentPicture.SetViewParameterVersion(oldVersion.version);
            }
        }

        /// <summary>
        /// The undo params.
        /// </summary>
        /// <param name="oldParams">
        ///    The old IViewParameters params.
        /// </param>
        public void UndoParams(IViewParameters oldParams)
        {
            // Puts back a whole parameter set and redraws the picture view from it. There is no
            // version handling and no comparison with the current parameters.
            _currentPicture.ViewParameters = oldParams;
            _pvm.UpdateViewProperties(oldParams);
        }

        /// <summary>
        /// Handles the DOF sliding.
        /// </summary>
        /// <param name="isStarting">If set to <c>true</c> [is starting]. </param>
        public void DOFSliding(bool isStarting)
        {
            // Does nothing when guides are off. Tilt and rotation drags and DOFSlidingEvent call
            // it with true at the start of a drag and false at the end, and the two calls must
            // come in that order.
            if (UseGuides)
            {
                if (isStarting)
                {
                    // Remembers the mode in effect before the drag so the end call can return to
                    // it.
                    _bDepthMode = _pvm.View.Renderer.DepthMapMode;
                    // Example: with the depth map off, _bResetDepthMode becomes true, so guides
                    // are requested at the start and the off mode is requested again at the end.
                    // If guides were already showing, neither request is published.
                    _bResetDepthMode = _bDepthMode != NGDepthMapMode.DepthMapAsGuides;
                    if (_bResetDepthMode)
                    {
                        EventAggregator.GetEvent<SetDepthModeEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = NGDepthMapMode.DepthMapAsGuides });
                    }
                }
                else
                {
                    if (_bResetDepthMode)
                    {
                        EventAggregator.GetEvent<SetDepthModeEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = _bDepthMode });
                    }
                }
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether an undo is in progress.
        /// </summary>
        public bool Undoing { get; set; }

        // IView used by ViewModel

        /// <summary>
        /// Gets or sets the view.
        /// </summary>
        public IAdjustmentsView View { get; set; }

        public IDepthEditorToolbarViewModel DMEToolbarVM
        {
            get
            {
                return _DMEToolbarVM;
            }

            set
            {
                if (_DMEToolbarVM != value)
                {
                    _DMEToolbarVM = value;
                    OnPropertyChanged("DMEToolbarVM");
                }
            }
        }
        public IPicture CurrentPicture
        {
            get
            {
                return _currentPicture;
            }

            set
            {
                // Switching pictures detaches the handlers from the old picture, resets the
                // analytics flags, attaches to the new picture and loads its view parameters into
                // the sliders; a null picture restores the defaults instead. The undo stack is
                // cleared in both cases, because its items restore values onto whichever picture
                // is current.
                if (_currentPicture != value)
                {
                    if (_currentPicture != null)
                    {
                        ((INotifyPropertyChanged)_currentPicture).PropertyChanged -= Picture_PropertyChanged;
                        _currentPicture.Operations.OperationStatuses.CollectionChanged -= OperationStatuses_CollectionChanged;
                    }
                    ResetAnalytics();
                    _currentPicture = value;
                    if (_currentPicture != null)
                    {
                        ((INotifyPropertyChanged)_currentPicture).PropertyChanged += Picture_PropertyChanged;
                        _currentPicture.Operations.OperationStatuses.CollectionChanged += OperationStatuses_CollectionChanged;
                        UpdateProperties(CurrentPicture.ViewParameters);
                        if (_pvm != null)
                        {
                            // Histograms come from the renderer of the picture view model, so they
                            // are refreshed only when a picture view model is attached.
                            this.View.UpdateHistograms(_pvm.View.Renderer.HistogramCollection);
                        }
                    }
                    else
                    {
                        ClearValues();
                    }
                    _undoStack.Clear();
                    CanUndo = false;
                    OnPropertyChanged("CurrentPicture");
                    // Whether reprocessing is allowed depends on the new picture's operation
                    // statuses, so the command is reevaluated.
                    ReprocessCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public IPictureViewModel PictureViewModel
        {
            get
            {
                return _pvm;
            }

            set
            {
                // Replacing the picture view model moves the property handlers from the old view
                // model, its renderer and its crop view model to the new ones. Renderer and crop
                // handlers are attached only if those objects exist at this moment.
                // PictureVM_PropertyChanged attaches a crop view model that appears later.
                if (_pvm != value)
                {
                    if (_pvm != null)
                    {
                        ((INotifyPropertyChanged)_pvm).PropertyChanged -= PictureVM_PropertyChanged;
                        if (_pvm.View != null && _pvm.View.Renderer != null)
                        {
                            ((INotifyPropertyChanged)_pvm.View.Renderer).PropertyChanged -= Renderer_PropertyChanged;
                        }
                    }
                    if (_cropVM != null)
                    {
                        ((INotifyPropertyChanged)_cropVM).PropertyChanged -= CropVM_PropertyChanged;
                    }
                    _pvm = value;
                    if (_pvm != null)
                    {
                        ((INotifyPropertyChanged)_pvm).PropertyChanged += PictureVM_PropertyChanged;
                        if (_pvm.View != null && _pvm.View.Renderer != null)
                        {
                            ((INotifyPropertyChanged)_pvm.View.Renderer).PropertyChanged += Renderer_PropertyChanged;
                        }
                        if (_pvm.CropVM != null)
                        {
                            _cropVM = _pvm.CropVM;
                            ((INotifyPropertyChanged)_cropVM).PropertyChanged += CropVM_PropertyChanged;
                        }
                    }
                    OnPropertyChanged("PictureViewModel");
                }
            }
        }

        /// <summary>
        /// Gets or sets the warning text.
        /// </summary>
        public string WarningText
        {
            get
            {
                return _WarningText;
            }

            set
            {
                if (_WarningText != value)
                {
                    _WarningText = value;
                    OnPropertyChanged("WarningText");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show warning icon].
        /// </summary>
        public bool ShowWarningIcon
        {
            get
            {
                return _ShowWarningIcon;
            }

            set
            {
                if (_ShowWarningIcon != value)
                {
                    _ShowWarningIcon = value;
                    OnPropertyChanged("ShowWarningIcon");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show warning text].
        /// </summary>
        public bool ShowWarningText
        {
            get
            {
                return _ShowWarningText;
            }

            set
            {
                if (_ShowWarningText != value)
                {
                    _ShowWarningText = value;
                    OnPropertyChanged("ShowWarningText");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [can upgrade].
        /// </summary>
        public bool CanUpgrade
        {
            get
            {
                return _CanUpgrade;
            }

            set
            {
                if (_CanUpgrade != value)
                {
                    _CanUpgrade = value;
                    OnPropertyChanged("CanUpgrade");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [can re-process].
        /// </summary>
        public bool CanReprocess
        {
            get
            {
                return _CanReprocess;
            }

            set
            {
                if (_CanReprocess != value)
                {
                    _CanReprocess = value;
                    OnPropertyChanged("CanReprocess");
                    // CanReprocessCommand also reads this flag, so ReprocessCommand's enabled
                    // state is reevaluated together with it.
                    ReprocessCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [can set all].
        /// </summary>
        public bool CanSetAll
        {
            get
            {
                return _CanSetAll;
            }

            set
            {
                if (_CanSetAll != value)
                {
                    _CanSetAll = value;
                    OnPropertyChanged("CanSetAll");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [can set tilt].
        /// </summary>
        public bool CanSetTilt
        {
            get
            {
                return _CanSetTilt;
            }

            set
            {
                if (_CanSetTilt != value)
                {
                    _CanSetTilt = value;
                    OnPropertyChanged("CanSetTilt");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [can set aperture].
        /// </summary>
        public bool CanSetAperture
        {
            get
            {
                return _CanSetAperture;
            }

            set
            {
                if (_CanSetAperture != value)
                {
                    _CanSetAperture = value;
                    OnPropertyChanged("CanSetAperture");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [can set adjustments].
        /// </summary>
        public bool CanSetAdjustments
        {
            get
            {
                return _canSetAdjustments;
            }

            set
            {
                if (_canSetAdjustments != value)
                {
                    _canSetAdjustments = value;
                    OnPropertyChanged("CanSetAdjustments");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [can set virtual camera].
        /// </summary>
        public bool CanSetVirtualCamera
        {
            get
            {
                return _CanSetVirtualCamera;
            }

            set
            {
                if (_CanSetVirtualCamera != value)
                {
                    _CanSetVirtualCamera = value;
                    OnPropertyChanged("CanSetVirtualCamera");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [can load presets].
        /// </summary>
        public bool CanLoadPresets
        {
            get
            {
                return _canLoadPresets;
            }

            set
            {
                if (_canLoadPresets != value)
                {
                    _canLoadPresets = value;
                    OnPropertyChanged("CanLoadPresets");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [can save presets].
        /// </summary>
        public bool CanSavePresets
        {
            get
            {
                return _canSavePresets;
            }

            set
            {
                if (_canSavePresets != value)
                {
                    _canSavePresets = value;
                    OnPropertyChanged("CanSavePresets");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [can undo].
        /// </summary>
        public bool CanUndo
        {
            get
            {
                return _canUndo;
            }

            set
            {
                if (_canUndo != value)
                {
                    _canUndo = value;
                    OnPropertyChanged("CanUndo");
                    // Mirrors the value into the shell view model, so _svm must be set before the
                    // undo history changes. UndoCommand is reevaluated because CanUndoCommand
                    // reads this flag.
                    _svm.CanUndo = _canUndo;
                    UndoCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public HistogramChartMode ChartMode
        {
            get
            {
                return _ChartMode;
            }

            set
            {
                if (_ChartMode != value)
                {
                    _ChartMode = value;
                    OnPropertyChanged("ChartMode");
                }
            }
        }

        /// <summary>
        /// Exposes the same flag as _loadingProperties, with change notification. UpdateProperties
        /// sets it through this property, while event handlers set the field directly for short,
        /// silent stretches.
        /// </summary>
        public bool IsLoadingProperties
        {
            get
            {
                return _loadingProperties;
            }

            set
            {
                if (_loadingProperties != value)
                {
                    _loadingProperties = value;
                    OnPropertyChanged("IsLoadingProperties");
                }
            }
        }

        public bool RangeLimitOn
        {
            get
            {
                return _RangeLimitOn;
            }

            set
            {
                if (_RangeLimitOn != value)
                {
                    _RangeLimitOn = value;
                    OnPropertyChanged("RangeLimitOn");
                    //limit spread to 0
                    if (_RangeLimitOn && _SpreadValue < 0)
                    {
                        // Goes through SpreadValue so the clamped spread is saved and shown.
                        // Example: with focus at 4 and spread at -1, turning the limit on gives a
                        // spread of 0, and both the low and the high end become 4.
                        SpreadValue = 0;
                    }
                }
            }
        }

        public bool UseGuides
        {
            get
            {
                return _UseGuides;
            }

            set
            {
                if (_UseGuides != value)
                {
                    _UseGuides = value;
                    OnPropertyChanged("UseGuides");
                    // Turning guides off while the renderer shows the depth map as guides also
                    // turns the depth map off; other depth modes are left alone. The check reads
                    // PictureViewModel, so a picture view model must be attached whenever this
                    // value changes.
                    if (!_UseGuides && PictureViewModel.View.Renderer.DepthMapMode == NGDepthMapMode.DepthMapAsGuides)
                    {
                        PictureViewModel.View.Renderer.DepthMapMode = NGDepthMapMode.DepthMapOff;
                    }
                }
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Gets or sets the start drag command.
        /// </summary>
        public AppCommand<object> StartDragCommand { get; set; }

        /// <summary>
        /// Gets or sets the end drag command.
        /// </summary>
        public AppCommand<object> EndDragCommand { get; set; }

        /// <summary>
        /// Gets or sets the load preset command.
        /// </summary>
        public AppCommand<object> LoadPresetCommand { get; set; }

        /// <summary>
        /// Gets or sets the save preset command.
        /// </summary>
        public AppCommand<object> SavePresetCommand { get; set; }

        /// <summary>
        /// Gets or sets the revert command.
        /// </summary>
        public AppCommand<object> RevertCommand { get; set; }

        /// <summary>
        /// Gets or sets the undo command.
        /// </summary>
        public AppCommand<object> UndoCommand { get; set; }

        /// <summary>
        /// Gets or sets the crop command.
        /// </summary>
        public AppCommand<object> CropCommand { get; set; }

        /// <summary>
        /// Gets or sets the edit depth map command.
        /// </summary>
        public AppCommand<object> EditDepthMapCommand { get; set; }

        /// <summary>
        /// Gets or sets the color picker command.
        /// </summary>
        public AppCommand<object> ColorPickerCommand { get; set; }

        /// <summary>
        /// Gets or sets the re-process command.
        /// </summary>
        public AppCommand<object> ReprocessCommand { get; set; }

        /// <summary>
        /// Gets or sets the auto tilt command.
        /// </summary>
        public AppCommand<object> AutoTiltCommand { get; set; }

        /// <summary>
        /// Gets or sets the set histogram type command.
        /// </summary>
        public AppCommand<object> SetChartModeCommand { get; set; }

        /// <summary>
        /// Gets or sets the zoom picker command.
        /// </summary>
        public AppCommand<object> ZoomPickerCommand { get; set; }

        /// <summary>
        /// Gets or sets the depth mode command.
        /// </summary>
        public AppCommand<object> DepthModeCommand { get; set; }

        /// <summary>
        /// Gets or sets the upgrade version command.
        /// </summary>
        public AppCommand<object> UpgradeVersionCommand { get; set; }

        /// <summary>
        /// Gets or sets the depth picker command.
        /// </summary>
        public AppCommand<object> DepthPickerCommand { get; set; }

        /// <summary>
        /// Gets or sets the downgrade version command.
        /// </summary>
        public AppCommand<object> DowngradeVersionCommand { get; set; }

        /// <summary>
        /// Gets or sets the reset slider command.
        /// </summary>
        public AppCommand<object> ResetSliderCommand { get; set; }

        /// <summary>
        /// Gets or sets the auto tone command.
        /// </summary>
        public AppCommand<object> AutoToneCommand { get; set; }

        /// <summary>
        /// Gets or sets the default tone command.
        /// </summary>
        public AppCommand<object> DefaultToneCommand { get; set; }
        /// <summary>
        /// Gets or sets the region of interest mode command.
        /// </summary>
        public AppCommand<object> RegionOfInterestModeCommand { get; set; }
        #endregion

        #region Property properties

        // property properties

        /// <summary>
        /// Gets or sets the view parameters version.
        /// </summary>
        public int VPVersion
        {
            get
            {
                return _VPVersion;
            }

            set
            {
                if (_VPVersion != value)
                {
                    // Follows the other parameter setters: CheckUndo records the old version, and
                    // the new version is queued for saving and applied to the picture view without
                    // preview mode. While properties load, those helpers skip the queue and the
                    // view update.
                    CheckUndo("VPVersion", _VPVersion, value);
                    _VPVersion = value;
                    SaveViewProperty((IViewParameters vp) => { vp.version = _VPVersion; });
                    UpdateViewProperty((IViewParameters vp) => { vp.version = _VPVersion; }, true);
                    TrackAdjustment();
                    OnPropertyChanged("VPVersion");
                }
            }
        }

        public bool UseReduceFlare
        {
            get
            {
                return _UseReduceFlare;
            }

            set
            {
                if (_UseReduceFlare != value)
                {
                    CheckUndo("UseReduceFlare", _UseReduceFlare, value);
                    _UseReduceFlare = value;
                    SaveViewProperty((IViewParameters vp) => { vp.useReduceFlare = _UseReduceFlare; });
                    UpdateViewProperty((IViewParameters vp) => { vp.useReduceFlare = _UseReduceFlare; }, true);
                    // A change made outside loading reprocesses the current picture at once
                    // through OnReprocessCommand. Loading a picture that has the flag set does not
                    // reprocess it.
                    if (!_loadingProperties)
                    {
                        OnReprocessCommand(null);
                    }
                    TrackAdjustment();
                    OnPropertyChanged("UseReduceFlare");
                }
            }
        }

        /// <summary>
        /// Image set from the renderer's RegionOfInterestImage in Renderer_PropertyChanged. This
        /// class only shows it and does not write it back to the renderer.
        /// </summary>
        public BitmapSource RegionOfInterest
        {
            get
            {
                return _RegionOfInterest;
            }

            set
            {
                if (_RegionOfInterest != value)
                {
                    _RegionOfInterest = value;
                    OnPropertyChanged("RegionOfInterest");
                }
            }
        }

        /// <summary>
        /// Gets or sets the crop modes.
        /// </summary>
        public ObservableCollection<CropMode> CropModes
        {
            get
            {
                return _cropModes;
            }

            set
            {
                if (_cropModes != value)
                {
                    _cropModes = value;
                    OnPropertyChanged("CropModes");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected crop mode.
        /// </summary>
        public CropMode SelectedCropMode
        {
            get
            {
                return _selectedCropMode;
            }

            set
            {
                // Stores and notifies even when the value is unchanged. Outside loading, it also
                // asks the crop view model to use the mode's aspect. Handlers that only reflect a
                // crop already made raise _loadingProperties, so the aspect is not pushed back to
                // its source.
                _selectedCropMode = value;
                if (!_loadingProperties && _pvm != null)
                {
                    _pvm.CropVM.SetCropAspect(_selectedCropMode.Mode);
                }
                OnPropertyChanged("SelectedCropMode");
            }
        }

        /// <summary>
        /// Gets or sets the white balance modes.
        /// </summary>
        public ObservableCollection<WhiteBalanceMode> WhiteBalanceModes
        {
            get
            {
                return _whiteBalanceModes;
            }

            set
            {
                if (_whiteBalanceModes != value)
                {
                    _whiteBalanceModes = value;
                    OnPropertyChanged("WhiteBalanceModes");
                }
            }
        }

        /// <summary>
        /// Gets or sets the wb mode.
        /// </summary>
        public WhiteBalanceMode WBMode
        {
            get
            {
                return _WBMode;
            }

            set
            {
                // Only the Mode field is compared, so assigning an entry with the same mode and a
                // different name does nothing.
                if (_WBMode.Mode != value.Mode)
                {
                    // One aggregate undo item covers the mode change and, when leaving Custom, the
                    // custom temperature and tint that the new mode will overwrite. Example:
                    // Custom at 5000 and 10 switched to Daylight undoes in three steps. WBMode
                    // returns to Custom, which keeps the current temperature and tint, and then
                    // the TempValue and TintValue items restore 5000 and 10.
                    bool bCanAdd = CanAddUndoItem();
                    AggregateUndoItem wbitem = null;
                    if (bCanAdd)
                    {
                        wbitem = new AggregateUndoItem();
                        wbitem.AddItem(new UndoItem { Name = "WBMode", OldValue = _WBMode, NewValue = value, AdjustmentVM = this });
                        if (_WBMode.Mode == NGWhiteBalanceMode.Custom)
                        {
                            wbitem.AddItem(new UndoItem { Name = "TempValue", OldValue = _tempValue, AdjustmentVM = this });
                            wbitem.AddItem(new UndoItem { Name = "TintValue", OldValue = _tintValue, AdjustmentVM = this });
                        }
                        _currentUndo = wbitem;
                    }
                    _WBMode = value;
                    // While loading, only the mode is stored. UpdateProperties and the temperature
                    // and tint setters rely on this, so their own values are not replaced by the
                    // new mode's preset values.
                    if (!_loadingProperties)
                    {
                        // As Shot and Auto read the picture's own measured values. The named
                        // presets take their values from NGWhiteBalanceInfo.FromMode and keep the
                        // current values when it returns no positive temperature. Custom matches
                        // no case and keeps the current temperature and tint.
                        switch (_WBMode.Mode)
                        {
                            case NGWhiteBalanceMode.AsShot:
                                _tempValue = _currentPicture.AsShotWhiteBalanceTemperature;
                                _tintValue = _currentPicture.AsShotWhiteBalanceTint;
                                break;
                            case NGWhiteBalanceMode.Auto:
                                _tempValue = _currentPicture.AutoWhiteBalanceTemperature;
                                _tintValue = _currentPicture.AutoWhiteBalanceTint;
                                break;
                            case NGWhiteBalanceMode.Daylight:
                            case NGWhiteBalanceMode.Cloudy:
                            case NGWhiteBalanceMode.Shade:
                            case NGWhiteBalanceMode.Tungsten:
                            case NGWhiteBalanceMode.Fluorescent:
                            case NGWhiteBalanceMode.Flash:
                                NGWhiteBalanceInfo wbInfo = NGWhiteBalanceInfo.FromMode(_WBMode.Mode);
                                if (wbInfo.temperature > 0)
                                {
                                    _tempValue = wbInfo.temperature;
                                    _tintValue = wbInfo.tint;
                                }
                                break;
                        }
                        // Mode, temperature and tint are queued together, so a single save writes
                        // all three.
                        SaveViewProperty((IViewParameters vp) =>
                            {
                                vp.whiteBalanceMode = _WBMode.Mode;
                                vp.temperature = _tempValue;
                                vp.tint = _tintValue;
                            });
                        // Setting the drag flag stops UpdateViewProperty from saving and toggling
                        // preview on its own. This setter enters and exits preview itself and then
                        // saves once, which also pushes the undo item held in _currentUndo.
                        _bDraggingSlider = true;
                        _pvm.EnterPreviewMode();
                        UpdateViewProperty((IViewParameters vp) =>
                            {
                                vp.temperature = _tempValue;
                                vp.tint = _tintValue;
                                vp.whiteBalanceMode = _WBMode.Mode;
                            });
                        _bDraggingSlider = false;
                        _pvm.ExitPreviewMode();
                        SaveViewParameters();
                    }
                    TrackAdjustment();
                    OnPropertyChanged("WBMode");
                    // The temperature and tint fields were changed directly above, so their
                    // bindings are notified here.
                    OnPropertyChanged("TempValue");
                    OnPropertyChanged("TintValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the temp value.
        /// </summary>
        public int TempValue
        {
            get
            {
                return _tempValue;
            }

            set
            {
                if (_tempValue != value)
                {
                    // CheckUndo receives the new value before clamping. Undo reads only OldValue.
                    CheckUndo("TempValue", _tempValue, value);
                    // Clamped to the picture's limits. Example: with limits of 2000 to 50000, a
                    // value of 60000 is stored as 50000 and a value of 1000 as 2000. The limits
                    // are read from _currentPicture, so a picture must be current.
                    _tempValue = value > _currentPicture.ViewParameters.temperatureMax ? _currentPicture.ViewParameters.temperatureMax : value < _currentPicture.ViewParameters.temperatureMin ? _currentPicture.ViewParameters.temperatureMin : value;
                    if (!_loadingProperties)
                    {
                        // When no drag is running, this setter acts as a one-step drag. It sets
                        // the drag flag and enters preview, so the two helper calls below neither
                        // save nor toggle preview, and afterwards it exits preview and saves once.
                        bool hadToEnterPreview = (_bDraggingSlider == false);
                        if (hadToEnterPreview)
                        {
                            _bDraggingSlider = true;
                            _pvm.EnterPreviewMode();
                        }
                        // The switch to Custom is made with loading raised. The WBMode setter
                        // therefore keeps the new temperature instead of applying a preset, and it
                        // records no undo item of its own.
                        _loadingProperties = true;
                        SelectWhiteBalanceMode(NGWhiteBalanceMode.Custom);
                        _loadingProperties = false;
                        UpdateViewProperty((IViewParameters vp) => 
                            {
                                vp.whiteBalanceMode = NGWhiteBalanceMode.Custom;
                                vp.temperature = _tempValue;
                            });
                        SaveViewProperty((IViewParameters vp) =>
                            {
                                vp.whiteBalanceMode = NGWhiteBalanceMode.Custom;
                                vp.temperature = _tempValue;
                            });
                        if (hadToEnterPreview)
                        {
                            _pvm.ExitPreviewMode();
                            _bDraggingSlider = false;
                            SaveViewParameters();
                        }
                    }
                    TrackAdjustment();
                    OnPropertyChanged("TempValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the tint value.
        /// </summary>
        public int TintValue
        {
            get
            {
                return _tintValue;
            }

            set
            {
                if (_tintValue != value)
                {
                    // Follows the same steps as TempValue, using the tint limits and the tint
                    // field. Changing tint also switches the mode to Custom.
                    CheckUndo("TintValue", _tintValue, value);
                    // Example: with tint limits of -150 to 150, a value of -200 is stored as -150.
                    _tintValue = value > _currentPicture.ViewParameters.tintMax ? _currentPicture.ViewParameters.tintMax : value < _currentPicture.ViewParameters.tintMin ? _currentPicture.ViewParameters.tintMin : value;
                    if (!_loadingProperties)
                    {
                        bool hadToEnterPreview = (_bDraggingSlider == false);
                        if (hadToEnterPreview)
                        {
                            _bDraggingSlider = true;
                            _pvm.EnterPreviewMode();
                        }
                        _loadingProperties = true;
                        SelectWhiteBalanceMode(NGWhiteBalanceMode.Custom);
                        _loadingProperties = false;
                        UpdateViewProperty((IViewParameters vp) =>
                            {
                                vp.whiteBalanceMode = NGWhiteBalanceMode.Custom;
                                vp.tint = _tintValue;
                            });
                        SaveViewProperty((IViewParameters vp) =>
                            {
                                vp.whiteBalanceMode = NGWhiteBalanceMode.Custom;
                                vp.tint = _tintValue;
                            });
                        if (hadToEnterPreview)
                        {
                            _pvm.ExitPreviewMode();
                            _bDraggingSlider = false;
                            SaveViewParameters();
                        }
                    }
                    TrackAdjustment();
                    OnPropertyChanged("TintValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the exposure value.
        /// </summary>
        public float ExposureValue
        {
            get
            {
                return _exposureValue;
            }

            set
            {
                if (_exposureValue != value)
                {
                    // Standard pattern for the tone and color setters: record undo, clamp to the
                    // picture's limits, queue the value for saving, then apply it. Outside a drag,
                    // UpdateViewProperty saves the queue before applying, so each change is saved
                    // and undoable on its own. During a drag the queue grows until
                    // OnEndDragCommand saves it.
                    CheckUndo("ExposureValue", _exposureValue, value);
                    _exposureValue = value > _currentPicture.ViewParameters.exposureMax ? _currentPicture.ViewParameters.exposureMax : value < _currentPicture.ViewParameters.exposureMin ? _currentPicture.ViewParameters.exposureMin : value;
                    SaveViewProperty((IViewParameters vp) => { vp.exposure = _exposureValue; });
                    UpdateViewProperty((IViewParameters vp) => { vp.exposure = _exposureValue; });
                    TrackAdjustment();
                    OnPropertyChanged("ExposureValue");
                    // CanDefaultToneCommand compares exposure, contrast, highlights, shadows,
                    // whites and blacks with their defaults, so each of those six setters
                    // reevaluates DefaultToneCommand.
                    DefaultToneCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the whites value.
        /// </summary>
        public int WhitesValue
        {
            get
            {
                return _whitesValue;
            }

            set
            {
                if (_whitesValue != value)
                {
                    CheckUndo("WhitesValue", _whitesValue, value);
                    _whitesValue = value > _currentPicture.ViewParameters.whitesMax ? _currentPicture.ViewParameters.whitesMax : value < _currentPicture.ViewParameters.whitesMin ? _currentPicture.ViewParameters.whitesMin : value;
                    SaveViewProperty((IViewParameters vp) => { vp.whites = _whitesValue; });
                    UpdateViewProperty((IViewParameters vp) => { vp.whites = _whitesValue; });
                    TrackAdjustment();
                    OnPropertyChanged("WhitesValue");
                    DefaultToneCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the contrast value.
        /// </summary>
        public int ContrastValue
        {
            get
            {
                return _contrastValue;
            }

            set
            {
                if (_contrastValue != value)
                {
                    CheckUndo("ContrastValue", _contrastValue, value);
                    _contrastValue = value > _currentPicture.ViewParameters.contrastMax ? _currentPicture.ViewParameters.contrastMax : value < _currentPicture.ViewParameters.contrastMin ? _currentPicture.ViewParameters.contrastMin : value;
                    SaveViewProperty((IViewParameters vp) => { vp.contrast = _contrastValue; });
                    UpdateViewProperty((IViewParameters vp) => { vp.contrast = _contrastValue; });
                    TrackAdjustment();
                    OnPropertyChanged("ContrastValue");
                    DefaultToneCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the blacks value.
        /// </summary>
        public int BlacksValue
        {
            get
            {
                return _blacksValue;
            }

            set
            {
                if (_blacksValue != value)
                {
                    CheckUndo("BlacksValue", _blacksValue, value);
                    _blacksValue = value > _currentPicture.ViewParameters.blacksMax ? _currentPicture.ViewParameters.blacksMax : value < _currentPicture.ViewParameters.blacksMin ? _currentPicture.ViewParameters.blacksMin : value;
                    SaveViewProperty((IViewParameters vp) => { vp.blacks = _blacksValue; });
                    UpdateViewProperty((IViewParameters vp) => { vp.blacks = _blacksValue; });
                    TrackAdjustment();
                    OnPropertyChanged("BlacksValue");
                    DefaultToneCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the highlights value.
        /// </summary>
        public int HighlightsValue
        {
            get
            {
                return _highlightsValue;
            }

            set
            {
                if (_highlightsValue != value)
                {
                    CheckUndo("HighlightsValue", _highlightsValue, value);
                    _highlightsValue = value > _currentPicture.ViewParameters.highlightsMax ? _currentPicture.ViewParameters.highlightsMax : value < _currentPicture.ViewParameters.highlightsMin ? _currentPicture.ViewParameters.highlightsMin : value;
                    SaveViewProperty((IViewParameters vp) => { vp.highlights = _highlightsValue; });
                    UpdateViewProperty((IViewParameters vp) => { vp.highlights = _highlightsValue; });
                    TrackAdjustment();
                    OnPropertyChanged("HighlightsValue");
                    DefaultToneCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the shadows value.
        /// </summary>
        public int ShadowsValue
        {
            get
            {
                return _shadowsValue;
            }

            set
            {
                if (_shadowsValue != value)
                {
                    CheckUndo("ShadowsValue", _shadowsValue, value);
                    _shadowsValue = value > _currentPicture.ViewParameters.shadowsMax ? 
                        _currentPicture.ViewParameters.shadowsMax : 
                        value < _currentPicture.ViewParameters.shadowsMin ? _currentPicture.ViewParameters.shadowsMin : value;
                    SaveViewProperty((IViewParameters vp) => { vp.shadows = _shadowsValue; });
                    UpdateViewProperty((IViewParameters vp) => { vp.shadows = _shadowsValue; });
                    TrackAdjustment();
                    OnPropertyChanged("ShadowsValue");
                    DefaultToneCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the clarity value.
        /// </summary>
        public int ClarityValue
        {
            get
            {
                return _clarityValue;
            }

            set
            {
                if (_clarityValue != value)
                {
                    CheckUndo("ClarityValue", _clarityValue, value);
                    // Clarity uses a fixed range of -50 to 50 instead of limits from the view
                    // parameters, so 73 is stored as 50. The value stays in this view model: no
                    // save and no view update is queued here.
                    _clarityValue = value > 50 ? 50 : value < -50 ? -50 : value;
                    TrackAdjustment();
                    OnPropertyChanged("ClarityValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the vibrance value.
        /// </summary>
        public int VibranceValue
        {
            get
            {
                return _vibranceValue;
            }

            set
            {
                if (_vibranceValue != value)
                {
                    CheckUndo("VibranceValue", _vibranceValue, value);
                    _vibranceValue = value > _currentPicture.ViewParameters.vibranceMax ? _currentPicture.ViewParameters.vibranceMax : value < _currentPicture.ViewParameters.vibranceMin ? _currentPicture.ViewParameters.vibranceMin : value;
                    SaveViewProperty((IViewParameters vp) => { vp.vibrance = _vibranceValue; });
                    UpdateViewProperty((IViewParameters vp) => { vp.vibrance = _vibranceValue; });
                    TrackAdjustment();
                    OnPropertyChanged("VibranceValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the saturation global value.
        /// </summary>
        public int SaturationValue
        {
            get
            {
                return _saturationValue;
            }

            set
            {
                if (_saturationValue != value)
                {
                    // Global saturation. The six per-hue saturation setters below follow the same
                    // record, clamp, queue and apply steps with their own limits.
                    CheckUndo("SaturationValue", _saturationValue, value);
                    _saturationValue = value > _currentPicture.ViewParameters.saturationMax ? _currentPicture.ViewParameters.saturationMax : value < _currentPicture.ViewParameters.saturationMin ? _currentPicture.ViewParameters.saturationMin : value;
                    SaveViewProperty((IViewParameters vp) => { vp.saturation = _saturationValue; });
                    UpdateViewProperty((IViewParameters vp) => { vp.saturation = _saturationValue; });
                    TrackAdjustment();
                    OnPropertyChanged("SaturationValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the saturation red value.
        /// </summary>
        public int SaturationRedValue
        {
            get
            {
                return _saturationRedValue;
            }

            set
            {
                if (_saturationRedValue != value)
                {
                    CheckUndo("SaturationRedValue", _saturationRedValue, value);
                    // Red saturation is clamped to saturationRedMin and saturationRedMax. The
                    // green, blue, cyan, magenta and yellow setters do the same with their
                    // matching fields.
                    _saturationRedValue = value > _currentPicture.ViewParameters.saturationRedMax ? _currentPicture.ViewParameters.saturationRedMax : value < _currentPicture.ViewParameters.saturationRedMin ? _currentPicture.ViewParameters.saturationRedMin : value;
                    SaveViewProperty((IViewParameters vp) => { vp.saturationRed = _saturationRedValue; });
                    UpdateViewProperty((IViewParameters vp) => { vp.saturationRed = _saturationRedValue; });
                    TrackAdjustment();
                    OnPropertyChanged("SaturationRedValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the saturation green value.
        /// </summary>
        public int SaturationGreenValue
        {
            get
            {
                return _saturationGreenValue;
            }

            set
            {
                if (_saturationGreenValue != value)
                {
                    CheckUndo("SaturationGreenValue", _saturationGreenValue, value);
                    _saturationGreenValue = value > _currentPicture.ViewParameters.saturationGreenMax ? _currentPicture.ViewParameters.saturationGreenMax : value < _currentPicture.ViewParameters.saturationGreenMin ? _currentPicture.ViewParameters.saturationGreenMin : value;
                    SaveViewProperty((IViewParameters vp) => { vp.saturationGreen = _saturationGreenValue; });
                    UpdateViewProperty((IViewParameters vp) => { vp.saturationGreen = _saturationGreenValue; });
                    TrackAdjustment();
                    OnPropertyChanged("SaturationGreenValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the saturation blue value.
        /// </summary>
        public int SaturationBlueValue
        {
            get
            {
                return _saturationBlueValue;
            }

            set
            {
                if (_saturationBlueValue != value)
                {
                    CheckUndo("SaturationBlueValue", _saturationBlueValue, value);
                    _saturationBlueValue = value > _currentPicture.ViewParameters.saturationBlueMax ? _currentPicture.ViewParameters.saturationBlueMax : value < _currentPicture.ViewParameters.saturationBlueMin ? _currentPicture.ViewParameters.saturationBlueMin : value;
                    SaveViewProperty((IViewParameters vp) => { vp.saturationBlue = _saturationBlueValue; });
                    UpdateViewProperty((IViewParameters vp) => { vp.saturationBlue = _saturationBlueValue; });
                    TrackAdjustment();
                    OnPropertyChanged("SaturationBlueValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the saturation cyan value.
        /// </summary>
        public int SaturationCyanValue
        {
            get
            {
                return _saturationCyanValue;
            }

            set
            {
                if (_saturationCyanValue != value)
                {
                    CheckUndo("SaturationCyanValue", _saturationCyanValue, value);
                    _saturationCyanValue = value > _currentPicture.ViewParameters.saturationCyanMax ? _currentPicture.ViewParameters.saturationCyanMax : value < _currentPicture.ViewParameters.saturationCyanMin ? _currentPicture.ViewParameters.saturationCyanMin : value;
                    SaveViewProperty((IViewParameters vp) => { vp.saturationCyan = _saturationCyanValue; });
                    UpdateViewProperty((IViewParameters vp) => { vp.saturationCyan = _saturationCyanValue; });
                    TrackAdjustment();
                    OnPropertyChanged("SaturationCyanValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the saturation magenta value.
        /// </summary>
        public int SaturationMagentaValue
        {
            get
            {
                return _saturationMagentaValue;
            }

            set
            {
                if (_saturationMagentaValue != value)
                {
                    CheckUndo("SaturationMagentaValue", _saturationMagentaValue, value);
                    _saturationMagentaValue = value > _currentPicture.ViewParameters.saturationMagentaMax ? _currentPicture.ViewParameters.saturationMagentaMax : value < _currentPicture.ViewParameters.saturationMagentaMin ? _currentPicture.ViewParameters.saturationMagentaMin : value;
                    SaveViewProperty((IViewParameters vp) => { vp.saturationMagenta = _saturationMagentaValue; });
                    UpdateViewProperty((IViewParameters vp) => { vp.saturationMagenta = _saturationMagentaValue; });
                    TrackAdjustment();
                    OnPropertyChanged("SaturationMagentaValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the saturation yellow value.
        /// </summary>
        public int SaturationYellowValue
        {
            get
            {
                return _saturationYellowValue;
            }

            set
            {
                if (_saturationYellowValue != value)
                {
                    CheckUndo("SaturationYellowValue", _saturationYellowValue, value);
                    _saturationYellowValue = value > _currentPicture.ViewParameters.saturationYellowMax ? _currentPicture.ViewParameters.saturationYellowMax : value < _currentPicture.ViewParameters.saturationYellowMin ? _currentPicture.ViewParameters.saturationYellowMin : value;
                    SaveViewProperty((IViewParameters vp) => { vp.saturationYellow = _saturationYellowValue; });
                    UpdateViewProperty((IViewParameters vp) => { vp.saturationYellow = _saturationYellowValue; });
                    TrackAdjustment();
                    OnPropertyChanged("SaturationYellowValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the sharpness value.
        /// </summary>
        public int SharpnessValue
        {
            get
            {
                return _sharpnessValue;
            }

            set
            {
                if (_sharpnessValue != value)
                {
                    CheckUndo("SharpnessValue", _sharpnessValue, value);
                    // Detail settings use CPU preview instead of the standard preview.
                    // EnterCpuPreview opens it only when no drag is running, the update bypasses
                    // the standard preview, and ExitCpuPreview closes it and saves. During a drag
                    // both calls do nothing, and OnEndDragCommand saves. While loading, the whole
                    // block is skipped.
                    _sharpnessValue = value > _currentPicture.ViewParameters.sharpnessMax ? _currentPicture.ViewParameters.sharpnessMax : value < _currentPicture.ViewParameters.sharpnessMin ? _currentPicture.ViewParameters.sharpnessMin : value;
                    if (!_loadingProperties)
                    {
                        bool hadToEnterPreview = EnterCpuPreview();
                        SaveViewProperty((IViewParameters vp) => { vp.sharpness = _sharpnessValue; });
                        UpdateViewProperty((IViewParameters vp) => { vp.sharpness = _sharpnessValue; }, true);
                        ExitCpuPreview(hadToEnterPreview);
                    }
                    TrackAdjustment();
                    OnPropertyChanged("SharpnessValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the sharpen radius value.
        /// </summary>
        public float SharpenRadiusValue
        {
            get
            {
                return _sharpenRadiusValue;
            }

            set
            {
                if (_sharpenRadiusValue != value)
                {
                    CheckUndo("SharpenRadiusValue", _sharpenRadiusValue, value);
                    // The radius is a float clamped to sharpenRadiusMin and sharpenRadiusMax.
                    // SetDefaults starts it at 0.5 when no picture is current.
                    _sharpenRadiusValue = value > _currentPicture.ViewParameters.sharpenRadiusMax ? _currentPicture.ViewParameters.sharpenRadiusMax : value < _currentPicture.ViewParameters.sharpenRadiusMin ? _currentPicture.ViewParameters.sharpenRadiusMin : value;
                    if (!_loadingProperties)
                    {
                        bool hadToEnterPreview = EnterCpuPreview();
                        SaveViewProperty((IViewParameters vp) => { vp.sharpenRadius = _sharpenRadiusValue; });
                        UpdateViewProperty((IViewParameters vp) => { vp.sharpenRadius = _sharpenRadiusValue; }, true);
                        ExitCpuPreview(hadToEnterPreview);
                    }
                    TrackAdjustment();
                    OnPropertyChanged("SharpenRadiusValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the sharpen masking value.
        /// </summary>
        public int SharpenMaskingValue
        {
            get
            {
                return _sharpenMaskingValue;
            }

            set
            {
                if (_sharpenMaskingValue != value)
                {
                    CheckUndo("SharpenMaskingValue", _sharpenMaskingValue, value);
                    _sharpenMaskingValue = value > _currentPicture.ViewParameters.sharpenEdgeMaskingMax ? _currentPicture.ViewParameters.sharpenEdgeMaskingMax : value < _currentPicture.ViewParameters.sharpenEdgeMaskingMin ? _currentPicture.ViewParameters.sharpenEdgeMaskingMin : value;
                    if (!_loadingProperties)
                    {
                        bool hadToEnterPreview = EnterCpuPreview();
                        SaveViewProperty((IViewParameters vp) => { vp.sharpenEdgeMasking = _sharpenMaskingValue; });
                        UpdateViewProperty((IViewParameters vp) => { vp.sharpenEdgeMasking = _sharpenMaskingValue; }, true); 
                        ExitCpuPreview(hadToEnterPreview);
                    }
                    TrackAdjustment();
                    OnPropertyChanged("SharpenMaskingValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the sharpen detail value.
        /// </summary>
        public int SharpenDetailValue
        {
            get
            {
                return _SharpenDetailValue;
            }

            set
            {
                if (_SharpenDetailValue != value)
                {
                    CheckUndo("SharpenDetailValue", _SharpenDetailValue, value);
                    _SharpenDetailValue = value > _currentPicture.ViewParameters.sharpenDetailMax ? _currentPicture.ViewParameters.sharpenDetailMax : value < _currentPicture.ViewParameters.sharpenDetailMin ? _currentPicture.ViewParameters.sharpenDetailMin : value;
                    if (!_loadingProperties)
                    {
                        bool hadToEnterPreview = EnterCpuPreview();
                        SaveViewProperty((IViewParameters vp) => { vp.sharpenDetail = _SharpenDetailValue; });
                        UpdateViewProperty((IViewParameters vp) => { vp.sharpenDetail = _SharpenDetailValue; }, true);
                        ExitCpuPreview(hadToEnterPreview);
                    }
                    TrackAdjustment();
                    OnPropertyChanged("SharpenDetailValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the chroma noise value.
        /// </summary>
        public int ChromaNoiseValue
        {
            get
            {
                return _chromaNoiseValue;
            }

            set
            {
                if (_chromaNoiseValue != value)
                {
                    CheckUndo("ChromaNoiseValue", _chromaNoiseValue, value);
                    _chromaNoiseValue = value > _currentPicture.ViewParameters.colorNoiseReductionMax ? _currentPicture.ViewParameters.colorNoiseReductionMax : value < _currentPicture.ViewParameters.colorNoiseReductionMin ? _currentPicture.ViewParameters.colorNoiseReductionMin : value;
                    if (!_loadingProperties)
                    {
                        bool hadToEnterPreview = EnterCpuPreview();
                        SaveViewProperty((IViewParameters vp) => { vp.colorNoiseReduction = _chromaNoiseValue; });
                        UpdateViewProperty((IViewParameters vp) => { vp.colorNoiseReduction = _chromaNoiseValue; }, true);
                        ExitCpuPreview(hadToEnterPreview);
                    }
                    TrackAdjustment();
                    OnPropertyChanged("ChromaNoiseValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the luma noise value.
        /// </summary>
        public int LumaNoiseValue
        {
            get
            {
                return _lumaNoiseValue;
            }

            set
            {
                if (_lumaNoiseValue != value)
                {
                    CheckUndo("LumaNoiseValue", _lumaNoiseValue, value);
                    _lumaNoiseValue = value > _currentPicture.ViewParameters.luminanceNoiseReductionMax ? _currentPicture.ViewParameters.luminanceNoiseReductionMax : value < _currentPicture.ViewParameters.luminanceNoiseReductionMin ? _currentPicture.ViewParameters.luminanceNoiseReductionMin : value;
                    if (!_loadingProperties)
                    {
                        bool hadToEnterPreview = EnterCpuPreview();
                        SaveViewProperty((IViewParameters vp) => { vp.luminanceNoiseReduction = _lumaNoiseValue; });
                        UpdateViewProperty((IViewParameters vp) => { vp.luminanceNoiseReduction = _lumaNoiseValue; }, true);
                        ExitCpuPreview(hadToEnterPreview);
                    }
                    TrackAdjustment();
                    OnPropertyChanged("LumaNoiseValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the use defringe value.
        /// </summary>
        public bool UseDefringeValue
        {
            get
            {
                return _UseDefringeValue;
            }

            set
            {
                if (_UseDefringeValue != value)
                {
                    // This setter calls no CheckUndo, so a defringe toggle is not added to the
                    // undo stack. It otherwise follows the CPU preview steps of its neighbours.
                    _UseDefringeValue = value;
                    if (!_loadingProperties)
                    {
                        bool hadToEnterPreview = EnterCpuPreview();
                        SaveViewProperty((IViewParameters vp) => { vp.useDefringe = _UseDefringeValue; });
                        UpdateViewProperty((IViewParameters vp) => { vp.useDefringe = _UseDefringeValue; }, true);
                        ExitCpuPreview(hadToEnterPreview);
                    }
                    TrackAdjustment();
                    OnPropertyChanged("UseDefringeValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the aberration radius value.
        /// </summary>
        public float AberrationRadiusValue
        {
            get
            {
                return _AberrationRadiusValue;
            }

            set
            {
                if (_AberrationRadiusValue != value)
                {
                    CheckUndo("AberrationRadiusValue", _AberrationRadiusValue, value);
                    // Aberration radius and threshold are stored in the defringe fields of the
                    // view parameters and clamped to the defringe limits.
                    _AberrationRadiusValue = value > _currentPicture.ViewParameters.defringeRadiusMax ? _currentPicture.ViewParameters.defringeRadiusMax : value < _currentPicture.ViewParameters.defringeRadiusMin ? _currentPicture.ViewParameters.defringeRadiusMin : value;
                    if (!_loadingProperties)
                    {
                        bool hadToEnterPreview = EnterCpuPreview();
                        SaveViewProperty((IViewParameters vp) => { vp.defringeRadius = _AberrationRadiusValue; });
                        UpdateViewProperty((IViewParameters vp) => { vp.defringeRadius = _AberrationRadiusValue; }, true);
                        ExitCpuPreview(hadToEnterPreview);
                    }
                    TrackAdjustment();
                    OnPropertyChanged("AberrationRadiusValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the aberration threshold value.
        /// </summary>
        public int AberrationThresholdValue
        {
            get
            {
                return _AberrationThresholdValue;
            }

            set
            {
                if (_AberrationThresholdValue != value)
                {
                    CheckUndo("AberrationThresholdValue", _AberrationThresholdValue, value);
                    _AberrationThresholdValue = value > _currentPicture.ViewParameters.defringeThresholdMax ? _currentPicture.ViewParameters.defringeThresholdMax : value < _currentPicture.ViewParameters.defringeThresholdMin ? _currentPicture.ViewParameters.defringeThresholdMin : value;
                    if (!_loadingProperties)
                    {
                        bool hadToEnterPreview = EnterCpuPreview();
                        SaveViewProperty((IViewParameters vp) => { vp.defringeThreshold = _AberrationThresholdValue; });
                        UpdateViewProperty((IViewParameters vp) => { vp.defringeThreshold = _AberrationThresholdValue; }, true);
                        ExitCpuPreview(hadToEnterPreview);
                    }
                    TrackAdjustment();
                    OnPropertyChanged("AberrationThresholdValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the tilt value.
        /// </summary>
        public float TiltValue
        {
            get
            {
                return _tiltValue;
            }

            set
            {
                if (_tiltValue != value)
                {
                    CheckUndo("TiltValue", _tiltValue, value);
                    _tiltValue = value > _currentPicture.ViewParameters.tiltAngleMax ? _currentPicture.ViewParameters.tiltAngleMax : value < _currentPicture.ViewParameters.tiltAngleMin ? _currentPicture.ViewParameters.tiltAngleMin : value;
                    // Tilt, rotation, aperture, focus and perspective use virtual camera preview,
                    // bracketed the same way as CPU preview.
                    if (!_loadingProperties)
                    {
                        bool hadToEnterPreview = EnterVirtualCameraPreview();
                        SaveViewProperty((IViewParameters vp) => { vp.tiltAngle = _tiltValue; });
                        UpdateViewProperty((IViewParameters vp) => { vp.tiltAngle = _tiltValue; }, true);
                        ExitVirtualCameraPreview(hadToEnterPreview);
                    }
                    OnPropertyChanged("TiltValue");
                    // Tilt and rotation report through TrackTilt instead of TrackAdjustment, which
                    // fires their own analytics event once per picture.
                    TrackTilt();
                }
            }
        }

        /// <summary>
        /// Gets or sets the rotation value.
        /// </summary>
        public float RotationValue
        {
            get
            {
                return _rotationValue;
            }

            set
            {
                if (_rotationValue != value)
                {
                    CheckUndo("RotationValue", _rotationValue, value);
                    // Rotation is clamped to the tiltRotation limits and, like tilt, reports
                    // through TrackTilt.
                    _rotationValue = value > _currentPicture.ViewParameters.tiltRotationMax ? _currentPicture.ViewParameters.tiltRotationMax : value < _currentPicture.ViewParameters.tiltRotationMin ? _currentPicture.ViewParameters.tiltRotationMin : value;
                    if (!_loadingProperties)
                    {
                        bool hadToEnterPreview = EnterVirtualCameraPreview();
                        SaveViewProperty((IViewParameters vp) => { vp.tiltRotation = _rotationValue; });
                        UpdateViewProperty((IViewParameters vp) => { vp.tiltRotation = _rotationValue; }, true);
                        ExitVirtualCameraPreview(hadToEnterPreview);
                    }
                    OnPropertyChanged("RotationValue");
                    TrackTilt();
                }
            }
        }

        /// <summary>
        /// Gets or sets the aperture value.
        /// </summary>
        public double ApertureValue
        {
            get
            {
                return _apertureValue;
            }

            set
            {
                if (_apertureValue != value)
                {
                    CheckUndo("ApertureValue", _apertureValue, value);
                    // Kept as a double here but written to the view parameters as a float.
                    _apertureValue = value > _currentPicture.ViewParameters.apertureMax ? _currentPicture.ViewParameters.apertureMax : value < _currentPicture.ViewParameters.apertureMin ? _currentPicture.ViewParameters.apertureMin : value;
                    if (!_loadingProperties)
                    {
                        bool hadToEnterPreview = EnterVirtualCameraPreview();
                        SaveViewProperty((IViewParameters vp) => { vp.aperture = (float)_apertureValue; });
                        UpdateViewProperty((IViewParameters vp) => { vp.aperture = (float)_apertureValue; }, true);
                        ExitVirtualCameraPreview(hadToEnterPreview);
                    }
                    OnPropertyChanged("ApertureValue");
                    // Aperture changes report through TrackAperture only.
                    TrackAperture();
                }
            }
        }

        /// <summary>
        /// Gets or sets the focus value.
        /// </summary>
        public float FocusValue
        {
            get
            {
                return _focusValue;
            }

            set
            {
                if (_focusValue != value)
                {
                    // Focus is neither clamped nor recorded for undo.
                    _focusValue = value;
                    if (!_loadingProperties)
                    {
                        bool hadToEnterPreview = EnterVirtualCameraPreview();
                        SaveViewProperty((IViewParameters vp) => { vp.focus = _focusValue; });
                        UpdateViewProperty((IViewParameters vp) => { vp.focus = _focusValue; }, true);
                        ExitVirtualCameraPreview(hadToEnterPreview);
                    }
                    TrackAdjustment();
                    OnPropertyChanged("FocusValue");
                    // Outside loading, the range ends follow focus and spread. Example: focus 4
                    // and spread 1.5 give ends of 2.5 and 5.5. UpdateProperties computes the ends
                    // itself after loading.
                    if(!_loadingProperties)
                    {
                        _FocusLowValue = _focusValue - _SpreadValue;
                        _FocusHighValue = _focusValue + _SpreadValue;
                        OnPropertyChanged("FocusLowValue");
                        OnPropertyChanged("FocusHighValue");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the spread value.
        /// </summary>
        public float SpreadValue
        {
            get
            {
                return _SpreadValue;
            }

            set
            {
                if (_SpreadValue != value)
                {
                    _SpreadValue = value;
                    if (!_loadingProperties)
                    {
                        bool hadToEnterPreview = EnterVirtualCameraPreview();
                        SaveViewProperty((IViewParameters vp) => { vp.focusSpread = _SpreadValue; });
                        UpdateViewProperty((IViewParameters vp) => { vp.focusSpread = _SpreadValue; }, true);
                        ExitVirtualCameraPreview(hadToEnterPreview);
                    }
                    TrackAdjustment();
                    OnPropertyChanged("SpreadValue");
                    // A negative spread puts the low end above the high end, and IsNegativeSpread
                    // exposes that for binding. Example: focus 4 and spread -1 give a low end of 5
                    // and a high end of 3.
                    IsNegativeSpread = _SpreadValue < 0;
                    if (!_loadingProperties)
                    {
                        _FocusLowValue = _focusValue - _SpreadValue;
                        _FocusHighValue = _focusValue + _SpreadValue;
                        OnPropertyChanged("FocusLowValue");
                        OnPropertyChanged("FocusHighValue");
                    }
                }
            }
        }

        public bool IsNegativeSpread
        {
            get
            {
                return _IsNegativeSpread;
            }

            set
            {
                if (_IsNegativeSpread != value)
                {
                    _IsNegativeSpread = value;
                    OnPropertyChanged("IsNegativeSpread");
                }
            }
        }
        /// <summary>
        /// Gets or sets the focus low value.
        /// </summary>
        public double FocusLowValue
        {
            get
            {
                return _FocusLowValue;
            }

            set
            {
                if (_FocusLowValue != value)
                {
                    _FocusLowValue = value;
                    // Focus and spread are derived from the two ends: the spread is half their
                    // distance and the focus is their midpoint. Example: low 2 and high 6 give
                    // spread 2 and focus 4. Moving low to 8 then gives spread -1 and focus 7, a
                    // negative spread.
                    _SpreadValue = (float)(_FocusHighValue - _FocusLowValue)/2.0f;
                    _focusValue = (float)(_SpreadValue + _FocusLowValue);
                    OnPropertyChanged("FocusValue");
                    OnPropertyChanged("SpreadValue");
                    IsNegativeSpread = _SpreadValue < 0;
                    if (!_loadingProperties)
                    {
                        bool hadToEnterPreview = EnterVirtualCameraPreview();
                        // Both derived values are queued and applied together, because moving
                        // either end changes both.
                        SaveViewProperty((IViewParameters vp) => { vp.focus = _focusValue; vp.focusSpread = _SpreadValue; });
                        UpdateViewProperty((IViewParameters vp) => { vp.focus = _focusValue; vp.focusSpread = _SpreadValue; }, true);
                        ExitVirtualCameraPreview(hadToEnterPreview);
                    }
                    TrackAdjustment();
                    OnPropertyChanged("FocusLowValue");
               }
            }
        }

        /// <summary>
        /// Gets or sets the focus high value.
        /// </summary>
        public double FocusHighValue
        {
            get
            {
                return _FocusHighValue;
            }

            set
            {
                if (_FocusHighValue != value)
                {
                    _FocusHighValue = value;
                    // Same midpoint rule as FocusLowValue. Example: with low at 2, raising high
                    // from 6 to 10 gives spread 4 and focus 6.
                    _SpreadValue = (float)(_FocusHighValue - _FocusLowValue) / 2.0f;
                    _focusValue = (float)(_SpreadValue + _FocusLowValue);
                    OnPropertyChanged("FocusValue");
                    OnPropertyChanged("SpreadValue");
                    IsNegativeSpread = _SpreadValue < 0;
                    if (!_loadingProperties)
                    {
                        bool hadToEnterPreview = EnterVirtualCameraPreview();
                        SaveViewProperty((IViewParameters vp) => { vp.focus = _focusValue; vp.focusSpread = _SpreadValue; });
                        UpdateViewProperty((IViewParameters vp) => { vp.focus = _focusValue; vp.focusSpread = _SpreadValue; }, true);
                        ExitVirtualCameraPreview(hadToEnterPreview);
                    }
                    TrackAdjustment();
                    OnPropertyChanged("FocusHighValue");
                }
            }
        }

        /// <summary>
        /// Bounds for the focus controls, loaded from focusMin and focusMax in UpdateProperties.
        /// Nothing here clamps focus to them.
        /// </summary>
        public double FocusMinimum
        {
            get
            {
                return _FocusMinimum;
            }

            set
            {
                if (_FocusMinimum != value)
                {
                    _FocusMinimum = value;
                    OnPropertyChanged("FocusMinimum");
                }
            }
        }
        public double FocusMaximum
        {
            get
            {
                return _FocusMaximum;
            }

            set
            {
                if (_FocusMaximum != value)
                {
                    _FocusMaximum = value;
                    OnPropertyChanged("FocusMaximum");
                }
            }
        }
        /// <summary>
        /// Gets or sets the depth opacity value.
        /// </summary>
        public int DepthOpacityValue
        {
            get
            {
                return _DepthOpacityValue;
            }

            set
            {
                if (_DepthOpacityValue != value)
                {
                    // Clamped to 0 to 100 and passed to the renderer as a fraction: 40 becomes
                    // 0.4, and 150 is stored as 100 and sent as 1. It is not part of the view
                    // parameters, so nothing is queued or recorded for undo.
                    _DepthOpacityValue = value > 100 ? 100 : value < 0 ? 0 : value;
                    OnPropertyChanged("DepthOpacityValue");
                    // Renderer_PropertyChanged raises loading while it copies the renderer's
                    // opacity in, so that copy is not sent straight back.
                    if (!_loadingProperties)
                    {
                        PictureViewModel.View.Renderer.DepthMapOpacity = (float)_DepthOpacityValue / 100;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the vertical value.
        /// </summary>
        public float VerticalValue
        {
            get
            {
                return _verticalValue;
            }

            set
            {
                if (_verticalValue != value)
                {
                    CheckUndo("VerticalValue", _verticalValue, value);
                    // Vertical and horizontal perspective are clamped to the perspectiveV and
                    // perspectiveU limits and use virtual camera preview.
                    _verticalValue = value > _currentPicture.ViewParameters.perspectiveVMax ? _currentPicture.ViewParameters.perspectiveVMax : value < _currentPicture.ViewParameters.perspectiveVMin ? _currentPicture.ViewParameters.perspectiveVMin : value;
                    if (!_loadingProperties)
                    {
                        bool hadToEnterPreview = EnterVirtualCameraPreview();
                        SaveViewProperty((IViewParameters vp) => { vp.perspectiveV = _verticalValue; });
                        UpdateViewProperty((IViewParameters vp) => { vp.perspectiveV = _verticalValue; }, true);
                        ExitVirtualCameraPreview(hadToEnterPreview);
                    }
                    TrackAdjustment();
                    OnPropertyChanged("VerticalValue");
                }
            }
        }

        /// <summary>
        /// Gets or sets the horizontal value.
        /// </summary>
        public float HorizontalValue
        {
            get
            {
                return _horizontalValue;
            }

            set
            {
                if (_horizontalValue != value)
                {
                    CheckUndo("HorizontalValue", _horizontalValue, value);
                    _horizontalValue = value > _currentPicture.ViewParameters.perspectiveUMax ? _currentPicture.ViewParameters.perspectiveUMax : value < _currentPicture.ViewParameters.perspectiveUMin ? _currentPicture.ViewParameters.perspectiveUMin : value;
                    if (!_loadingProperties)
                    {
                        bool hadToEnterPreview = EnterVirtualCameraPreview();
                        SaveViewProperty((IViewParameters vp) => { vp.perspectiveU = _horizontalValue; });
                        UpdateViewProperty((IViewParameters vp) => { vp.perspectiveU = _horizontalValue; }, true);
                        ExitVirtualCameraPreview(hadToEnterPreview);
                    }
                    TrackAdjustment();
                    OnPropertyChanged("HorizontalValue");
                }
            }
        }

        #endregion


        #region IUndoItem Classes

        /// <summary>
        /// The undo item.
        /// </summary>
        public class UndoItem : IUndoItem
        {
            #region Properties

            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Gets or sets the old value.
            /// </summary>
            public object OldValue { get; set; }

            /// <summary>
            /// Gets or sets the new value.
            /// </summary>
            public object NewValue { get; set; }

            #endregion

            #region IUndoItem Members

            /// <summary>
            /// Gets or sets the adjustment view model.
            /// </summary>
            public AdjustmentsViewModel AdjustmentVM { get; set; }

            /// <summary>
            /// The undo.
            /// </summary>
            public void Undo()
            {
                // Restores by reflection. The public property called Name is looked up on the view
                // model's runtime type and set to OldValue, so Name must match a property exactly
                // and OldValue must have that property's type, such as int for TempValue or float
                // for ExposureValue. An unknown name does nothing. Undoing is raised around the
                // set so the setter records no new item, but it still saves and updates the view.
                if (AdjustmentVM != null)
                {
                    PropertyInfo propInfo = AdjustmentVM.GetType().GetProperty(Name);
                    if (propInfo != null)
                    {
                        AdjustmentVM.Undoing = true;
                        propInfo.SetValue(AdjustmentVM, OldValue);
                        AdjustmentVM.Undoing = false;
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Groups several undo items into one stack entry, which OnUndoCommand pops as a single
        /// step.
        /// </summary>
        public class AggregateUndoItem : IUndoItem
        {
            #region Fields

            IList<IUndoItem> _undoItems = new List<IUndoItem>();

            #endregion

            #region IUndoItem Members

            public AdjustmentsViewModel AdjustmentVM { get; set; }

            public void AddItem(IUndoItem item)
            {
                _undoItems.Add(item);
            }

            /// <summary>
            /// The undo.
            /// </summary>
            public void Undo()
            {
                // Items are undone in the order they were added, not in reverse. For white
                // balance, this means WBMode is restored before TempValue and TintValue.
                foreach (IUndoItem item in _undoItems)
                {
                    item.Undo();
                }
            }

            #endregion
        }

        /// <summary>
        /// Pushed by OnRememberCropStateEvent with the crop parameters carried by the event.
        /// Undoing it hands those parameters to UndoCrop.
        /// </summary>
        public class CropUndoItem : IUndoItem
        {
            #region IUndoItem Members

            /// <summary>
            /// Gets or sets the adjustment view model.
            /// </summary>
            public AdjustmentsViewModel AdjustmentVM { get; set; }

            /// <summary>
            /// Gets or sets the crop params.
            /// </summary>
            public NGCropParameters CropParams { get; set; }

            /// <summary>
            /// The undo.
            /// </summary>
            public void Undo()
            {
                if (AdjustmentVM != null)
                {
                    AdjustmentVM.UndoCrop(CropParams);
                }
            }

            #endregion
        }

        /// <summary>
        /// Holds the view parameters object the picture had before a version change.
        /// OnUpgradeVersionCommand and OnDowngradeVersionCommand push it, and undoing it calls
        /// UndoUpgrade.
        /// </summary>
        public class VersionUndoItem : IUndoItem
        {
            #region IUndoItem Members

            /// <summary>
            /// Gets or sets the adjustment view model.
            /// </summary>
            public AdjustmentsViewModel AdjustmentVM { get; set; }

            /// <summary>
            /// Gets or sets the old view parameters.
            /// </summary>
            public IViewParameters OldVersion { get; set; }

            /// <summary>
            /// The undo.
            /// </summary>
            public void Undo()
            {
                if (AdjustmentVM != null)
                {
                    AdjustmentVM.UndoUpgrade(OldVersion);
                }
            }

            #endregion
        }

        /// <summary>
        /// Restores a whole view parameters object through UndoParams.
        /// </summary>
        public class AutoUndoItem : IUndoItem
        {
            #region IUndoItem Members

            /// <summary>
            /// Gets or sets the adjustment view model.
            /// </summary>
            public AdjustmentsViewModel AdjustmentVM { get; set; }

            /// <summary>
            /// Gets or sets the old view parameters.
            /// </summary>
            public IViewParameters OldParams { get; set; }

            /// <summary>
            /// The undo.
            /// </summary>
            public void Undo()
            {
                if (AdjustmentVM != null)
                {
                    AdjustmentVM.UndoParams(OldParams);
                }
            }

            #endregion
        }

        /// <summary>
        /// The undo item undo item.
        /// </summary>
        public interface IUndoItem
        {
            /// <summary>
            /// The undo.
            /// </summary>
            void Undo();

            /// <summary>
            /// Gets or sets the adjustment view model.
            /// </summary>
            AdjustmentsViewModel AdjustmentVM { get; set; }
        }

        #endregion

        #region Structs

        /// <summary>
        /// The white balance mode.
        /// </summary>
        public struct WhiteBalanceMode
        {
            /// <summary>
            /// Gets or sets the wb mode.
            /// </summary>
            public NGWhiteBalanceMode Mode { get; set; }

            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            public string Name { get; set; }
        }

        /// <summary>
        /// The crop mode.
        /// </summary>
        public struct CropMode
        {
            /// <summary>
            /// Gets or sets the crop mode.
            /// </summary>
            public NGCropMode Mode { get; set; }

            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            public string Name { get; set; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Called from the CurrentPicture setter, so each analytics event below can fire once more
        /// for the next picture.
        /// </summary>
        private void ResetAnalytics()
        {
            _adjustedPicture = false;
            _adjustedAperture = false;
            _adjustedTilt = false;
        }

        /// <summary>
        /// Adds the ADJUST_FROM_LIBRARY event on the first adjustment since the picture became
        /// current. Later calls only keep the flag set.
        /// </summary>
        private void TrackAdjustment()
        {
            if (!_adjustedPicture)
            {
                LFWrapper.NGAnalyticsSession.GetInstance().AddEvent(LFWrapper.NGAnalyticsSession.EventType.ADJUST_FROM_LIBRARY, true, 1);
            }
            _adjustedPicture = true;
        }

        /// <summary>
        /// Same once-per-picture rule for tilt and rotation changes, with its own event and flag.
        /// </summary>
        private void TrackTilt()
        {
            if (!_adjustedTilt)
            {
                LFWrapper.NGAnalyticsSession.GetInstance().AddEvent(LFWrapper.NGAnalyticsSession.EventType.TILT_FROM_IMPORT, true, 1);;
            }
            _adjustedTilt = true;
        }

        /// <summary>
        /// Same once-per-picture rule for aperture changes, with its own event and flag.
        /// </summary>
        private void TrackAperture()
        {
            if (!_adjustedAperture)
            {
                LFWrapper.NGAnalyticsSession.GetInstance().AddEvent(LFWrapper.NGAnalyticsSession.EventType.APERTURE_FROM_IMPORT, true, 1);;
            }
            _adjustedAperture = true;
        }
        /// <summary>
        /// Returns true only when it opened CPU preview, which tells the caller to call
        /// ExitCpuPreview afterwards. During a slider drag it returns false, because the drag owns
        /// both the preview and the save.
        /// </summary>
        private bool EnterCpuPreview()
        {
            bool hadToEnterPreview = (_bDraggingSlider == false);
            if (hadToEnterPreview)
            {
                _bDraggingSlider = true;
                _pvm.EnterCpuPreviewMode();
            }
            return hadToEnterPreview;
        }
        /// <summary>
        /// Closes the preview opened by EnterCpuPreview, clears the drag flag and saves the queued
        /// changes, which also pushes the pending undo item. When passed false it does nothing.
        /// </summary>
        private void ExitCpuPreview(bool enteredPreview)
        {
            if (enteredPreview)
            {
                _pvm.ExitCpuPreviewMode();
                _bDraggingSlider = false;
                SaveViewParameters();
            }
        }
        /// <summary>
        /// Virtual camera counterpart of EnterCpuPreview, with the same return rule and the same
        /// pairing with its exit method.
        /// </summary>
        private bool EnterVirtualCameraPreview()
        {
            bool hadToEnterPreview = (_bDraggingSlider == false);
            if (hadToEnterPreview)
            {
                _bDraggingSlider = true;
                _pvm.EnterVirtualCameraPreviewMode();
            }
            return hadToEnterPreview;
        }
        private void ExitVirtualCameraPreview(bool enteredPreview)
        {
            if (enteredPreview)
            {
                _pvm.ExitVirtualCameraPreviewMode();
                _bDraggingSlider = false;
                SaveViewParameters();
            }
        }
        /// <summary>
        /// Writes the fields directly, so no setter runs: nothing is clamped, saved or recorded for
        /// undo, and no change is announced until NotifyUpdates. Both mode fields take the first
        /// list entry, which InitValues makes the As Shot mode in each list.
        /// </summary>
        private void SetDefaults()
        {
            _tempValue = 2000;
            _tintValue = 0;
            _exposureValue = 0;
            _whitesValue = 0;
            _contrastValue = 0;
            _blacksValue = 0;
            _highlightsValue = 0;
            _shadowsValue = 0;
            _clarityValue = 0;
            _vibranceValue = 0;
            _saturationValue = 0;
            _saturationRedValue = 0;
            _saturationGreenValue = 0;
            _saturationBlueValue = 0;
            _saturationCyanValue = 0;
            _saturationMagentaValue = 0;
            _saturationYellowValue = 0;
            _sharpnessValue = 0;
            _sharpenRadiusValue = 0.5f;
            _sharpenMaskingValue = 0;
            _SharpenDetailValue = 0;
            _chromaNoiseValue = 0;
            _lumaNoiseValue = 0;
            _UseDefringeValue = false;
            _AberrationRadiusValue = 0.0f;
            _AberrationThresholdValue = 0;
            _tiltValue = 0.0f;
            _rotationValue = 0.0f;
            _apertureValue = 0.125;
            _focusValue = 0.0f;
            _SpreadValue = 0;
            _verticalValue = 0.0f;
            _horizontalValue = 0.0f;
            _DepthOpacityValue = 100;
            _WBMode = WhiteBalanceModes[0]; // As Shot
            _selectedCropMode = CropModes[0]; // As Shot
            _UseReduceFlare = false;
        }
        /// <summary>
        /// Announces every slider-backed property after fields were written directly, so the view
        /// rereads all of them.
        /// </summary>
        private void NotifyUpdates()
        {
            OnPropertyChanged("TempValue");
            OnPropertyChanged("TintValue");
            OnPropertyChanged("ExposureValue");
            OnPropertyChanged("WhitesValue");
            OnPropertyChanged("ContrastValue");
            OnPropertyChanged("BlacksValue");
            OnPropertyChanged("HighlightsValue");
            OnPropertyChanged("ShadowsValue");
            OnPropertyChanged("ClarityValue");
            OnPropertyChanged("VibranceValue");
            OnPropertyChanged("SaturationValue");
            OnPropertyChanged("SaturationRedValue");
            OnPropertyChanged("SaturationGreenValue");
            OnPropertyChanged("SaturationBlueValue");
            OnPropertyChanged("SaturationCyanValue");
            OnPropertyChanged("SaturationMagentaValue");
            OnPropertyChanged("SaturationYellowValue");
            OnPropertyChanged("SharpnessValue");
            OnPropertyChanged("SharpenRadiusValue");
            OnPropertyChanged("SharpenMaskingValue");
            OnPropertyChanged("SharpenDetailValue");
            OnPropertyChanged("ChromaNoiseValue");
            OnPropertyChanged("LumaNoiseValue");
            OnPropertyChanged("UseDefringeValue");
            OnPropertyChanged("AberrationRadiusValue");
            OnPropertyChanged("AberrationThresholdValue");
            OnPropertyChanged("TiltValue");
            OnPropertyChanged("RotationValue");
            OnPropertyChanged("ApertureValue");
            OnPropertyChanged("FocusValue");
            OnPropertyChanged("SpreadValue");
            OnPropertyChanged("DepthOpacityValue");
            OnPropertyChanged("VerticalValue");
            OnPropertyChanged("HorizontalValue");
            OnPropertyChanged("WBMode");
            OnPropertyChanged("SelectedCropMode");
            OnPropertyChanged("FocusHighValue");
            OnPropertyChanged("FocusLowValue");
            OnPropertyChanged("UseReduceFlare");
        }
        /// <summary>
        /// Used when no picture is current: the defaults replace the values, and every binding is
        /// told.
        /// </summary>
        private void ClearValues()
        {
            SetDefaults();
            NotifyUpdates();
        }

        /// <summary>
        /// The order of entries is the order the lists show. SetDefaults depends on AsShot being
        /// first in both lists.
        /// </summary>
        private void InitValues()
        {
            WhiteBalanceModes.Clear();
            WhiteBalanceModes.Add(new WhiteBalanceMode { Mode = NGWhiteBalanceMode.AsShot, Name = Resources.WB_AsShot });
            WhiteBalanceModes.Add(new WhiteBalanceMode { Mode = NGWhiteBalanceMode.Auto, Name = Resources.WB_Auto });
            WhiteBalanceModes.Add(new WhiteBalanceMode { Mode = NGWhiteBalanceMode.Daylight, Name = Resources.WB_Daylight });
            WhiteBalanceModes.Add(new WhiteBalanceMode { Mode = NGWhiteBalanceMode.Cloudy, Name = Resources.WB_Cloudy });
            WhiteBalanceModes.Add(new WhiteBalanceMode { Mode = NGWhiteBalanceMode.Shade, Name = Resources.WB_Shade });
            WhiteBalanceModes.Add(new WhiteBalanceMode { Mode = NGWhiteBalanceMode.Tungsten, Name = Resources.WB_Tungsten });
            WhiteBalanceModes.Add(new WhiteBalanceMode { Mode = NGWhiteBalanceMode.Fluorescent, Name = Resources.WB_Fluorescent });
            WhiteBalanceModes.Add(new WhiteBalanceMode { Mode = NGWhiteBalanceMode.Flash, Name = Resources.WB_Flash });
            WhiteBalanceModes.Add(new WhiteBalanceMode { Mode = NGWhiteBalanceMode.Custom, Name = Resources.WB_Custom });

            CropModes.Clear();
            CropModes.Add(new CropMode { Mode = NGCropMode.AsShot, Name = Resources.Crop_AsShot });
            CropModes.Add(new CropMode { Mode = NGCropMode.Custom, Name = Resources.Crop_Custom });
            CropModes.Add(new CropMode { Mode = NGCropMode.OneByOne, Name = Resources.Crop_OneByOne });
            CropModes.Add(new CropMode { Mode = NGCropMode.FourByFive, Name = Resources.Crop_FourByFive });
            CropModes.Add(new CropMode { Mode = NGCropMode.EightHalfByEleven, Name = Resources.Crop_EightByEleven });
            CropModes.Add(new CropMode { Mode = NGCropMode.FiveBySeven, Name = Resources.Crop_FiveBySeven });
            CropModes.Add(new CropMode { Mode = NGCropMode.ThreeByTwo, Name = Resources.Crop_ThreeByTwo });
            CropModes.Add(new CropMode { Mode = NGCropMode.FourByThree, Name = Resources.Crop_FourByThree });
            CropModes.Add(new CropMode { Mode = NGCropMode.SixteenByNine, Name = Resources.Crop_SixteenByNine });
            CropModes.Add(new CropMode { Mode = NGCropMode.SixteenByTen, Name = Resources.Crop_SixteenByTen });

            SetDefaults();
            NotifyUpdates();                                    
        }

        /// <summary>
        /// Recomputes what the panel allows for the given selection count. Presets can be loaded
        /// for one or more selected pictures and saved from exactly one, and neither is allowed
        /// while the picture view model in context reports busy. Example: three pictures selected
        /// in the library allow loading but not saving.
        /// </summary>
        private void UpdateView(int selectedCount)
        {
            CheckCanSetAdjustments();
            // The busy test reduces to this: the context is not the single-picture view, or that
            // view is not busy.
            CanLoadPresets = selectedCount > 0 && (!(_svm.CurrentContext is IPictureViewModel) || (_svm.CurrentContext is IPictureViewModel && !(_svm.CurrentContext as IPictureViewModel).IsBusy));
            CanSavePresets = selectedCount == 1 && (!(_svm.CurrentContext is IPictureViewModel) || (_svm.CurrentContext is IPictureViewModel && !(_svm.CurrentContext as IPictureViewModel).IsBusy));
            LoadPresetCommand.RaiseCanExecuteChanged();
            SavePresetCommand.RaiseCanExecuteChanged();
            // CheckCanSetAdjustments has already updated CanReprocess above, so this reevaluation
            // sees the new flag.
            ReprocessCommand.RaiseCanExecuteChanged();
            AutoToneCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The check can set adjustments.
        /// </summary>
        private void CheckCanSetAdjustments()
        {
            // Adjustments need the single-picture view in context and a picture view model that is
            // not busy. _pvm is read only when the context is that view.
            CanSetAdjustments = _svm.CurrentContext is IPictureViewModel && !_pvm.IsBusy;

            // The remaining flags are derived from the picture of the single-picture view in
            // context. Outside that view, all of them are cleared.
            if (_svm.CurrentContext is IPictureViewModel && (_svm.CurrentContext as IPictureViewModel).CurrentPicture != null)
            {
                IPicture picture = (_svm.CurrentContext as IPictureViewModel).CurrentPicture;
                if (picture != null)
                {
                    // Aperture is allowed for an adjustable picture or for one with a warp or
                    // perspective stack. Tilt and the virtual camera are allowed on the same terms
                    // minus the perspective case. All adjustments require an adjustable picture
                    // and a renderer that reports ready.
                    CanSetAperture = picture.CanBeAdjusted || picture.HasWarpStack || picture.HasPerspectiveStack;
                    CanSetTilt = picture.CanBeAdjusted || picture.HasWarpStack;
                    CanSetAll = picture.CanBeAdjusted && _pvm.View.Renderer.ReadyToBeAdjusted;
                    CanUpgrade = (picture.CameraModel != NGPictureCameraModel.Unknown) && (!picture.IsReadOnly);
                    // A picture that can be upgraded but is not at the latest version shows only
                    // the warning icon; the warning text and reprocessing are held back. Example:
                    // a non-adjustable, writable picture at the latest version gets CanReprocess
                    // with both icon and text. The same picture at an older version gets only the
                    // icon.
                    bool bShowBetaWarnings = CanUpgrade && !IsCurrentVersion(VPVersion);
                    CanReprocess = !picture.CanBeAdjusted && !picture.IsReadOnly && !bShowBetaWarnings;
                    ShowWarningIcon = CanReprocess || bShowBetaWarnings || picture.IsReadOnly;
                    ShowWarningText = (CanReprocess || picture.IsReadOnly) && !bShowBetaWarnings;
                    // The text is chosen even when it is hidden: read-only pictures get
                    // WarningNonRawLimitations, and all others get WarningRawProcessing.
                    WarningText = picture.IsReadOnly ? Resources.WarningNonRawLimitations : Resources.WarningRawProcessing;
                    CanSetVirtualCamera = picture.CanBeAdjusted || picture.HasWarpStack;
                }
            }
            else
            {
                CanSetAperture = false;
                CanSetTilt = false;
                CanSetAll = false;
                CanReprocess = false;
                CanUpgrade = false;
                CanSetVirtualCamera = false;
                ShowWarningIcon = false;
                ShowWarningText = false;
                WarningText = string.Empty;
            }
        }

        /// <summary>
        /// The parameter shadows the VPVersion property. The caller passes the loaded version,
        /// which is compared with NGVersionIDMetadata.LatestVersion().
        /// </summary>
        private bool IsCurrentVersion(int VPVersion)
        {
            // return true if currentVersion is same as the latest version
            int latestVersion = NGVersionIDMetadata.LatestVersion();
            return (latestVersion == VPVersion);
        }
        /// <summary>
        /// Copies a view parameters object into the sliders. Loading is raised throughout, so each
        /// setter only clamps to this picture's limits, stores and announces; nothing is queued,
        /// applied, previewed or recorded for undo. It runs when CurrentPicture changes, and when
        /// the picture reports new ViewParameters outside a save.
        /// </summary>
        private void UpdateProperties(IViewParameters nGViewParameters)
        {
            IsLoadingProperties = true;
            VPVersion = nGViewParameters.version;
            ApertureValue = nGViewParameters.aperture;
            ExposureValue = nGViewParameters.exposure;
            FocusValue = nGViewParameters.focus;
            SpreadValue = nGViewParameters.focusSpread;
            BlacksValue = nGViewParameters.blacks;
            WhitesValue = nGViewParameters.whites;
            HighlightsValue = nGViewParameters.highlights;
            ShadowsValue = nGViewParameters.shadows;
            SharpnessValue = nGViewParameters.sharpness;
            SharpenRadiusValue = nGViewParameters.sharpenRadius;
            SharpenMaskingValue = nGViewParameters.sharpenEdgeMasking;
            SharpenDetailValue = nGViewParameters.sharpenDetail;
            ChromaNoiseValue = nGViewParameters.colorNoiseReduction;
            LumaNoiseValue = nGViewParameters.luminanceNoiseReduction;
            UseDefringeValue = nGViewParameters.useDefringe;
            AberrationRadiusValue = nGViewParameters.defringeRadius;
            AberrationThresholdValue = nGViewParameters.defringeThreshold;
            ContrastValue = nGViewParameters.contrast;
            SaturationValue = nGViewParameters.saturation;
            SaturationRedValue = nGViewParameters.saturationRed;
            SaturationGreenValue = nGViewParameters.saturationGreen;
            SaturationBlueValue = nGViewParameters.saturationBlue;
            SaturationCyanValue = nGViewParameters.saturationCyan;
            SaturationMagentaValue = nGViewParameters.saturationMagenta;
            SaturationYellowValue = nGViewParameters.saturationYellow;
            VibranceValue = nGViewParameters.vibrance;
            TiltValue = nGViewParameters.tiltAngle;
            RotationValue = nGViewParameters.tiltRotation;
            VerticalValue = nGViewParameters.perspectiveV;
            HorizontalValue = nGViewParameters.perspectiveU;
            UseReduceFlare = nGViewParameters.useReduceFlare;
            // The mode is selected before temperature and tint while loading is raised, so it does
            // not overwrite them. As Shot and Auto then take the picture's own measured values,
            // and every other mode takes the stored ones.
            SelectWhiteBalanceMode(nGViewParameters.whiteBalanceMode);
            switch (nGViewParameters.whiteBalanceMode)
            {
                case NGWhiteBalanceMode.AsShot:
                    TempValue = _currentPicture.AsShotWhiteBalanceTemperature;
                    TintValue = _currentPicture.AsShotWhiteBalanceTint;
                    break;
                case NGWhiteBalanceMode.Auto:
                    TempValue = _currentPicture.AutoWhiteBalanceTemperature;
                    TintValue = _currentPicture.AutoWhiteBalanceTint;
                    break;
                case NGWhiteBalanceMode.Daylight:
                case NGWhiteBalanceMode.Cloudy:
                case NGWhiteBalanceMode.Shade:
                case NGWhiteBalanceMode.Tungsten:
                case NGWhiteBalanceMode.Fluorescent:
                case NGWhiteBalanceMode.Flash:
                case NGWhiteBalanceMode.Custom:
                    TempValue = nGViewParameters.temperature;
                    TintValue = nGViewParameters.tint;
                    break;
                default:
                    TempValue = nGViewParameters.temperature;
                    TintValue = nGViewParameters.tint;
                    break;
            }
            FocusMinimum = nGViewParameters.focusMin;
            FocusMaximum = nGViewParameters.focusMax;
            // The range ends are derived here because FocusValue and SpreadValue skip that step
            // while loading. Example: focus 5 and spread 1.5 give ends of 3.5 and 6.5.
            _FocusLowValue = _focusValue - _SpreadValue;
            _FocusHighValue = _focusValue + _SpreadValue;
            // A loaded negative spread turns the range limit off, and any other spread turns it
            // on. The field is written and announced directly, bypassing the setter.
            _RangeLimitOn = SpreadValue >= 0 ? true : false;
            OnPropertyChanged("RangeLimitOn");
            OnPropertyChanged("FocusLowValue");
            OnPropertyChanged("FocusHighValue");
            // Without a crop view model, the crop mode is inferred from the picture's cropped
            // size; with one, CropVM_PropertyChanged keeps the mode in step. Example: a 6000 by
            // 4000 crop has aspect 1.5 and tolerance 0.0015, so it matches ThreeByTwo unless the
            // As Shot test in SelectCropMode applies first.
            if (_pvm == null || _pvm.CropVM == null)
            {
                double aspect = ((double)CurrentPicture.CroppedImageSize.m_width / (double)CurrentPicture.CroppedImageSize.m_height);
                double diff = Math.Abs(aspect * 0.001);
                SelectCropMode(aspect, diff);
            }

            OnPropertyChanged("CurrentPicture");
            IsLoadingProperties = false;
        }

        /// <summary>
        /// Applies one parameter change to the picture view model. Outside a drag it first saves
        /// the queue, which in most setters already holds the caller's new value, and it wraps the
        /// update in standard preview unless bypassPreview is set. Setters that manage CPU or
        /// virtual camera preview themselves pass true. Nothing happens while loading or without a
        /// picture view model.
        /// </summary>
        private void UpdateViewProperty(SetViewParameterPropertyDelegate setPropertyOnViewParameters, bool bypassPreview=false)
        {
            if (_loadingProperties == false && _pvm != null)
            {
                if (!_bDraggingSlider)
                {
                    // only save when slider is not being dragged - otherwise we create too many undo items on a single drag
                    SaveViewParameters();
                    if (!bypassPreview)
                    {
                        _pvm.EnterPreviewMode();
                    }
                }
                _pvm.UpdateViewProperty(setPropertyOnViewParameters);
                if (!_bDraggingSlider && !bypassPreview)
                {
                    _pvm.ExitPreviewMode();
                }
            }
        }

        /// <summary>
        /// The save view property.
        /// </summary>
        /// <param name="setPropertyOnViewParameters">
        /// The delegate that sets the property on the view parameters.
        /// </param>
        private void SaveViewProperty(SetViewParameterPropertyDelegate setPropertyOnViewParameters)
        {
            // Queues a delegate that writes one or more values into the view parameters. The next
            // SaveViewParameters applies the whole queue. Nothing is queued while loading.
            if (!_loadingProperties)
            {
                _viewParameterPropertiesToSave.Add(setPropertyOnViewParameters);
            }
        }

        /// <summary>
        /// The save view parameters.
        /// </summary>
        private void SaveViewParameters()
        {
            // Hands the whole queue to the picture view model and empties it, then moves the
            // pending undo item onto the stack. With no current picture, both the queue and the
            // pending undo item are kept.
            if (CurrentPicture != null)
            {
                // Raised around the save so that Picture_PropertyChanged ignores any
                // ViewParameters notification the save causes.
                _savingProperties = true;
                _pvm.SaveViewProperties(_viewParameterPropertiesToSave);
                _savingProperties = false;
                _viewParameterPropertiesToSave.Clear();

                if (_currentUndo != null)
                {
                    _undoStack.Push(_currentUndo);
                    _currentUndo = null;
                    CanUndo = true;
                }
            }
        }

        /// <summary>
        /// Called before the new value is stored, so oldValue is the value that undo will restore.
        /// </summary>
        private void CheckUndo(string propName, object oldValue, object newValue)
        {
            if (CanAddUndoItem())
            {
                _currentUndo = new UndoItem { Name = propName, OldValue = oldValue, NewValue = newValue, AdjustmentVM = this };
            }
        }

        /// <summary>
        /// No item is added while undoing or loading. Outside a drag every change gets an item;
        /// during a drag only the first change does, because a pending item blocks the rest.
        /// Example: dragging exposure from 0 through 0.3 to 0.7 leaves one item whose old value is
        /// 0.
        /// </summary>
        private bool CanAddUndoItem()
        {
            return !Undoing && !_loadingProperties && ((_bDraggingSlider && _currentUndo == null) || !_bDraggingSlider);    
        }

        /// <summary>
        /// The select white balance mode.
        /// </summary>
        /// <param name="nGWhiteBalanceMode">
        /// The NG white balance mode.
        /// </param>
        private void SelectWhiteBalanceMode(NGWhiteBalanceMode nGWhiteBalanceMode)
        {
            // Assigns through the WBMode setter, so the caller's loading state decides whether
            // preset values are applied. A mode missing from the list leaves WBMode unchanged.
            foreach (WhiteBalanceMode mode in WhiteBalanceModes)
            {
                if (mode.Mode == nGWhiteBalanceMode)
                {
                    WBMode = mode;
                    break;
                }
            }
        }

        /// <summary>
        /// The select crop mode.
        /// </summary>
        /// <param name="nGCropMode">
        /// The NG crop mode.
        /// </param>
        private void SelectCropMode(NGCropMode nGCropMode)
        {
            // Assigns through the SelectedCropMode setter, which forwards the aspect to the crop
            // view model unless loading is raised.
            foreach (CropMode mode in CropModes)
            {
                if (mode.Mode == nGCropMode)
                {
                    SelectedCropMode = mode;
                    break;
                }
            }
        }

        /// <summary>
        /// Maps an aspect ratio to a crop mode. As Shot wins when the crop view model reports it,
        /// or, with no crop view model, when the stored crop bounds reach all four edges. Otherwise
        /// the ratios are tried in order, each in both orientations, and the first one within diff
        /// wins; if none matches, the mode is Custom.
        /// </summary>
        private void SelectCropMode(double picAspect, double diff)
        {
            IViewParameters VPParams = CurrentPicture.ViewParameters;
            if (_cropVM != null && _cropVM.IsAsShot() == true)
            {
                SelectCropMode(NGCropMode.AsShot);
            }
            else if (_cropVM == null && VPParams.cropTop <= 0 && VPParams.cropLeft <= 0 && VPParams.cropBottom >= 1 && VPParams.cropRight >= 1)
            {
                SelectCropMode(NGCropMode.AsShot);
            }
            else
            {
                // Example: a 3000 by 4000 crop gives 0.75 with tolerance 0.00075. It misses 16:9
                // and 3:2 in both orientations and matches 3/4, which selects FourByThree.
                if (IsEqual(picAspect, sixteenBynine, diff) || IsEqual(picAspect, 9.0/16.0,diff))
                {
                    SelectCropMode(NGCropMode.SixteenByNine);
                }
                else if (IsEqual(picAspect, threeBytwo, diff) || IsEqual(picAspect, 2.0/3.0, diff))
                {
                    SelectCropMode(NGCropMode.ThreeByTwo);
                }
                else if (IsEqual(picAspect, fourBythree, diff) || IsEqual(picAspect, 3.0/4.0, diff))
                {
                    SelectCropMode(NGCropMode.FourByThree);
                }
                else if (IsEqual(picAspect, 1.0, diff))
                {
                    SelectCropMode(NGCropMode.OneByOne);
                }
                else if (IsEqual(picAspect, fourByfive, diff) || IsEqual(picAspect, 5.0/4.0,diff))
                {
                    SelectCropMode(NGCropMode.FourByFive);
                }
                else if (IsEqual(picAspect, fiveByseven, diff) || IsEqual(picAspect, 7.0/5.0,diff))
                {
                    SelectCropMode(NGCropMode.FiveBySeven);
                }
                else if (IsEqual(picAspect, eightHalfByeleven, diff) || IsEqual(picAspect, 11.0/8.5, diff))
                {
                    SelectCropMode(NGCropMode.EightHalfByEleven);
                }
                else if (IsEqual(picAspect, sixteenByten, diff) || IsEqual(picAspect, 10.0/16.0,diff))
                {
                    SelectCropMode(NGCropMode.SixteenByTen);
                }
                else
                {
                    SelectCropMode(NGCropMode.Custom);
                }
            }
        }

        /// <summary>
        /// Returns the list entry for a mode, or a default struct with a null name when the mode is
        /// not listed.
        /// </summary>
        private WhiteBalanceMode GetWhiteBalanceMode(NGWhiteBalanceMode nGWhiteBalanceMode)
        {
            WhiteBalanceMode returnMode = new WhiteBalanceMode();
            foreach (WhiteBalanceMode mode in WhiteBalanceModes)
            {
                if (mode.Mode == nGWhiteBalanceMode)
                {
                    returnMode = mode;
                    break;
                }
            }
            return returnMode;
        }

        /// <summary>
        /// Inclusive tolerance test. Callers pass a tolerance of one thousandth of the aspect being
        /// matched.
        /// </summary>
        private bool IsEqual(double double1, double double2, double diff)
        {
            return Math.Abs((double1 - double2)) <= diff;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// The payload is the start flag as a boxed bool. A null payload is ignored.
        /// </summary>
        private void OnDOFSlidingEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                if (eventArgs.Payload != null)
                {
                    bool isStarting = (bool)eventArgs.Payload;
                    DOFSliding(isStarting);
                }
            }
        }
        /// <summary>
        /// Only events with a null payload, outside virtual camera mode, set the focus range. A
        /// Start pick sets the low end, and an End pick sets the high end.
        /// </summary>
        private void OnPickedDepthEvent(AlsarelUIDepthPickerEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                if (eventArgs.Payload == null)
                {
                    PictureMode pictureMode = eventArgs.PictureMode;

                    if (pictureMode != PictureMode.VirtualCamera)
                    {
                        PickerMode depthMode = eventArgs.DepthMode;
                        if (depthMode == PickerMode.Start)
                        {
                            FocusLowValue = eventArgs.PickerDepth;
                            // With the range limit on, the other end follows when the ends cross.
                            // Example: with high at 5, picking 7 as the start first gives spread
                            // -1 and focus 6. Raising high to 7 then gives spread 0 and focus 7.
                            if (RangeLimitOn && _FocusLowValue > _FocusHighValue)
                            {
                                 FocusHighValue = _FocusLowValue;
                            }
                        }
                        else if (depthMode == PickerMode.End)
                        {
                            FocusHighValue = eventArgs.PickerDepth;
                            if (RangeLimitOn && _FocusLowValue > _FocusHighValue)
                            {
                                FocusLowValue = _FocusHighValue;
                            }
                        }
                    }
                }
            }
        }

        public void OnCropAppliedEvent(AlsarelUIEventArgs eventArgs)
        {
        }
        /// <summary>
        /// Pushes a crop undo item straight onto the stack instead of going through _currentUndo,
        /// so it is undoable at once.
        /// </summary>
        private void OnRememberCropStateEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                if (eventArgs.Payload != null)
                {
                    NGCropParameters cropParams = (NGCropParameters)eventArgs.Payload;
                    IUndoItem undoItem = new CropUndoItem { AdjustmentVM = this, CropParams = cropParams };
                    _undoStack.Push(undoItem);
                    CanUndo = true;
                }
            }
        }

        /// <summary>
        /// Records the white balance state carried by the event as one undo step: the mode, plus
        /// temperature and tint when that mode is Custom. Undoing it goes through the WBMode,
        /// TempValue and TintValue setters.
        /// </summary>
        private void OnRememberWBInfoEvent(AlsarelUIWhiteBalanceEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                AggregateUndoItem wbitem = new AggregateUndoItem();
                wbitem.AddItem(new UndoItem { Name = "WBMode", OldValue = GetWhiteBalanceMode(eventArgs.WBMode), AdjustmentVM = this });
                if (eventArgs.WBMode == NGWhiteBalanceMode.Custom)
                {
                    wbitem.AddItem(new UndoItem { Name = "TempValue", OldValue = eventArgs.Temperature, AdjustmentVM = this });
                    wbitem.AddItem(new UndoItem { Name = "TintValue", OldValue = eventArgs.Tint, AdjustmentVM = this });
                }
                _undoStack.Push(wbitem);
                CanUndo = true;
            }
        }
        /// <summary>
        /// Lets other modules trigger the same undo as the undo command. CanUndoCommand is not
        /// consulted on this path.
        /// </summary>
        private void OnUndoEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                OnUndoCommand(null);
            }
        }

        /// <summary>
        /// The on selected pics changed event.
        /// </summary>
        /// <param name="eventArgs">
        /// The event args.
        /// </param>
        private void OnSelectedPicsChangedEvent(AlsarelUIEventArgs eventArgs)
        {
            // A new selection clears the undo history. Outside single-picture view, the one
            // selected picture becomes current. The payload is read as an ObservableCollection for
            // that step, so any other list type still counts toward UpdateView but leaves no
            // picture current.
            if (IsValidContext(eventArgs.Context))
            {
                IList<IPicture> pics = eventArgs.Payload as IList<IPicture>;
                UpdateView(pics != null ? pics.Count : 0);     
                _undoStack.Clear();
                CanUndo = false;
                if (PictureViewModel == null)   // otherwise jump to PictureVM_PropertyChanged
                {
                    ObservableCollection<IPicture> picsVM = eventArgs.Payload as ObservableCollection<IPicture>;
                    if (picsVM != null && picsVM.Count == 1)
                    {
                        CurrentPicture = picsVM[0];
                    }
                    else
                    {
                        CurrentPicture = null;
                    }
                }               
            }
        }
        /// <summary>
        /// The picture _property changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void Picture_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Names are compared ignoring case. New ViewParameters reload every slider unless this
            // view model is the one saving. A change in CanBeAdjusted or IsReadOnly only refreshes
            // the flags.
            if (e.PropertyName.Equals("ViewParameters", StringComparison.InvariantCultureIgnoreCase) && _savingProperties == false)
            {
                UpdateProperties(CurrentPicture.ViewParameters);
            }
            else if (e.PropertyName.Equals("CanBeAdjusted", StringComparison.InvariantCultureIgnoreCase) || e.PropertyName.Equals("IsReadOnly", StringComparison.InvariantCultureIgnoreCase))
            {
                UpdateView(_svm.SelectedPics.Count);
            }
        }

        /// <summary>
        /// The crop view model property changed
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void CropVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Tracks the crop the user draws. Each width or height change recomputes the aspect
            // from ViewCropSize and reselects the crop mode.
            if (e.PropertyName.Equals("CropWidth", StringComparison.InvariantCultureIgnoreCase) ||
                e.PropertyName.Equals("CropHeight", StringComparison.InvariantCultureIgnoreCase))
            {
                // Raised so the selected mode is not sent back to the crop view model as a new
                // aspect.
                _loadingProperties = true;
                double aspect = _cropVM.ViewCropSize.Width / _cropVM.ViewCropSize.Height;
                double diff = Math.Abs(aspect * 0.001);
                SelectCropMode(aspect, diff);
                _loadingProperties = false;
            }
        }

        /// <summary>
        /// The picture view model_property changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void PictureVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Follows the picture view model's picture, moves the crop handler when its crop view
            // model is replaced, and refreshes the flags and the undo state when its busy state
            // changes.
            if (e.PropertyName.Equals("CurrentPicture", StringComparison.InvariantCultureIgnoreCase))
            {
                CurrentPicture = _pvm.CurrentPicture;
                UpdateView(_svm.SelectedPics.Count);     
                UndoCommand.RaiseCanExecuteChanged();
            }
            else if (e.PropertyName.Equals("CropVM", StringComparison.InvariantCultureIgnoreCase))
            {
                // The handler is detached from the old crop view model before the new one is
                // attached, so only one crop view model drives the crop mode.
                if (_cropVM != null)
                {
                    ((INotifyPropertyChanged)_cropVM).PropertyChanged -= CropVM_PropertyChanged;
                    _cropVM = null;
                }
                if (_pvm.CropVM != null)
                {
                    _cropVM = _pvm.CropVM;
                    ((INotifyPropertyChanged)_cropVM).PropertyChanged += CropVM_PropertyChanged;
                }
            }
            else if (e.PropertyName.Equals("IsBusy", StringComparison.InvariantCultureIgnoreCase))
            {
                UpdateView(_svm.SelectedPics.Count);  
                UndoCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The shell view model_property changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ShellViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // When the shell switches context, the panel attaches to the new picture view model
            // and its picture. Outside single-picture view it detaches from both.
            if (e.PropertyName.Equals("CurrentContext", StringComparison.InvariantCultureIgnoreCase))
            {
                if (_svm.CurrentContext is IPictureViewModel)
                {
                    PictureViewModel = _svm.CurrentContext as IPictureViewModel;
                    CurrentPicture = _pvm.CurrentPicture;
                }
                else
                {
                    PictureViewModel = null;
                    CurrentPicture = null;
                }
                UpdateView(_svm.SelectedPics.Count);
            }
        }

        /// <summary>
        /// handles and propagate change from _renderer
        /// </summary>
        /// <param name="sender">
        ///    is the IRendererPreviewPage
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void Renderer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Readiness affects CanSetAll and the undo command, so it refreshes both. The other
            // names copy renderer state into the panel.
            if (e.PropertyName.Equals("ReadyToBeAdjusted", StringComparison.InvariantCultureIgnoreCase))
            {
                UpdateView(_svm.SelectedPics.Count);
                UndoCommand.RaiseCanExecuteChanged();
            }
            else if (e.PropertyName.Equals("HistogramCollection", StringComparison.InvariantCultureIgnoreCase))
            {
                View.UpdateHistograms(_pvm.View.Renderer.HistogramCollection);
            }
            else if (e.PropertyName.Equals("DepthMapOpacity", StringComparison.InvariantCultureIgnoreCase))
            {
                // Loading is raised while copying, so the DepthOpacityValue setter does not write
                // the value back to the renderer. The fraction is truncated, so 0.456 becomes 45.
                _loadingProperties = true;
                DepthOpacityValue = (int)(_pvm.View.Renderer.DepthMapOpacity * 100.0f);
                _loadingProperties = false;
            }
            else if (e.PropertyName.Equals("RegionOfInterestImage", StringComparison.InvariantCultureIgnoreCase))
            {
                RegionOfInterest = PictureViewModel.View.Renderer.RegionOfInterestImage;
            }
        }

        /// <summary>
        /// The operation statuses_ collection changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void OperationStatuses_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // CanReprocessCommand requires an empty status list, so each change to that list
            // reevaluates ReprocessCommand.
            ReprocessCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The _on start drag command.
        /// </summary>
        /// <param name="slider">
        /// The slider.
        /// </param>
        private void OnStartDragCommand(object slider)
        {
            // Starts a slider drag. Tilt and rotation sliders also call DOFSliding(true). The
            // slider's attached flags choose at most one preview mode, checked in the order
            // standard, CPU, virtual camera.
            if (_pvm != null && slider != null)
            {
                FrameworkElement fe = slider as FrameworkElement;
                switch (fe.Name)
                {
                    case "TiltSlider":
                    case "RotationSlider":
                        // make the frame guides appear
                        DOFSliding(true);
                        break;
                }
                bool needsPreview = SliderDragBehaviors.GetNeedsPreview(slider as DependencyObject);
                if (needsPreview)
                {
                    _pvm.EnterPreviewMode();
                }
                else
                {
                    bool needsCpuPreview = SliderDragBehaviors.GetNeedsCpuPreview(slider as DependencyObject);
                    if (needsCpuPreview)
                    {
                        _pvm.EnterCpuPreviewMode();
                    }
                    else
                    {
                        bool needsVirtualCameraPreview = SliderDragBehaviors.GetNeedsVirtualCameraPreview(slider as DependencyObject);
                        if (needsVirtualCameraPreview)
                        {
                            _pvm.EnterVirtualCameraPreviewMode();
                        }
                    }
                }
            }
            // Set even without a picture view model, so setters during the drag hold back their
            // saves and undo items until OnEndDragCommand.
            _bDraggingSlider = true;
            // Other modules are told that a preview started, with the current selection as the
            // payload.
            EventAggregator.GetEvent<StartPicturePreviewModeEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = _svm.SelectedPics });
        }

        /// <summary>
        /// The _on end drag command.
        /// </summary>
        /// <param name="slider">
        /// The slider.
        /// </param>
        private void OnEndDragCommand(object slider)
        {
            // Mirrors OnStartDragCommand. The same flag order chooses which preview mode to exit,
            // so the slider's flags must not change during a drag.
            if (_pvm != null && slider != null)
            {
                FrameworkElement fe = slider as FrameworkElement;
                switch (fe.Name)
                {
                    case "TiltSlider":
                    case "RotationSlider":
                        DOFSliding(false);
                        break;
                }
                bool needsPreview = SliderDragBehaviors.GetNeedsPreview(slider as DependencyObject);
                if (needsPreview)
                {
                    _pvm.ExitPreviewMode();
                }
                else
                {
                    bool needsCpuPreview = SliderDragBehaviors.GetNeedsCpuPreview(slider as DependencyObject);
                    if (needsCpuPreview)
                    {
                        _pvm.ExitCpuPreviewMode();
                    }
                    else
                    {
                        bool needsVirtualCameraPreview = SliderDragBehaviors.GetNeedsVirtualCameraPreview(slider as DependencyObject);
                        if (needsVirtualCameraPreview)
                        {
                            _pvm.ExitVirtualCameraPreviewMode();
                        }
                    }
                }
            }
            _bDraggingSlider = false;
            EventAggregator.GetEvent<StopPicturePreviewModeEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = _svm.SelectedPics });
            // Saves everything queued during the drag in one call, and pushes the single undo item
            // recorded at the drag's first change.
            SaveViewParameters();
        }

        /// <summary>
        /// The _on reset slider command.
        /// </summary>
        /// <param name="param">
        /// The param.
        /// </param>
        private void OnResetSliderCommand(object param)
        {
            // Resets the slider named by the element to the picture's default for that value. Each
            // assignment runs the normal setter, so the value is clamped, applied, saved and
            // undoable. The angle slider instead sets the crop view model's rotation to 0, and
            // names not listed do nothing.
            if (_pvm != null && param != null)
            {
                FrameworkElement fe = param as FrameworkElement;
                switch (fe.Name)
                {
                    case "apSlider":
                        ApertureValue = CurrentPicture.ViewParameters.apertureDefault;
                        break;
                    case "TempSlider":
                        TempValue = CurrentPicture.ViewParameters.temperatureDefault;
                        break;
                    case "TintSlider":
                        TintValue = CurrentPicture.ViewParameters.tintDefault;
                        break;
                    case "angleSlider":
                        PictureViewModel.CropVM.Rotation = 0;
                        break;
                    case "ExposureSlider":
                        ExposureValue = CurrentPicture.ViewParameters.exposureDefault;
                        break;
                    case "ContrastSlider":
                        ContrastValue = CurrentPicture.ViewParameters.contrastDefault;
                        break;
                    case "HighlightsSlider":
                        HighlightsValue = CurrentPicture.ViewParameters.highlightsDefault;
                        break;
                    case "ShadowsSlider":
                        ShadowsValue = CurrentPicture.ViewParameters.shadowsDefault;
                        break;
                    case "WhitesSlider":
                        WhitesValue = CurrentPicture.ViewParameters.whitesDefault;
                        break;
                    case "BlacksSlider":
                        BlacksValue = CurrentPicture.ViewParameters.blacksDefault;
                        break;
                    case "VibranceSlider":
                        VibranceValue = CurrentPicture.ViewParameters.vibranceDefault;
                        break;
                    case "SaturationSlider":
                        SaturationValue = CurrentPicture.ViewParameters.saturationDefault;
                        break;
                    case "SaturationRedSlider":
                        SaturationRedValue = CurrentPicture.ViewParameters.saturationRedDefault;
                        break;
                    case "SaturationYellowSlider":
                        SaturationYellowValue = CurrentPicture.ViewParameters.saturationYellowDefault;
                        break;
                    case "SaturationGreenSlider":
                        SaturationGreenValue = CurrentPicture.ViewParameters.saturationGreenDefault;
                        break;
                    case "SaturationCyanSlider":
                        SaturationCyanValue = CurrentPicture.ViewParameters.saturationCyanDefault;
                        break;
                    case "SaturationBlueSlider":
                        SaturationBlueValue = CurrentPicture.ViewParameters.saturationBlueDefault;
                        break;
                    case "SaturationMagentaSlider":
                        SaturationMagentaValue = CurrentPicture.ViewParameters.saturationMagentaDefault;
                        break;
                    case "SharpnessSlider":
                        SharpnessValue = CurrentPicture.ViewParameters.sharpnessDefault;
                        break;
                    case "SharpenRadiusSlider":
                        SharpenRadiusValue = CurrentPicture.ViewParameters.sharpenRadiusDefault;
                        break;
                    case "SharpenMaskingSlider":
                        SharpenMaskingValue = CurrentPicture.ViewParameters.sharpenEdgeMaskingDefault;
                        break;
                    case "SharpenDetailSlider":
                        SharpenDetailValue = CurrentPicture.ViewParameters.sharpenDetailDefault;
                        break;
                    case "LumaNoiseSlider":
                        LumaNoiseValue = CurrentPicture.ViewParameters.luminanceNoiseReductionDefault;
                        break;
                    case "ChromaNoiseSlider":
                        ChromaNoiseValue = CurrentPicture.ViewParameters.colorNoiseReductionDefault;
                        break;
                    case "AberrationRadiusSlider":
                        AberrationRadiusValue = CurrentPicture.ViewParameters.defringeRadiusDefault;
                        break;
                    case "AberrationThresholdSlider":
                        AberrationThresholdValue = CurrentPicture.ViewParameters.defringeThresholdDefault;
                        break;
                    case "TiltSlider":
                        TiltValue = CurrentPicture.ViewParameters.tiltAngleDefault;
                        break;
                    case "RotationSlider":
                        RotationValue = CurrentPicture.ViewParameters.tiltRotationDefault;
                        break;
                }
            }
        }

        /// <summary>
        /// The _on load preset command.
        /// </summary>
        /// <param name="device">
        /// The device.
        /// </param>
        private void OnLoadPresetCommand(object device)
        {
            // Shows the preset picker resolved from the container. Only a confirmed choice with a
            // preset applies anything.
            ISelectPresetViewModel viewModel = _container.Resolve<ISelectPresetViewModel>();
            viewModel.MyContext = MyContext;
            viewModel.SelectPreset();
            if (viewModel.SelectResult && viewModel.SelectedPreset != null)
            {
                // The chosen preset is applied as pasted adjustments are: to the picture shown,
                // else to every selected picture. A change that needs refocus reprocesses.
                bool isPictureView = _svm.CurrentContext is IPictureViewModel;
                IList<IPicture> pics = isPictureView ? new List<IPicture> { _currentPicture } : _svm.SelectedPics.ToList();
                IList<IPicture> dirtyList = new List<IPicture>();
                foreach (IPicture pic in pics)
                {
                    IViewParameters parameters = pic.ViewParameters;
                    // ApplyPreset may replace the parameters passed by ref, and they are assigned
                    // back to the picture either way. A true result marks the picture for
                    // reprocessing.
                    if (viewModel.SelectedPreset.ApplyPreset(pic, ref parameters))
                    {
                        dirtyList.Add(pic);
                    }
                    pic.ViewParameters = parameters;
                }
                // Example in the library with three pictures selected, one of them marked:
                // ApplyAdjustments receives the other two, and ReprocessPictures receives the
                // marked one. In single-picture view, the picture view is refreshed from the new
                // parameters instead.
                if (isPictureView)
                {
                    _pvm.UpdateViewProperties(_currentPicture.ViewParameters);
                }
                else
                {
                    _libraryProvider.ApplyAdjustments(pics.Except(dirtyList).ToList());
                }
                if (dirtyList.Count > 0)
                {
                    _libraryProvider.ReprocessPictures(dirtyList);
                }
            }
        }

        /// <summary>
        /// The _can load preset command.
        /// </summary>
        /// <param name="arg">
        /// The arg.
        /// </param>
        /// <returns>
        /// The can load preset command.
        /// </returns>
        private bool CanLoadPresetCommand(object arg)
        {
            return CanLoadPresets;
        }

        /// <summary>
        /// The _on save preset command.
        /// </summary>
        /// <param name="device">
        /// The device.
        /// </param>
        private void OnSavePresetCommand(object device)
        {
            // Saves a preset from the current picture or, when none is current, from the first
            // picture in the selection. A successful save adds the new preset to
            // AdjustmentPresets.
            ISavePresetViewModel viewModel = _container.Resolve<ISavePresetViewModel>();
            viewModel.MyContext = MyContext;
            IPicture picture = _currentPicture;
            if (picture == null && _svm.SelectedPics.Count > 0)
            {
                foreach (IPicture pic in _svm.SelectedPics)
                {
                    picture = pic;
                    break;
                }
            }
            if (picture != null && viewModel.SavePreset(picture, false, null))
            {
                AdjustmentPresets.Add(viewModel.Preset);
            }
        }

        /// <summary>
        /// The _can save preset command.
        /// </summary>
        /// <param name="arg">
        /// The arg.
        /// </param>
        /// <returns>
        /// The can save preset command.
        /// </returns>
        private bool CanSavePresetCommand(object arg)
        {
            return CanSavePresets;
        }

        /// <summary>
        /// The _on revert command.
        /// </summary>
        /// <param name="arg">
        /// The arg.
        /// </param>
        private void OnRevertCommand(object arg)
        {
            // Asks for confirmation with OK and Cancel. On OK, single-picture view reverts the
            // shown picture through its view model; otherwise every selected picture is reverted
            // through the library provider.
            IAlertViewModel alertVM = _container.Resolve<IAlertViewModel>();
            alertVM.MyContext = MyContext;
            alertVM.AlertButtons = AlertButton.OKCancel;
            alertVM.Caption = Resources.RevertCaption;
            alertVM.Message = Resources.RevertMessage;
            alertVM.ShowAlert();
            if (alertVM.SelectResult)
            {
                if (_svm.CurrentContext is IPictureViewModel)
                {
                    _pvm.RevertToOriginal();
                }
                else
                {
                    _libraryProvider.RevertPictures(_svm.SelectedPics);
                }
            }
        }

        /// <summary>
        /// The _on undo command.
        /// </summary>
        /// <param name="arg">
        /// The arg.
        /// </param>
        private void OnUndoCommand(object arg)
        {
            // Pops the newest item and runs it. UndoItem raises Undoing around its setter, so the
            // restore adds no new item. CanUndo becomes false once the stack is empty.
            if (_undoStack != null && _undoStack.Count > 0)
            {
                IUndoItem undoItem = _undoStack.Pop();
                undoItem.Undo();
                CanUndo = _undoStack.Count > 0;
            }
        }

        /// <summary>
        /// The can undo command.
        /// </summary>
        /// <param name="arg">
        /// The arg.
        /// </param>
        /// <returns>
        /// The can undo command.
        /// </returns>
        private bool CanUndoCommand(object arg)
        {
            // Undo is offered only in single-picture view while the picture view model is not
            // busy, even when the stack holds items.
            return CanUndo && (_svm.CurrentContext is IPictureViewModel && !(_svm.CurrentContext as IPictureViewModel).IsBusy);
        }

        /// <summary>
        /// The _on crop command.
        /// </summary>
        /// <param name="arg">
        /// The arg.
        /// </param>
        private void OnCropCommand(object arg)
        {
            // The crop, depth map editor, color picker and zoom picker commands only publish a
            // toggle event carrying this panel's context.
            EventAggregator.GetEvent<ToggleCropEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext });
        }

        /// <summary>
        /// The _on edit depth map command.
        /// </summary>
        /// <param name="param">
        /// The param.
        /// </param>
        private void OnEditDepthMapCommand(object param)
        {
            EventAggregator.GetEvent<ToggleDepthMapEditorEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext });
        }

        /// <summary>
        /// The _on color picker command.
        /// </summary>
        /// <param name="device">
        /// The device.
        /// </param>
        private void OnColorPickerCommand(object device)
        {
            EventAggregator.GetEvent<ToggleColorPickerEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext });
        }

        /// <summary>
        /// The _on depth picker command.
        /// </summary>
        /// <param name="param">
        /// The param.
        /// </param>
        private void OnDepthPickerCommand(object param)
        {
            // The parameter must be a string naming a PickerMode; anything else is ignored. Unlike
            // the other toggles, this one sends the context wrapped in a list.
            if (param != null)
            {
                PickerMode depthMode = PickerMode.None;
                if (Enum.TryParse<PickerMode>(param as string, out depthMode))
                {
                    IList<object> args = new List<object>();
                    args.Add(MyContext);
                    EventAggregator.GetEvent<ToggleDepthPickerEvent>().Publish(new AlsarelUIDepthPickerEventArgs { Context = args, Payload = null, DepthMode = depthMode });
                }
            }
        }



        /// <summary>
        /// The _on zoom command.
        /// </summary>
        /// <param name="param">
        /// The param.
        /// </param>
        private void OnZoomPickerCommand(object param)
        {
            EventAggregator.GetEvent<ToggleZoomPickerEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext }); 
        }

        /// <summary>
        /// The _on depth mode command.
        /// </summary>
        /// <param name="param">
        /// The param.
        /// </param>
        private void OnDepthModeCommand(object param)
        {
            // Acts as a toggle: asking for the mode already active requests DepthMapOff, and any
            // other parsed mode is requested as given. Example: with guides showing,
            // DepthMapAsGuides turns the depth map off.
            if (param != null)
            {
                NGDepthMapMode depthMode = NGDepthMapMode.DepthMapOff;
                if (Enum.TryParse<NGDepthMapMode>(param as string, out depthMode))
                {
                    if (_pvm.View.Renderer.DepthMapMode == depthMode)
                    {
                        EventAggregator.GetEvent<SetDepthModeEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = NGDepthMapMode.DepthMapOff });
                    }
                    else
                    {
                        EventAggregator.GetEvent<SetDepthModeEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = depthMode });
                    }
                }
            }
        }

        /// <summary>
        /// The _on upgrade version command.
        /// </summary>
        /// <param name="obj">
        /// The obj.
        /// </param>
        private void OnUpgradeVersionCommand(object obj)
        {
            // Moves the picture to the latest version. The current view parameters object is
            // pushed first as a VersionUndoItem, which UndoUpgrade restores. Nothing happens when
            // the picture is already at the latest version.
            if (CurrentPicture != null)
            {
                int latestVersion = NGVersionIDMetadata.LatestVersion();
                if (_currentPicture.ViewParameters.version != latestVersion)
                {
                    bool bCanAdd = CanAddUndoItem();
                    if (bCanAdd)
                    {
                        VersionUndoItem vitem = new VersionUndoItem { AdjustmentVM = this, OldVersion = _currentPicture.ViewParameters };
                        _undoStack.Push(vitem);
                        CanUndo = true;
                    }
                    _currentPicture.SetViewParameterVersion(latestVersion);
                }
            }
        }
        /// <summary>
        /// Steps the version down by one and stops at 1. Example: version 3 becomes 2, while
        /// version 1 stays unchanged. The undo item is pushed the same way as for an upgrade.
        /// </summary>
        private void OnDowngradeVersionCommand(object param)
        {
            if (CurrentPicture != null)
            {
                int firstVersion = 1;
                if (_currentPicture.ViewParameters.version != firstVersion)
                {
                    int newVersion = _currentPicture.ViewParameters.version - 1;
                    bool bCanAdd = CanAddUndoItem();
                    if (bCanAdd)
                    {
                        VersionUndoItem vitem = new VersionUndoItem { AdjustmentVM = this, OldVersion = _currentPicture.ViewParameters };
                        _undoStack.Push(vitem);
                        CanUndo = true;
                    }
                    _currentPicture.SetViewParameterVersion(newVersion);
                }
            }
        }

        /// <summary>
        /// The _on re-process command.
        /// </summary>
        /// <param name="obj">
        /// The obj.
        /// </param>
        private void OnReprocessCommand(object obj)
        {
            // Sends only the current picture to the library provider, wrapped in a one-item list.
            IList<IPicture> pics = new List<IPicture>();
            pics.Add(_currentPicture);
            _libraryProvider.ReprocessPictures(pics);
        }

        /// <summary>
        /// The _can re-process command.
        /// </summary>
        /// <param name="arg">
        /// The arg.
        /// </param>
        /// <returns>
        /// The can re-process command.
        /// </returns>
        private bool CanReprocessCommand(object arg)
        {
            // Requires the CanReprocess flag, a current picture, and an existing status list that
            // is empty. A picture cannot be reprocessed while any operation status is listed.
            return CanReprocess && _currentPicture != null && _currentPicture.Operations != null && this._currentPicture.Operations.OperationStatuses != null && _currentPicture.Operations.OperationStatuses.Count == 0;
        }

        /// <summary>
        /// The _on auto tilt command.
        /// </summary>
        /// <param name="obj">
        /// The obj.
        /// </param>
        private void OnAutoTiltCommand(object obj)
        {
            // Parses the parameter as an NGAutoTiltMode and asks the renderer to auto-tilt. A
            // non-string or an unknown name does nothing.
            if (_pvm.View != null && _pvm.View.Renderer != null)
            {
                NGAutoTiltMode tiltMode = NGAutoTiltMode.OffAddPerspective;
                if (Enum.TryParse<NGAutoTiltMode>(obj as string, out tiltMode))
                {
                    _pvm.View.Renderer.AutoTilt(tiltMode);
                }
               
            }
        }

        /// <summary>
        /// The _can auto tilt command.
        /// </summary>
        /// <param name="arg">
        /// The arg.
        /// </param>
        /// <returns>
        /// The can auto tilt command.
        /// </returns>
        private bool CanAutoTiltCommand(object arg)
        {
            return true;
        }

        /// <summary>
        /// The _on set chart mode command.
        /// </summary>
        /// <param name="obj">
        /// The obj.
        /// </param>
        private void OnSetChartModeCommand(object obj)
        {
            // Only a string naming a HistogramChartMode changes the chart; any other parameter
            // leaves it as it is.
            if (obj != null)
            {
                HistogramChartMode chartMode = HistogramChartMode.Luminance;
                if (Enum.TryParse<HistogramChartMode>(obj as string, out chartMode))
                {
                    ChartMode = chartMode;
                }
            }
        }

        /// <summary>
        /// auto tone command.
        /// </summary>
        /// <param name="param">
        /// The prrams.
        /// </param>
        private void OnAutoToneCommand(object param)
        {
            // Records the six tone values as one undo step before the renderer computes new ones.
            // NewValue repeats the old value here, which undo does not read. Undoing restores each
            // value through its setter, in the order listed.
            if (_pvm.View != null && _pvm.View.Renderer != null)
            {
                bool bCanAdd = CanAddUndoItem();
                if (bCanAdd)
                {
                    AggregateUndoItem tonechgitem = new AggregateUndoItem();
                    tonechgitem.AddItem(new UndoItem { Name = "ExposureValue", OldValue = _exposureValue, NewValue = _exposureValue, AdjustmentVM = this });
                    tonechgitem.AddItem(new UndoItem { Name = "ContrastValue", OldValue = _contrastValue, NewValue = _contrastValue, AdjustmentVM = this });
                    tonechgitem.AddItem(new UndoItem { Name = "HighlightsValue", OldValue = _highlightsValue, NewValue = _highlightsValue, AdjustmentVM = this });
                    tonechgitem.AddItem(new UndoItem { Name = "ShadowsValue", OldValue = _shadowsValue, NewValue = _shadowsValue, AdjustmentVM = this });
                    tonechgitem.AddItem(new UndoItem { Name = "WhitesValue", OldValue = _whitesValue, NewValue = _whitesValue, AdjustmentVM = this });
                    tonechgitem.AddItem(new UndoItem { Name = "BlacksValue", OldValue = _blacksValue, NewValue = _blacksValue, AdjustmentVM = this });
                    _undoStack.Push(tonechgitem);
                    CanUndo = true;
                }
                _pvm.View.Renderer.AutoToneMap();
            }
        }

        /// <summary>
        /// The can auto tone Command.
        /// </summary>
        /// <param name="param">
        /// The arg.
        /// </param>
        /// <returns>
        /// The can auto tone command.
        /// </returns>
        private bool CanAutoToneCommand(object param)
        {
            // Requires a picture with a known camera model and a view parameters version above 2.
            return (CurrentPicture != null) && (CurrentPicture.CameraModel != NGPictureCameraModel.Unknown) && (CurrentPicture.ViewParameters.version > 2);
        }
        
        /// <summary>
        /// default tone command.
        /// </summary>
        /// <param name="param">
        /// The prrams.
        /// </param>
        private void OnDefaultToneCommand(object param)
        {
            // Resets the six tone values to the picture's defaults as a single undoable step.
            if (_pvm.View != null && _pvm.View.Renderer != null)
            {
                bool bCanAdd = CanAddUndoItem();
                if (bCanAdd)
                {
                    AggregateUndoItem tonechgitem = new AggregateUndoItem();
                    tonechgitem.AddItem(new UndoItem { Name = "ExposureValue", OldValue = _exposureValue, NewValue = _exposureValue, AdjustmentVM = this });
                    tonechgitem.AddItem(new UndoItem { Name = "ContrastValue", OldValue = _contrastValue, NewValue = _contrastValue, AdjustmentVM = this });
                    tonechgitem.AddItem(new UndoItem { Name = "HighlightsValue", OldValue = _highlightsValue, NewValue = _highlightsValue, AdjustmentVM = this });
                    tonechgitem.AddItem(new UndoItem { Name = "ShadowsValue", OldValue = _shadowsValue, NewValue = _shadowsValue, AdjustmentVM = this });
                    tonechgitem.AddItem(new UndoItem { Name = "WhitesValue", OldValue = _whitesValue, NewValue = _whitesValue, AdjustmentVM = this });
                    tonechgitem.AddItem(new UndoItem { Name = "BlacksValue", OldValue = _blacksValue, NewValue = _blacksValue, AdjustmentVM = this });
                    _undoStack.Push(tonechgitem);
                    CanUndo = true;
                }

                // The fields are written directly, bypassing the setters, so there is no per-value
                // undo item or clamping. One delegate then queues and applies all six values, and
                // UpdateViewProperty saves the queue when no drag is running.
                _exposureValue = CurrentPicture.ViewParameters.exposureDefault;
                _contrastValue = CurrentPicture.ViewParameters.contrastDefault;
                _highlightsValue = CurrentPicture.ViewParameters.highlightsDefault;
                _shadowsValue = CurrentPicture.ViewParameters.shadowsDefault;
                _whitesValue = CurrentPicture.ViewParameters.whitesDefault;
                _blacksValue = CurrentPicture.ViewParameters.blacksDefault;

                SaveViewProperty((IViewParameters vp) =>
                {
                    vp.exposure = _exposureValue;
                    vp.contrast = _contrastValue;
                    vp.highlights = _highlightsValue;
                    vp.shadows = _shadowsValue;
                    vp.whites = _whitesValue;
                    vp.blacks = _blacksValue;
                });
                UpdateViewProperty((IViewParameters vp) =>
                {
                    vp.exposure = _exposureValue;
                    vp.contrast = _contrastValue;
                    vp.highlights = _highlightsValue;
                    vp.shadows = _shadowsValue;
                    vp.whites = _whitesValue;
                    vp.blacks = _blacksValue;
                });
                // Bindings learn of the direct writes only through these notifications.
                OnPropertyChanged("ExposureValue");
                OnPropertyChanged("ContrastValue");
                OnPropertyChanged("HighlightsValue");
                OnPropertyChanged("ShadowsValue");
                OnPropertyChanged("WhitesValue");
                OnPropertyChanged("BlacksValue");
                // After the reset all six values match their defaults, so this reevaluation
                // disables the command.
                DefaultToneCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The can default tone Command.
        /// </summary>
        /// <param name="param">
        /// The arg.
        /// </param>
        /// <returns>
        /// The can default tone command.
        /// </returns>
        private bool CanDefaultToneCommand(object param)
        {
            // True when any of the six tone values differs from the picture's default. Example:
            // exposure at 0.5 with a default of 0 enables the command.
            return CurrentPicture != null && (
                _exposureValue != CurrentPicture.ViewParameters.exposureDefault ||
                _contrastValue != CurrentPicture.ViewParameters.contrastDefault ||
                _highlightsValue != CurrentPicture.ViewParameters.highlightsDefault ||
                _shadowsValue != CurrentPicture.ViewParameters.shadowsDefault ||
                _whitesValue != CurrentPicture.ViewParameters.whitesDefault ||
                _blacksValue != CurrentPicture.ViewParameters.blacksDefault);
        }
        /// <summary>
        /// The _on setting region of interest mode command.
        /// </summary>
        /// <param name="param">
        /// The param.
        /// </param>
        private void OnRegionOfInterestModeCommand(object param)
        {
            // Sets the renderer's region of interest mode from a string parameter. The resulting
            // image comes back through Renderer_PropertyChanged as RegionOfInterest.
            if (param != null)
            {
                NGPlayerRegionOfInterestMode regionOfInterestMode = NGPlayerRegionOfInterestMode.Off;
                if (Enum.TryParse<NGPlayerRegionOfInterestMode>(param as string, out regionOfInterestMode))
                {
                    _pvm.View.Renderer.RegionOfInterestMode = regionOfInterestMode;
                }
            }
        }
        /// <summary>
        /// can RegionOfInterestModeCommand
        /// </summary>
        /// <param name="param">
        /// The arg.
        /// </param>
        /// <returns>
        /// true
        /// </returns>
        private bool CanRegionOfInterestModeCommand(object param)
        {
            return true;
        }

        #endregion
    }
}
