/*
 * Drives the single-picture viewer. It holds the picture on show, that picture's neighbours in the
 * window's list, and a PictureMode that selects one modal tool: crop, colour picker, zoom picker,
 * depth-map editor, animation editor or DepthFX. Bound commands change that state, and so do
 * events from the shared aggregator, which are filtered by window context; the results are pushed
 * into the view and its renderer and published back to the window. Assigning CurrentPicture is the
 * central step: it unhooks the old picture, loads the new one, rewires mode-specific handlers and
 * broadcasts the selection. Keyframes are frames with a length in seconds, and the playhead,
 * keyframe detection and index-named thumbnail files are all derived from those lengths. Renderer
 * notifications, two dispatcher timers and a worker task for thumbnails feed results back on the
 * UI thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using LFWrapper;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Common.Controls;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.UI.Images.Provider.Common.Events;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using NG.Player;

namespace Alsarel.UI.Images.Module.Common.ViewModel
{
    /// <summary>
    /// Implements the picture view model contract, change notification, and the drop-target
    /// contract used by the timeline; dropping an animation effect onto a keyframe is handled by
    /// Insert near the end of the class. Most state is exposed as notifying properties whose
    /// setters skip all work when the value is unchanged.
    /// </summary>
    public class PictureViewModel : ViewModelBase, IPictureViewModel, INotifyPropertyChanged, IDropTarget
    {
        /// <summary>
        /// Default keyframe length in seconds. AddEffect uses it when no length is passed, and the
        /// first keyframe of an empty animation gets it, so a freshly started animation lasts 2 s.
        /// </summary>
        private const float DEFAULTFXLENGTH = 2.0f;

        /// <summary>
        /// Resolves the per-mode helpers on demand: timeline view, crop and depth-editor view
        /// models, fullscreen view model and the two DepthFX overlay views. Each is resolved when
        /// its mode starts rather than in the constructor.
        /// </summary>
        private IUnityContainer _container;
        /// <summary>
        /// Renders animation thumbnails into files; used by the keyframe modify command and by the
        /// worker task that generates timeline thumbnails.
        /// </summary>
        private ILibraryProvider _libraryProvider;
        /// <summary>
        /// Backing field for ParentContext; only EvalCanUnreject reads it.
        /// </summary>
        private object _ParentContext;
        /// <summary>
        /// Starts at 200; only the ZoomHeight property reads or writes it.
        /// </summary>
        private int _zoomHeight = 200;
        /// <summary>
        /// Restarted by next and previous navigation and stopped by its own tick, so it scrolls the
        /// filmstrip once, about a second after the last step.
        /// </summary>
        private DispatcherTimer _updateThumbTimer = new DispatcherTimer();
        /// <summary>
        /// Set by UpdateAnimation after its first call for a picture and cleared by ResetAnalytics
        /// on each picture change.
        /// </summary>
        private bool _editedAnimation;

        /// <summary>
        /// Assigned once in the constructor, which also points the view's ViewModel back at this
        /// instance. Most methods reach the renderer through View.Renderer, so the view has to
        /// exist for the view model's whole life.
        /// </summary>
        public IPictureView View { get; set; }

        /// <summary>
        /// The setter runs on every assignment, even with an equal value, and each time re-derives
        /// CanUnreject from the parent's current filter.
        /// </summary>
        public object ParentContext
        {
            get
            {
                return _ParentContext;
            }
            set
            {
                _ParentContext = value;
                OnPropertyChanged("ParentContext");

                EvalCanUnreject();
            }
        }

        /// <summary>
        /// The picture on show. Assign it through CurrentPicture so listeners move and neighbours
        /// are recomputed; only that setter writes this field.
        /// </summary>
        private IPicture _currentPicture;
        /// <summary>
        /// Neighbours of the current picture in the window's list, recomputed by the CurrentPicture
        /// setter and read only by its fallback when the active view loses its picture. Each is
        /// null at its end of the list.
        /// </summary>
        private IPicture _prevPic;
        private IPicture _nextPic;

        private IAppModel _appModel;
        /// <summary>
        /// Application-wide settings. The constructor reads ViewerQuality from the instance it is
        /// given and subscribes to that instance's PropertyChanged, which Dispose removes; this
        /// setter only swaps the field and notifies.
        /// </summary>
        public IAppModel ApplicationModel
        {
            get
            {
                return _appModel;
            }
            set
            {
                if (_appModel != value)
                {
                    _appModel = value;
                    OnPropertyChanged("ApplicationModel");
                }
            }
        }

        private ICropViewModel _CropVM;
        /// <summary>
        /// Non-null only while crop mode is on: OnToggleCropEvent resolves a new one, and commit or
        /// cancel set it back to null. DoCrop reads the rotation and oriented corners from it.
        /// </summary>
        public ICropViewModel CropVM
        {
            get
            {
                return _CropVM;
            }
            set
            {
                if (_CropVM != value)
                {
                    _CropVM = value;
                    OnPropertyChanged("CropVM");
                }
            }
        }

        private IDepthEditorViewModel _DepthMapEditorVM;
        /// <summary>
        /// Resolved on entry to the depth-map editor with the window context and current picture;
        /// CloseDepthMapEditor clears and disposes it. While the editor is open, the CurrentPicture
        /// setter forwards each new picture to it.
        /// </summary>
        public IDepthEditorViewModel DepthMapEditorVM
        {
            get
            {
                return _DepthMapEditorVM;
            }
            set
            {
                if (_DepthMapEditorVM != value)
                {
                    _DepthMapEditorVM = value;
                    OnPropertyChanged("DepthMapEditorVM");
                }
            }
        }

        private ITimelineView _TimelineView;
        /// <summary>
        /// Exists only in animation-edit mode. It is resolved with this view model and the
        /// renderer, then disposed and cleared when the editor closes. Keyframe seeks and playhead
        /// refreshes go through it.
        /// </summary>
        public ITimelineView TimelineView
        {
            get
            {
                return _TimelineView;
            }
            set
            {
                if (_TimelineView != value)
                {
                    _TimelineView = value;
                    OnPropertyChanged("TimelineView");
                }
            }
        }

        /// <summary>
        /// Every command property is created in the constructor. UpdateCommands re-raises
        /// CanExecuteChanged for those whose predicates depend on renderer readiness, IsBusy or the
        /// picture's perspective stack.
        /// </summary>
        public AppCommand<object> GoBackCommand { get; set; }
        public AppCommand<object> SharePicsCommand { get; set; }
        public AppCommand<object> ShowFiltersCommand { get; set; }
        public AppCommand<object> RotateCommand { get; set; }
        public AppCommand<object> RejectCommand { get; set; }
        public AppCommand<object> Show3DCommand { get; set; }
        public AppCommand<object> ShowEDOFCommand { get; set; }
        public AppCommand<object> CaptionCommand { get; set; }
        public AppCommand<object> SharePickerCommand { get; set; }
        public AppCommand<object> UpdateSelectionCommand { get; set; }

        /// <summary>
        /// Timeline and tool commands. The keyframe commands act on the current picture's animation
        /// frames; the commit, cancel and reset handlers act only in their matching PictureMode.
        /// </summary>
        public AppCommand<object> TogglePlaybackCommand { get; set; }
        public AppCommand<object> ToggleSlideshowCommand { get; set; }
        public AppCommand<object> InsertKeyframeCommand { get; set; }
        public AppCommand<object> ModifyKeyframeCommand { get; set; }
        public AppCommand<object> DeleteKeyframeCommand { get; set; }
        public AppCommand<object> SetEffectCommand { get; set; }
        public AppCommand<object> SeekToKeyframeCommand { get; set; }
        public AppCommand<object> PreviousKeyframeCommand { get; set; }
        public AppCommand<object> NextKeyframeCommand { get; set; }
        public AppCommand<object> ResetAnimationCommand { get; set; }
        public AppCommand<object> CommitCropCommand { get; set; }
        public AppCommand<object> CancelCropCommand { get; set; }
        public AppCommand<object> ToggleLoopAnimationCommand { get; set; }
        public AppCommand<object> ToggleMoveToNextPictureCommand { get; set; }
        public AppCommand<object> ResetCropCommand { get; set; }
        public AppCommand<object> CommitDepthEditCommand { get; set; }
        public AppCommand<object> CancelDepthEditCommand { get; set; }
        public AppCommand<object> ResetDepthEditCommand { get; set; }
        public AppCommand<object> CommitColorPickerCommand { get; set; }
        public AppCommand<object> CancelColorPickerCommand { get; set; }
        public AppCommand<object> DfxOverlayModeCommand { get; set; }

        /// <summary>
        /// The setter runs the whole switch in order: close the old picture, clear the edit flag,
        /// store the new one, work out the neighbours or a fallback, notify, load and hook the new
        /// picture, publish the selection, and scroll the filmstrip. A null value on an active view
        /// triggers the fallback below.
        /// </summary>
        public IPicture CurrentPicture
        {
            get
            {
                return _currentPicture;
            }
            set
            {
                // Listeners on the outgoing picture are removed before the renderer closes it, so
                // no handler fires for a picture that is being torn down.
                if (_currentPicture != null)
                {
                    // About to close picture.
                    RemoveListeners();
                    View.Renderer.OnDisplayedPictureClose();
                }

                // The per-picture edit flag is cleared before the new picture is stored, so the
                // first edit on the new picture is counted.
                ResetAnalytics();

                _currentPicture = value;
                // Busy state is read from the renderer right after the switch; later changes
                // arrive through Renderer_PropertyChanged.
                IsBusy = View.Renderer.IsBusy;

                // Activity is read before any fallback assignment; the value later decides whether
                // the view's previous picture is cleared.
                bool wasActive = View.IsActive();
                // An active view that loses its picture falls back to a neighbour instead of going
                // blank. It prefers the previous picture, then the next, and goes back to the
                // library when the list is empty.
                if (View.IsActive() && _currentPicture == null)
                {
                    // MyContext is expected to be an IWindowModel here; its picture count decides
                    // between going back and picking a neighbour.
                    var wm = MyContext as IWindowModel;

                    if (wm.Pictures.Count == 0)
                    {
                        OnGoBackCommand(null);
                    }
                    else if (_prevPic != null)
                    {
                        // This assignment re-enters the setter, which recomputes the neighbours
                        // around the replacement picture.
                        CurrentPicture = _prevPic;
                    }
                    else if (_nextPic != null)
                    {
                        CurrentPicture = _nextPic;
                    }
                }
                else
                {
                    // In this walk each picture before the current one overwrites _prevPic, and
                    // the first picture after it becomes _nextPic. For the list A,B,C with B
                    // current, prev is A and next is C.
                    var wm = MyContext as IWindowModel;
                    // Both neighbours are cleared first. For a picture not in the list, every item
                    // is written to _prevPic in turn, so the last item wins and _nextPic stays
                    // null.
                    _prevPic = null;
                    _nextPic = null;
                    bool foundCurrentPic = false;
                    if (wm.Pictures != null)
                    {
                        foreach (IPicture p in wm.Pictures)
                        {
                            if (foundCurrentPic)
                            {
                                _nextPic = p;
                                break;
                            }
                            else if (p == _currentPicture)
                            {
                                foundCurrentPic = true;
                            }
                            else
                            {
                                _prevPic = p;
                            }
                        }
                    }
                }

                // Bindings hear of the new picture before it is loaded into the view and hooked.
                OnPropertyChanged("CurrentPicture");

                // An empty collection is published when no picture is set, so subscribers see the
                // selection cleared.
                ObservableCollection<IPicture> selectedPics = new ObservableCollection<IPicture>();

                if (_currentPicture != null)
                {
                    // A view that was not active may still show an earlier picture, so it is
                    // cleared before the new one loads.
                    if (!wasActive)
                    {
                        View.ClearPreviousPicture();
                    }

                    // When a slideshow stops, the renderer is already showing the slideshow
                    // picture, so _bSlideshowSetting skips reloading it.
                    if (!_bSlideshowSetting && _bShowingPicture)
                    {
                        View.LoadPicture(_currentPicture);
                    }

                    // Each switch to a picture counts one opened picture in analytics, fallback
                    // switches included.
                    NGAnalyticsSession.GetInstance().AddEvent(NGAnalyticsSession.EventType.PicturesOpened, true);

                    selectedPics.Add(_currentPicture);
                    UpdateCommands();
                    // Paired with the removal in RemoveListeners, which runs on the next switch
                    // and on Dispose. This handler reacts to perspective-stack, thumbnail and
                    // stack changes.
                    _currentPicture.PropertyChanged += pic_PropertyChanged;

                    // Recomputed for each new picture; pic_PropertyChanged recomputes it again
                    // when the picture's stacks change.
                    CanEditAnimation = GetCanEditAnimation();

                    // Reopening a picture while the animation editor is active rewires the frame
                    // and animation handlers and restarts the playhead at 0. RemoveListeners only
                    // unhooks them in this same mode.
                    if (PictureMode == PictureMode.EditAnimation && _bShowingPicture)
                    {
                        // The renderer enters animation mode before the frames are hooked and the
                        // playhead reset. The timeline is created here only if it does not exist
                        // yet, so it survives switching pictures inside the editor.
                        View.Renderer.Mode = NGPlayerMode.kAnimation;
                        if (TimelineView == null)
                        {
                            TimelineView = _container.Resolve<ITimelineView>();
                            TimelineView.ViewModel = this;
                            TimelineView.Renderer = View.Renderer;
                        }

                        foreach (var effect in _currentPicture.Animation.AnimationFrames)
                        {
                            effect.PropertyChanged += FX_PropertyChanged;
                        }

                        _currentPicture.Animation.PropertyChanged += Animation_PropertyChanged;
                        // The duration is recomputed from the new picture's frames before the
                        // playhead is reset, so the clamp and TotalTime match the new animation.
                        UpdateDuration();

                        PlayheadPosition = 0;
                        View.Renderer.CurrentAnimationTime = 0;

                        // Regeneration cancels any thumbnail run still going for the previous
                        // picture before rendering this one's.
                        GenerateThumbnails(true);
                    }

                    else if (PictureMode == PictureMode.DepthMapEditor && _bShowingPicture)
                    {
                        if (DepthMapEditorVM != null)
                        {
                            // The open depth editor follows the switch; nothing else about the
                            // editor is reset here.
                            DepthMapEditorVM.CurrentPicture = _currentPicture;
                        }
                    }

                    // Paired with the removal in RemoveListeners. GetNextOperation then picks a
                    // determinate operation, if there is one, for the progress bar.
                    _currentPicture.Operations.OperationStatuses.CollectionChanged += OperationStatuses_CollectionChanged;
                    GetNextOperation();
                }

                // Recomputed on every switch from the type of the window context.
                IsStandaloneWindow = MyContext is IAlbumWindowViewModel;

                object ctx = null;

                if (MyContext is IWindowModel)
                {
                    ctx = ((IWindowModel)MyContext).CurrentContext;
                }

                // Selection is broadcast only when this view model is the window's current
                // context, so a view in the background does not change the app-wide selection.
                if (ctx != null && ctx == this)
                {
                    EventAggregator.GetEvent<SelectedPicsChangedEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = selectedPics });
                }

                if (_currentPicture != null)
                {
                    // The filmstrip scroll runs last, after the selection has been published.
                    View.ShowPicInFilmstrip(_currentPicture);
                }
            }
        }

        /// <summary>
        /// Animation Thumbs
        /// </summary>
        public ObservableCollection<KeyValuePair<IAnimationFrame, string>> AnimationThumbs
        {
            get
            {
                return _AnimationThumbs;
            }

            set
            {
                if (_AnimationThumbs != value)
                {
                    _AnimationThumbs = value;
                    OnPropertyChanged("AnimationThumbs");
                }
            }
        }

        /// <summary>
        /// One entry per animation frame, pairing the frame with its thumbnail file path; an empty
        /// path marks a thumbnail still being rendered. GenerateThumbnails and the worker task
        /// replace the whole collection rather than editing it.
        /// </summary>
        private ObservableCollection<KeyValuePair<IAnimationFrame, string>> _AnimationThumbs = new ObservableCollection<KeyValuePair<IAnimationFrame, string>>();
        private bool _isBusy;
        /// <summary>
        /// Mirrors View.Renderer.IsBusy. Each real change re-evaluates the commands, which turns
        /// off the commit, cancel and reset commands while the renderer is busy.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }

            set
            {
                if (_isBusy != value)
                {
                    _isBusy = value;
                    OnPropertyChanged("IsBusy");
                    UpdateCommands();
                }
            }
        }

        /// <summary>
        /// Created in the constructor and fed through SetBaseProgress by GetNextOperation and
        /// RemoveListeners; the setter only notifies.
        /// </summary>
        private PictureProgress _CurrentProgress;
        public PictureProgress CurrentProgress
        {
            get
            {
                return _CurrentProgress;
            }
            set
            {
                if (_CurrentProgress != value)
                {
                    _CurrentProgress = value;
                    OnPropertyChanged("CurrentProgress");
                }
            }
        }

        /// <summary>
        /// True only while the current picture has a determinate operation to show; RemoveListeners
        /// and an empty status list set it false.
        /// </summary>
        private bool _ShowProgress;
        public bool ShowProgress
        {
            get
            {
                return _ShowProgress;
            }
            set
            {
                if (_ShowProgress != value)
                {
                    _ShowProgress = value;
                    OnPropertyChanged("ShowProgress");
                }
            }
        }

        private NGStereoMode _playerMode;
        /// <summary>
        /// The new mode is stored and sent to the view before analytics, mirroring or notification,
        /// so PlayerMode listeners see the view already switched. kOff records no analytics event.
        /// </summary>
        public NGStereoMode PlayerMode
        {
            get
            {
                return _playerMode;
            }
            set
            {
                if (_playerMode != value)
                {
                    var playerMode = value;

                    _playerMode = playerMode;
                    // The view receives the new mode through the property getter, which already
                    // returns the stored value.
                    View.SetViewMode(PlayerMode);

                    if (playerMode == NGStereoMode.kAnaglyph)
                    {
                        NGAnalyticsSession.GetInstance().AddEvent(NGAnalyticsSession.EventType.PictureOpenedInAnaglyph, true);
                    }
                    else if (playerMode == NGStereoMode.kSXS)
                    {
                        NGAnalyticsSession.GetInstance().AddEvent(NGAnalyticsSession.EventType.PictureOpenedIn3D, true);
                    }

                    // Modes are mirrored into the fullscreen view. _bSyncMode suppresses the
                    // mirror when fullscreen itself set the mode, which prevents the two views
                    // from echoing changes to each other.
                    if (_showingFullscreen && _fvm != null && !_bSyncMode)
                    {
                        _fvm.SyncPlayerModes(playerMode);
                    }

                    OnPropertyChanged("PlayerMode");
                }
            }
        }

        private IFullscreen3DViewModel _fvm;
        /// <summary>
        /// A view model opens the fullscreen state and null closes it. The callers in this class
        /// call CloseView on the old one before clearing this property.
        /// </summary>
        public IFullscreen3DViewModel FullscreenVM
        {
            get
            {
                return _fvm;
            }
            set
            {
                if (_fvm != value)
                {
                    // The old fullscreen view model is disposed only when it is cleared, not when
                    // it is replaced by another.
                    if (value == null && _fvm != null)
                    {
                        // free up resources in mem cache
                        (_fvm as IDisposable).Dispose();
                    }

                    _fvm = value;
                    // ShowingFullscreen always follows whether a fullscreen view model exists.
                    ShowingFullscreen = _fvm != null;
                    OnPropertyChanged("FullscreenVM");

                    if (_fvm == null)
                    {
                        // Only force GC when fullscreen View is closed
                        GC.Collect();
                    }
                }
            }
        }

        private bool _isStandaloneWindow;
        /// <summary>
        /// Recomputed by the CurrentPicture setter; true when the window context is an album window
        /// view model.
        /// </summary>
        public bool IsStandaloneWindow
        {
            get
            {
                return _isStandaloneWindow;
            }
            set
            {
                if (_isStandaloneWindow != value)
                {
                    _isStandaloneWindow = value;
                    OnPropertyChanged("IsStandaloneWindow");
                }
            }
        }

        private bool _showingFilmstrip;
        /// <summary>
        /// Each real change publishes UpdateViewEvent for this window context. OnShowFilmstripEvent
        /// is the caller in this class.
        /// </summary>
        public bool ShowingFilmstrip
        {
            get
            {
                return _showingFilmstrip;
            }
            set
            {
                if (_showingFilmstrip != value)
                {
                    _showingFilmstrip = value;
                    OnPropertyChanged("ShowingFilmstrip");

                    // Call update view.
                    EventAggregator.GetEvent<UpdateViewEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext });
                }
            }
        }

        /// <summary>
        /// Only notifies; nothing else in this class reads it.
        /// </summary>
        public int ZoomHeight
        {
            get
            {
                return _zoomHeight;
            }
            set
            {
                if (_zoomHeight != value)
                {
                    _zoomHeight = value;
                    OnPropertyChanged("ZoomHeight");
                }
            }
        }

        private bool _showingFullscreen;
        /// <summary>
        /// Written by the FullscreenVM setter to follow whether a fullscreen view model exists.
        /// Go-back, EDOF, baseline and mode changes check it to route work to fullscreen.
        /// </summary>
        public bool ShowingFullscreen
        {
            get
            {
                return _showingFullscreen;
            }
            set
            {
                if (_showingFullscreen != value)
                {
                    _showingFullscreen = value;
                    OnPropertyChanged("ShowingFullscreen");
                }
            }
        }

        private int _fullscreenScreen = -1;
        /// <summary>
        /// A screen index set here before the first fullscreen open is used instead of detecting
        /// the shell window's screen.
        /// </summary>
        public int FullscreenScreen
        {
            get
            {
                return _fullscreenScreen;
            }
            set
            {
                if (_fullscreenScreen != value)
                {
                    _fullscreenScreen = value;
                    OnPropertyChanged("FullscreenScreen");
                }
            }
        }

        private PictureMode _pictureMode;
        /// <summary>
        /// Every real change recomputes the DepthFX overlays, so leaving DepthFX hides them. A
        /// return to Normal also publishes SetModalStateEvent with false; the toggle handlers
        /// publish the matching true on entry.
        /// </summary>
        public PictureMode PictureMode
        {
            get
            {
                return _pictureMode;
            }
            set
            {
                if (_pictureMode != value)
                {
                    _pictureMode = value;
                    OnPropertyChanged("PictureMode");

                    if (_pictureMode == PictureMode.Normal)
                    {
                        EventAggregator.GetEvent<SetModalStateEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = false });
                    }

                    CalcDfxOverlay();
                }
            }
        }

        /// <summary>
        /// Opaque payload from the last depth-picker request, handed back unchanged with each
        /// picked depth.
        /// </summary>
        private object _depthPickerContext;
        private PickerMode _pickerMode;
        /// <summary>
        /// Each real change publishes DOFSlidingEvent, true for any picker mode and false for None.
        /// The callers switch the view's picking state separately.
        /// </summary>
        public PickerMode DepthPickerMode
        {
            get
            {
                return _pickerMode;
            }
            set
            {
                if (_pickerMode != value)
                {
                    _pickerMode = value;
                    OnPropertyChanged("DepthPickerMode");

                    // Force DOF updates if needed.
                    if (_pickerMode != PickerMode.None)
                    {
                        EventAggregator.GetEvent<DOFSlidingEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = true });
                    }
                    else
                    {
                        EventAggregator.GetEvent<DOFSlidingEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = false });
                    }
                }
            }
        }

        private DepthMode _PictureDepthMode = DepthMode.Mm;
        /// <summary>
        /// Starts at Mm; the setter only stores and notifies.
        /// </summary>
        public DepthMode PictureDepthMode
        {
            get
            {
                return _PictureDepthMode;
            }
            set
            {
                if (_PictureDepthMode != value)
                {
                    _PictureDepthMode = value;
                    OnPropertyChanged("PictureDepthMode");
                }
            }
        }

        /// <summary>
        /// Looping Animation
        /// </summary>
        private bool _LoopAnimation;
        /// <summary>
        /// Read by PlaybackTimer_Tick when playback reaches the end: true restarts from 0, false
        /// stops at the end.
        /// </summary>
        public bool LoopAnimation
        {
            get
            {
                return _LoopAnimation;
            }
            set
            {
                if (_LoopAnimation != value)
                {
                    _LoopAnimation = value;
                    OnPropertyChanged("LoopAnimation");
                }
            }
        }

        /// <summary>
        /// Moved to next picture
        /// </summary>
        private bool _MoveToNextPicture;
        /// <summary>
        /// Written only by the two toggle commands, and turning it on clears LoopAnimation. Nothing
        /// else in this class reads it.
        /// </summary>
        public bool MoveToNextPicture
        {
            get
            {
                return _MoveToNextPicture;
            }
            set
            {
                if (_MoveToNextPicture != value)
                {
                    _MoveToNextPicture = value;
                    OnPropertyChanged("MoveToNextPicture");
                }
            }
        }

        private bool _CanUnreject;
        /// <summary>
        /// Derived by EvalCanUnreject from the parent context's filter each time ParentContext is
        /// set.
        /// </summary>
        public bool CanUnreject
        {
            get
            {
                return _CanUnreject;
            }
            set
            {
                if (_CanUnreject != value)
                {
                    _CanUnreject = value;
                    OnPropertyChanged("CanUnreject");
                }
            }
        }

        private bool _ShowCaption;
        /// <summary>
        /// Toggled by CaptionCommand, which is always enabled.
        /// </summary>
        public bool ShowCaption
        {
            get
            {
                return _ShowCaption;
            }
            set
            {
                if (_ShowCaption != value)
                {
                    _ShowCaption = value;
                    OnPropertyChanged("ShowCaption");
                }
            }
        }

        private bool _ShowSharePicker;
        /// <summary>
        /// Toggled by SharePickerCommand and closed when a share type is chosen in
        /// OnSharePicCommand.
        /// </summary>
        public bool ShowSharePicker
        {
            get
            {
                return _ShowSharePicker;
            }
            set
            {
                if (_ShowSharePicker != value)
                {
                    _ShowSharePicker = value;
                    OnPropertyChanged("ShowSharePicker");
                }
            }
        }

        private IRadialOverlayView _RadialView;

        /// <summary>
        /// Created lazily by CalcDfxOverlay for shape masks, with its drag handlers hooked;
        /// DisconnectRadialOverlay unhooks, disposes and clears it. SizeUpdated refreshes it after
        /// a resize.
        /// </summary>
        public IRadialOverlayView RadialView
        {
            get
            {
                return _RadialView;
            }
            set
            {
                if (_RadialView != value)
                {
                    _RadialView = value;
                    OnPropertyChanged("RadialView");
                }
            }
        }

        private IImageInsOverlayView _ImageInsView;

        /// <summary>
        /// Same lifecycle as RadialView, for image-insert effects.
        /// </summary>
        public IImageInsOverlayView ImageInsView
        {
            get
            {
                return _ImageInsView;
            }
            set
            {
                if (_ImageInsView != value)
                {
                    _ImageInsView = value;
                    OnPropertyChanged("ImageInsView");
                }
            }
        }

        private DfxDisplayMode _DfxOverlayDisplayMode;
        /// <summary>
        /// Changed by the overlay-mode command and the output-mode toggle. Each real change pushes
        /// the matching output mode to the renderer.
        /// </summary>
        public DfxDisplayMode DfxOverlayDisplayMode
        {
            get
            {
                return _DfxOverlayDisplayMode;
            }
            set
            {
                if (_DfxOverlayDisplayMode != value)
                {
                    _DfxOverlayDisplayMode = value;
                    OnPropertyChanged("DfxOverlayDisplayMode");

                    UpdateDfxOutputMode();
                }
            }
        }

        private bool _ShowDfxOverlay;
        /// <summary>
        /// Computed by CalcDfxOverlay: true only in DepthFX mode with a mask or insert overlay to
        /// show.
        /// </summary>
        public bool ShowDfxOverlay
        {
            get
            {
                return _ShowDfxOverlay;

            }
            set
            {
                if (_ShowDfxOverlay != value)
                {
                    _ShowDfxOverlay = value;
                    OnPropertyChanged("ShowDfxOverlay");
                }
            }
        }

        private bool _ShowDfxMaskOverlay;
        /// <summary>
        /// True when radial mask data is held; set by CalcDfxOverlay.
        /// </summary>
        public bool ShowDfxMaskOverlay
        {
            get
            {
                return _ShowDfxMaskOverlay;
            }
            set
            {
                if (_ShowDfxMaskOverlay != value)
                {
                    _ShowDfxMaskOverlay = value;
                    OnPropertyChanged("ShowDfxMaskOverlay");
                }
            }
        }

        private bool _ShowDfxImageInsOverlay;
        /// <summary>
        /// True when image-insert data is held; set by CalcDfxOverlay.
        /// </summary>
        public bool ShowDfxImageInsOverlay
        {
            get
            {
                return _ShowDfxImageInsOverlay;
            }
            set
            {
                if (_ShowDfxImageInsOverlay != value)
                {
                    _ShowDfxImageInsOverlay = value;
                    OnPropertyChanged("ShowDfxImageInsOverlay");
                }
            }
        }

        private bool _CanEditAnimation;
        /// <summary>
        /// Set from GetCanEditAnimation on each picture switch and whenever the picture's stacks
        /// change.
        /// </summary>
        public bool CanEditAnimation
        {
            get
            {
                return _CanEditAnimation;
            }
            set
            {
                if (_CanEditAnimation != value)
                {
                    _CanEditAnimation = value;
                    OnPropertyChanged("CanEditAnimation");
                }
            }
        }

        private TimeSpan _totalTime;
        /// <summary>
        /// TimeSpan form of the cached animation length, written by UpdateDuration whenever it sums
        /// the frame lengths.
        /// </summary>
        public TimeSpan TotalTime
        {
            get
            {
                return _totalTime;
            }
            set
            {
                if (_totalTime != value)
                {
                    _totalTime = value;
                    OnPropertyChanged("TotalTime");
                }
            }
        }

        /// <summary>
        /// Drives playhead updates during playback and slideshows. Ticks are queued at Render
        /// priority, ahead of input and background work on the dispatcher.
        /// </summary>
        private DispatcherTimer _playbackTimer = new DispatcherTimer(DispatcherPriority.Render);

        private bool _IsPlayingSlideshow;
        /// <summary>
        /// Written by OnToggleSlideshowCommand. Renderer_PropertyChanged runs that toggle's stop
        /// path when the renderer reports its slideshow has ended.
        /// </summary>
        public bool IsPlayingSlideshow
        {
            get
            {
                return _IsPlayingSlideshow;
            }
            set
            {
                if (_IsPlayingSlideshow != value)
                {
                    _IsPlayingSlideshow = value;
                    OnPropertyChanged("IsPlayingSlideshow");

                }
            }
        }

        private bool _isPlaying;
        /// <summary>
        /// Written by OnTogglePlaybackCommand. PlaybackTimer_Tick checks it before handling the end
        /// of the animation.
        /// </summary>
        public bool IsPlaying
        {
            get
            {
                return _isPlaying;
            }
            set
            {
                if (_isPlaying != value)
                {
                    _isPlaying = value;
                    OnPropertyChanged("IsPlaying");
                }
            }
        }

        private ObservableCollection<string> _selectedEffects = new ObservableCollection<string>();
        /// <summary>
        /// Effect names shown for the selection: the current frame's one name, or the distinct
        /// names of several selected frames.
        /// </summary>
        public ObservableCollection<string> SelectedEffects
        {
            get
            {
                return _selectedEffects;
            }
            set
            {
                if (_selectedEffects != value)
                {
                    _selectedEffects = value;
                    OnPropertyChanged("SelectedEffects");
                }
            }
        }

        private ObservableCollection<IAnimationFrame> _selectedItems = new ObservableCollection<IAnimationFrame>();
        /// <summary>
        /// Frames chosen in the timeline. The delete command overwrites it with the single frame
        /// being deleted.
        /// </summary>
        public ObservableCollection<IAnimationFrame> SelectedItems
        {
            get
            {
                return _selectedItems;
            }
            set
            {
                if (_selectedItems != value)
                {
                    _selectedItems = value;
                    OnPropertyChanged("SelectedItems");
                }
            }
        }

        private float _AnimationDuration;
        /// <summary>
        /// UpdateDuration writes the backing field directly, so a recomputed length is announced
        /// through TotalTime, not through this property. PlayheadPosition and the playback toggles
        /// clamp and rewind against the backing field.
        /// </summary>
        public float AnimationDuration
        {
            get
            {
                return _AnimationDuration;
            }
            set
            {
                if (_AnimationDuration != value)
                {
                    _AnimationDuration = value;
                    OnPropertyChanged("AnimationDuration");
                }
            }
        }

        private float _playheadPosition;
        /// <summary>
        /// The setter is the path for user seeks: it clamps, notifies, and recomputes IsOnKeyframe
        /// and the current frame. The playback timer writes the backing field instead, so ticks
        /// skip the keyframe work.
        /// </summary>
        public float PlayheadPosition
        {
            get
            {
                return _playheadPosition;
            }
            set
            {
                // Without a picture or an animation the playhead is pinned to 0.
                if (_currentPicture != null && _currentPicture.Animation != null)
                {
                    // The playhead is clamped to [0, AnimationDuration]. With a duration of 4, a
                    // value of 5 gives 4 and a value of -1 gives 0.
                    _playheadPosition = value > _AnimationDuration ? _AnimationDuration : value < 0 ? 0 : value;
                    OnPropertyChanged("PlayheadPosition");
                    CheckIsOnKeyframe();
                    UpdateCurrentFrame();
                }
                else
                {
                    _playheadPosition = 0;
                    OnPropertyChanged("PlayheadPosition");
                }
            }
        }

        /// <summary>
        /// The setter notifies on every assignment, even of the same frame, and in the animation
        /// editor also seeks the timeline to it. UpdateCurrentFrame writes the field directly, so
        /// moving the playhead does not trigger a seek.
        /// </summary>
        public IAnimationFrame CurrentFrame
        {
            get
            {
                return _currentFrame;
            }
            set
            {
                _currentFrame = value;
                OnPropertyChanged("CurrentFrame");

                if (PictureMode == PictureMode.EditAnimation && TimelineView != null)
                {
                    TimelineView.SeekToKeyframe(_currentFrame);
                    UpdateSelectedEffects();
                }
            }
        }

        /// <summary>
        /// Starts as the placeholder thumbnail path; CanPreviousKeyframeCommand compares against
        /// this exact path.
        /// </summary>
        private string _previousFrame = "pack://application:,,,/Images/missingthumbnail.png";
        public string PreviousFrame
        {
            get
            {
                return _previousFrame;
            }
            set
            {
                _previousFrame = value;
                OnPropertyChanged("PreviousFrame");
            }
        }

        private string _nextFrame = "pack://application:,,,/Images/missingthumbnail.png";

        /// <summary>
        /// Same placeholder rule as PreviousFrame, checked by CanNextKeyframeCommand.
        /// </summary>
        public string NextFrame
        {
            get
            {
                return _nextFrame;
            }
            set
            {
                _nextFrame = value;
                OnPropertyChanged("NextFrame");
            }
        }

        private bool _isOnKeyframe;
        /// <summary>
        /// Recomputed by CheckIsOnKeyframe. The modify command is enabled only while this is true,
        /// so its CanExecute is re-raised on each change.
        /// </summary>
        public bool IsOnKeyframe
        {
            get
            {
                return _isOnKeyframe;
            }
            set
            {
                if (_isOnKeyframe != value)
                {
                    _isOnKeyframe = value;
                    OnPropertyChanged("IsOnKeyframe");
                    ModifyKeyframeCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Constructor for PictureViewModel
        /// </summary>
        /// <param name="eventAggr"></param>
        /// <param name="regMgr"></param>
        /// <param name="view"></param>
        /// <param name="eventProvider"></param>
        /// <param name="appModel"></param>
        /// <param name="container"></param>
        public PictureViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IPictureView view, IAppModel appModel, ILibraryProvider eventProvider, IUnityContainer container, IDepthFXSessionInfo depthFXSessionInfo)
            : base(eventAggr, regMgr)
        {
            // Dependencies are stored first. The view gets its ViewModel reference before the
            // renderer is hooked, and CurrentProgress exists before any picture can report
            // progress.
            _appModel = appModel;
            _libraryProvider = eventProvider;
            _container = container;
            _depthFXSessionInfo = depthFXSessionInfo;
            CurrentProgress = new PictureProgress();

            View = view;
            View.ViewModel = this;

            // Renderer notifications drive readiness, busy state, slideshow end and the current
            // slideshow picture; Dispose removes this handler.
            View.Renderer.PropertyChanged += Renderer_PropertyChanged;
            // Initial quality comes from the app model; RenderQualityUpdateEvent changes it later.
            View.Renderer.Quality = _appModel.ViewerQuality;
            _appModel.PropertyChanged += _appModel_PropertyChanged;
            UpdatePictureStartMode();

            // Commands built with one delegate have no CanExecute predicate. The others are
            // re-evaluated through UpdateCommands or their own RaiseCanExecuteChanged calls.
            GoBackCommand = new AppCommand<object>(OnGoBackCommand, CanGoBackCommand);
            RotateCommand = new AppCommand<object>(OnRotateCommand);
            RejectCommand = new AppCommand<object>(OnRejectCommand);
            SharePicsCommand = new AppCommand<object>(OnSharePicCommand);
            ShowFiltersCommand = new AppCommand<object>(OnShowFiltersCommand);
            Show3DCommand = new AppCommand<object>(OnShow3DCommand);
            ShowEDOFCommand = new AppCommand<object>(OnShowEDOFCommand, CanShowEDOFCommand);
            CaptionCommand = new AppCommand<object>(OnCaptionCommand, CanCaptionCommand);
            SharePickerCommand = new AppCommand<object>(OnSharePickerCommand, CanSharePickerCommand);
            UpdateSelectionCommand = new AppCommand<object>(OnUpdateSelectionCommand);
            TogglePlaybackCommand = new AppCommand<object>(OnTogglePlaybackCommand);
            ToggleSlideshowCommand = new AppCommand<object>(OnToggleSlideshowCommand);
            InsertKeyframeCommand = new AppCommand<object>(OnInsertKeyframeCommand);
            ModifyKeyframeCommand = new AppCommand<object>(OnModifyKeyframeCommand, CanModifyKeyframeCommand);
            DeleteKeyframeCommand = new AppCommand<object>(OnDeleteKeyframeCommand);
            SetEffectCommand = new AppCommand<object>(OnSetEffectCommand);
            SeekToKeyframeCommand = new AppCommand<object>(OnSeekToKeyframeCommand);
            PreviousKeyframeCommand = new AppCommand<object>(OnPreviousKeyframeCommand, CanPreviousKeyframeCommand);
            NextKeyframeCommand = new AppCommand<object>(OnNextKeyframeCommand, CanNextKeyframeCommand);
            ToggleLoopAnimationCommand = new AppCommand<object>(OnToggleLoopAnimationCommand, CanToggleLoopAnimationCommand);
            ToggleMoveToNextPictureCommand = new AppCommand<object>(OnToggleMoveToNextPictureCommand, CanToggleMoveToNextPictureCommand);
            ResetAnimationCommand = new AppCommand<object>(OnResetAnimationCommand);
            CommitCropCommand = new AppCommand<object>(OnCommitCropCommand, CanCommitCropCommand);
            CancelCropCommand = new AppCommand<object>(OnCancelCropCommand, CanCancelCropCommand);
            ResetCropCommand = new AppCommand<object>(OnResetCropCommand, CanResetCropCommand);
            CommitDepthEditCommand = new AppCommand<object>(OnCommitDepthEditCommand, CanCommitDepthEditCommand);
            CancelDepthEditCommand = new AppCommand<object>(OnCancelDepthEditCommand, CanCancelDepthEditCommand);
            ResetDepthEditCommand = new AppCommand<object>(OnResetDepthEditCommand, CanResetDepthEditCommand);
            CommitColorPickerCommand = new AppCommand<object>(OnCommitColorPickerCommand, CanCommitColorPickerCommand);
            CancelColorPickerCommand = new AppCommand<object>(OnCancelColorPickerCommand, CanCancelColorPickerCommand);
            DfxOverlayModeCommand = new AppCommand<object>(OnDfxOverlayModeCommand, CanDfxOverlayModeCommand);

            // Every subscription delivers on the UI thread. Passing false for
            // keepSubscriberReferenceAlive makes Prism hold this instance weakly, so the
            // aggregator alone does not keep it alive. Most handlers then ignore events whose
            // context is not this window.
            EventAggregator.GetEvent<ShowFilmstripEvent>().Subscribe(this.OnShowFilmstripEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<NextPictureEvent>().Subscribe(this.OnNextPictureEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<PrevPictureEvent>().Subscribe(this.OnPrevPictureEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<RejectPicturesEvent>().Subscribe(this.OnRejectPictureEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<UnRejectPicturesEvent>().Subscribe(this.OnUnRejectPicturesEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<PicturesRejectedEvent>().Subscribe(this.OnRejectPicturesEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<PictureDeletedEvent>().Subscribe(this.OnPictureDeletedEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<DeletePicturesEvent>().Subscribe(this.OnPicturesDeletedEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<SelectPicEvent>().Subscribe(this.OnSelectPicEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ShowDepthMapEvent>().Subscribe(this.OnShowDepthMapEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ChangeStereoBaselineEvent>().Subscribe(this.OnChangeStereoBaselineEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ToggleAutoPlayEvent>().Subscribe(this.OnToggleAutoPlayEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ShowFullscreenEvent>().Subscribe(this.OnShowFullscreenEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<Show3DEvent>().Subscribe(this.OnShow3DEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ToggleCropEvent>().Subscribe(this.OnToggleCropEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ToggleDepthMapEditorEvent>().Subscribe(this.OnToggleDepthMapEditorEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ToggleColorPickerEvent>().Subscribe(this.OnToggleColorPickerEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ToggleDepthPickerEvent>().Subscribe(this.OnToggleDepthPickerEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<StartPicturePreviewModeEvent>().Subscribe(this.OnStartPicturePreviewModeEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<StopPicturePreviewModeEvent>().Subscribe(this.OnStopPicturePreviewModeEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ShowAnimationEditorEvent>().Subscribe(this.OnShowAnimationEditorEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<SetDepthMapEditorModeEvent>().Subscribe(this.OnSetDepthMapEditorModeEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<SetDepthFXModeEvent>().Subscribe(this.OnSetDepthFXModeEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<SetCropStateEvent>().Subscribe(this.OnSetCropStateEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ColorProfileChangedEvent>().Subscribe(this.OnColorProfileChangedEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ApplyEffectEvent>().Subscribe(this.OnApplyEffectEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<RenderQualityUpdateEvent>().Subscribe(this.OnRenderQualityUpdateEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ShowEDOFEvent>().Subscribe(this.OnShowEDOFEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ToggleZoomPickerEvent>().Subscribe(this.OnToggleZoomPickerEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<SetDepthModeEvent>().Subscribe(this.OnSetDepthModeEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<DfxUpdateSelectionsEvent>().Subscribe(this.OnDfxUpdateSelectionsEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ToggleOutputModeEvent>().Subscribe(this.OnToggleOutputModeEvent, ThreadOption.UIThread, false);

            _updateThumbTimer.Tick += _updateThumbTimer_Tick;
            // The thumbnail timer waits 1 s after navigation; the playback timer samples every 100
            // ms at Render priority.
            _updateThumbTimer.Interval = new TimeSpan(0, 0, 1);
            _playbackTimer.Tick += PlaybackTimer_Tick;
            _playbackTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
        }

        /// <summary>
        /// OnDispose
        /// </summary>
        /// <param name="disposing"></param>
        public override void Dispose(bool disposing)
        {
            // The base class is disposed first; the rest runs only for an explicit dispose.
            base.Dispose(disposing);
            if (disposing)
            {
                // Renderer and app-model handlers are detached before the view is disposed, so no
                // handler runs against a disposed view.
                _playbackTimer.Stop();
                // Both timers stop before handlers are removed, so no tick runs during teardown.
                _updateThumbTimer.Stop();
                View.Renderer.PropertyChanged -= Renderer_PropertyChanged;
                _appModel.PropertyChanged -= _appModel_PropertyChanged;
                RemoveListeners();
                if (View != null)
                {
                    (View as IDisposable).Dispose();
                }
            }
        }

        /// <summary>
        /// Called after the view's size changes so open DepthFX overlays redraw. It does nothing
        /// when neither overlay exists.
        /// </summary>
        public void SizeUpdated()
        {
            if (RadialView != null)
            {
                RadialView.RefreshOverlay();
            }

            if (ImageInsView != null)
            {
                ImageInsView.RefreshOverlay();
            }
        }

        /// <summary>
        /// Publishes the depth sampled at the picked point with the request's payload, the picker
        /// mode and the current picture mode. Picker state is not changed here; it stays on until
        /// toggled.
        /// </summary>
        public void SetDepthPicker(float depthPt)
        {
            EventAggregator.GetEvent<PickedDepthEvent>().Publish(new AlsarelUIDepthPickerEventArgs { Context = MyContext, Payload = _depthPickerContext, DepthMode = DepthPickerMode, PickerDepth = depthPt, PictureMode = _pictureMode });
        }

        /// <summary>
        /// A valid wbi needs a current picture, since the remembered values are read from its view
        /// parameters. An invalid wbi is ignored.
        /// </summary>
        public void UpdateWhiteBalance(NGWhiteBalanceInfo wbi)
        {
            // The previous white-balance values are broadcast before they are overwritten by the
            // custom values picked here.
            if (wbi.IsValid)
            {
                EventAggregator.GetEvent<RememberWBInfoEvent>().Publish(new AlsarelUIWhiteBalanceEventArgs
                {
                    Context = MyContext,
                    Payload = wbi,
                    WBMode = _currentPicture.ViewParameters.whiteBalanceMode,
                    Temperature = _currentPicture.ViewParameters.temperature,
                    Tint = _currentPicture.ViewParameters.tint
                });

                SetWhiteBalanceInfo(NGWhiteBalanceMode.Custom, wbi.temperature, wbi.tint);
            }
        }

        /// <summary>
        /// newContext must be an IWindowModel, because the colour-profile check reads it through
        /// that cast.
        /// </summary>
        public void SetContext(object newContext)
        {
            MyContext = newContext;

            // The window's colour profile is applied only when one is set.
            if (!string.IsNullOrWhiteSpace((MyContext as IWindowModel).ColorProfile))
            {
                View.SetColorProfile((MyContext as IWindowModel).ColorProfile);
            }
        }
        /// <summary>
        /// Leaves the current state exactly as the back command would, including closing fullscreen
        /// first.
        /// </summary>
        public void ExitMode()
        {
            OnGoBackCommand(null);
        }

        private bool _bSyncMode;
        /// <summary>
        /// Sets the mode without mirroring it back into the fullscreen view.
        /// </summary>
        public void SyncPlayerModes(NGStereoMode playerMode)
        {
            // The flag is true only while this assignment runs, so a mode that came from
            // fullscreen is not pushed back to it.
            _bSyncMode = true;
            PlayerMode = playerMode;
            _bSyncMode = false;
        }

        #region Change picture

        /// <summary>
        /// Gates work that needs a displayed picture: loading in the CurrentPicture setter,
        /// timeline creation, animation-editor setup and thumbnail generation. ShowPicture sets it
        /// and ClosePicture clears it.
        /// </summary>
        private bool _bShowingPicture;
        public bool IsShowingPicture
        {
            get
            {
                return _bShowingPicture;
            }
            private set
            {
                _bShowingPicture = value;
            }
        }

        /// <summary>
        /// Show picture
        /// </summary>
        /// <param name="pic"></param>
        public void ShowPicture(IPicture pic)
        {
            // The flag is set before the assignment so the setter loads the picture into the view.
            _bShowingPicture = true;
            CurrentPicture = pic;
        }

        /// <summary>
        /// Close picture
        /// </summary>
        public void ClosePicture()
        {
            // Only the renderer's picture is closed; CurrentPicture and its listeners stay until
            // the next switch or Dispose.
            _bShowingPicture = false;
            View.Renderer.OnDisplayedPictureClose();
        }

        /// <summary>
        /// Enter preview mode, when moving a slider around
        /// </summary>
        public void EnterPreviewMode()
        {
            // SetWhiteBalanceInfo wraps its live update in this pair, and the preview-mode events
            // from other windows call it too.
            View.EnterPreviewMode();
        }

        /// <summary>
        /// Exit preview mode, when releasing a slider
        /// </summary>
        public void ExitPreviewMode()
        {
            View.ExitPreviewMode();
        }

        /// <summary>
        /// Enter CPU preview mode
        /// </summary>
        public void EnterCpuPreviewMode()
        {
            View.EnterCpuPreviewMode();
        }

        /// <summary>
        /// Exit CPU preview mode
        /// </summary>
        public void ExitCpuPreviewMode()
        {
            View.ExitCpuPreviewMode();
        }

        /// <summary>
        /// Enter preview mode for DepthFX
        /// </summary>
        public void EnterVirtualCameraPreviewMode()
        {
            View.EnterVirtualCameraPreviewMode();
        }

        /// <summary>
        /// Exit preview mode for DepthFX
        /// </summary>
        public void ExitVirtualCameraPreviewMode()
        {
            View.ExitVirtualCameraPreviewMode();
        }

        /// <summary>
        /// These four forward to the view, which applies or persists view parameters;
        /// SetWhiteBalanceInfo uses the update and save pair.
        /// </summary>
        public void UpdateViewProperties(IViewParameters viewProps)
        {
            View.UpdateViewProperties(viewProps);
        }

        public void UpdateViewProperty(SetViewParameterPropertyDelegate setPropertyOnViewParameters)
        {
            View.UpdateViewProperty(setPropertyOnViewParameters);
        }

        public void SaveViewProperties(IList<SetViewParameterPropertyDelegate> props)
        {
            View.SaveViewProperties(props);
        }

        public void RevertToOriginal()
        {
            View.RevertToOriginal();
        }

        /// <summary>
        /// Enter DFXAdjusting mode - a requirement for changing FX containers
        /// </summary>
        public void BeginDfxAdjusting()
        {
            // DepthFX container changes are meant to sit between this and EndDfxAdjusting.
            View.Renderer.BeginDfxAdjusting();
        }

        /// <summary>
        /// Exit DFXAdjusting mode - a requirement for changing FX containers
        /// </summary>
        public void EndDfxAdjusting()
        {
            View.Renderer.EndDfxAdjusting();
        }

        /// <summary>
        /// Add or disable the filter in the given container
        /// </summary>
        public void SoloData(int containerIndex, IDepthFxData filter)
        {
            // ExitDepthFxMode passes -1 and null here to clear the renderer's solo filter.
            View.Renderer.SetDfxSolo(containerIndex, filter);
        }

        private bool GetCanEditAnimation()
        {
            // Without a picture, animation editing stays off.
            var can = false;
            if (_currentPicture != null)
            {
                // Animation editing is allowed for read-only pictures or pictures with a warp
                // stack.
                can = _currentPicture.IsReadOnly || _currentPicture.HasWarpStack;
            }
            return can;
        }

        #endregion

        #region Edit animation

        /// <summary>
        /// The position arrives as a double and is passed boxed; OnInsertKeyframeCommand unboxes it
        /// as a double, while a null argument there would mean the playhead.
        /// </summary>
        public void AddKeyframe(double timelinePositionSeconds)
        {
            OnInsertKeyframeCommand(timelinePositionSeconds);
        }

        public void DeleteCurrentKeyframe()
        {
            // Nothing happens when no frame is current.
            if (_currentFrame != null)
            {
                OnDeleteKeyframeCommand(_currentFrame);
            }
        }

        /// <summary>
        /// Call in ANY change to any keyframe (move, add, delete, etc)
        /// </summary>
        public void UpdateAnimation()
        {
            // Persisting runs before the player reload.
            UpdateAnimationTranslation();
            UpdatePlayerAnimation();

            // The analytics event fires once per opened picture; ResetAnalytics clears the flag
            // whenever the picture changes.
            if (_editedAnimation == false)
            {
                NGAnalyticsSession.GetInstance().AddEvent(NGAnalyticsSession.EventType.AnimationsEdited, true, 1);
            }

            _editedAnimation = true;
        }

        /// <summary>
        /// Start animation play back
        /// </summary>
        public void StartAnimation()
        {
            // This is a toggle, so calling it while the animation plays pauses it.
            OnTogglePlaybackCommand(null);
        }
        #endregion Edit animation

        // Just some control pass throughs.
        #region Fullscreen mouse event wrappers

        public void MouseUp(double normX, double normY)
        {
            // These wrappers forward pointer input to the fullscreen view model and do nothing
            // when it is absent.
            if (_fvm != null)
            {
                _fvm.MouseUp(normX, normY);
            }
        }

        public void MouseDown(double normX, double normY)
        {
            if (_fvm != null)
            {
                _fvm.MouseDown(normX, normY);
            }
        }

        public void MouseMove(double normX, double normY)
        {
            if (_fvm != null)
            {
                _fvm.MouseMove(normX, normY);
            }
        }

        public void MouseDrag(double normX, double normY)
        {
            if (_fvm != null)
            {
                _fvm.MouseDrag(normX, normY);
            }
        }

        public void MouseWheel(double normX, double normY, double delta)
        {
            if (_fvm != null)
            {
                _fvm.MouseWheel(normX, normY, delta);
            }
        }

        public void MousePan(double normX, double normY)
        {
            if (_fvm != null)
            {
                _fvm.MousePan(normX, normY);
            }
        }

        #endregion Fullscreen mouse event wrappers

        #region Command handlers

        /// <summary>
        /// Each call unwinds one level. Fullscreen is closed first. In Normal, animation-edit or
        /// DepthFX mode, any playback or slideshow stops, and then either depth picking ends or,
        /// with no picker, DepthFX is left and GoBackEvent is published. The other modes cancel
        /// their own tool.
        /// </summary>
        private void OnGoBackCommand(object arg)
        {
            if (_showingFullscreen)
            {
                // Just close the fullscreen.
                if (_fvm != null)
                {
                    _fvm.CloseView();
                    FullscreenVM = null;
                }
                return;
            }
            else
            {
                // These three modes share the path that can leave the viewer; in animation-edit
                // mode the editor itself stays open and only GoBackEvent goes out.
                if (PictureMode == PictureMode.Normal || PictureMode == PictureMode.EditAnimation || PictureMode == PictureMode.DepthFX)
                {
                    if (IsPlayingSlideshow)
                    {
                        // Stopping playback does not end this path; the go-back below still runs.
                        OnToggleSlideshowCommand(null);
                    }
                    else if (IsPlaying)
                    {
                        OnTogglePlaybackCommand(null);
                    }

                    if (DepthPickerMode == PickerMode.None)
                    {
                        if (PictureMode == PictureMode.DepthFX)
                        {
                            // DepthFX is left and the mode set to Normal before GoBackEvent, so
                            // the renderer is out of DepthFX when the viewer closes.
                            ExitDepthFxMode(PictureMode.Normal);
                        }

                        EventAggregator.GetEvent<GoBackEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = CurrentPicture });
                    }
                    else
                    {
                        // With a picker active, back only ends picking and keeps the current mode.
                        ExitDepthPicking();
                    }
                }
                else if (PictureMode == PictureMode.Crop)
                {
                    OnCancelCropCommand(null);
                }
                else if (PictureMode == PictureMode.ColorPicker)
                {
                    OnCancelColorPickerCommand(null);
                }
                else if (PictureMode == PictureMode.ZoomPicker)
                {
                    // Toggling out of ZoomPicker returns the mode to Normal and turns zoom picking
                    // off in the view.
                    OnToggleZoomPickerEvent(new AlsarelUIEventArgs { Context = MyContext, Payload = CurrentPicture });
                }
                else if (PictureMode == PictureMode.DepthMapEditor)
                {
                    OnCancelDepthEditCommand(null);
                }

            }
        }

        /// <summary>
        /// Always enabled.
        /// </summary>
        private bool CanGoBackCommand(object arg)
        {
            return true;
        }

        /// <summary>
        /// Committing keeps the white balance that UpdateWhiteBalance already applied and only
        /// leaves the mode through the toggle.
        /// </summary>
        private void OnCommitColorPickerCommand(object arg)
        {
            if (PictureMode == PictureMode.ColorPicker)
            {
                OnToggleColorPickerEvent(new AlsarelUIEventArgs { Context = MyContext });
            }
        }

        /// <summary>
        /// Enabled only when the renderer is ready to be adjusted and not busy, the same rule as
        /// the crop commands.
        /// </summary>
        private bool CanCommitColorPickerCommand(object arg)
        {
            return (View.Renderer.ReadyToBeAdjusted && !IsBusy);
        }

        private void OnCancelColorPickerCommand(object arg)
        {
            if (PictureMode == PictureMode.ColorPicker)
            {
                // Revert to original settings. Only need to revert when WB needs to be changed.
                if (_oldViewParams.whiteBalanceMode != _currentPicture.ViewParameters.whiteBalanceMode ||
                    _oldViewParams.temperature != _currentPicture.ViewParameters.temperature ||
                    _oldViewParams.tint != _currentPicture.ViewParameters.tint)
                {
                    SetWhiteBalanceInfo(_oldViewParams.whiteBalanceMode, _oldViewParams.temperature, _oldViewParams.tint);
                }
                OnToggleColorPickerEvent(new AlsarelUIEventArgs { Context = MyContext });
            }
        }

        private bool CanCancelColorPickerCommand(object arg)
        {
            return (View.Renderer.ReadyToBeAdjusted && !IsBusy);
        }

        private void OnCommitCropCommand(object arg)
        {
            if (PictureMode == PictureMode.Crop)
            {
                // vp is passed by ref to DoCrop, which writes the new crop into it and assigns it
                // back to the picture.
                var vp = CurrentPicture.ViewParameters;

                // cbp holds the crop before the change and is published with both events below.
                NGCropParameters cbp = new NGCropParameters
                {
                    cropAng = vp.cropAng,
                    cropTop = vp.cropTop,
                    cropLeft = vp.cropLeft,
                    cropBottom = vp.cropBottom,
                    cropRight = vp.cropRight
                };

                // The crop before the change is broadcast first, then applied, then announced, so
                // listeners can keep the previous crop for undo.
                EventAggregator.GetEvent<RememberCropStateEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = cbp });

                DoCrop(ref vp);

                EventAggregator.GetEvent<CropAppliedEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = cbp });

                // Leaving crop mode publishes SetModalStateEvent false through the PictureMode
                // setter, and the crop view model is dropped.
                PictureMode = PictureMode.Normal;
                CropVM = null;
            }
        }

        private bool CanCommitCropCommand(object arg)
        {
            return (View.Renderer.ReadyToBeAdjusted && !IsBusy);
        }

        /// <summary>
        /// Cancelling leaves the picture's crop as it was; only the crop view model and its pending
        /// edits are dropped.
        /// </summary>
        private void OnCancelCropCommand(object arg)
        {
            if (PictureMode == PictureMode.Crop)
            {
                PictureMode = PictureMode.Normal;
                CropVM = null;
            }
        }

        private bool CanCancelCropCommand(object arg)
        {
            return (View.Renderer.ReadyToBeAdjusted && !IsBusy);
        }

        /// <summary>
        /// Delegates to the crop view model and does nothing outside crop mode, where CropVM is
        /// null.
        /// </summary>
        private void OnResetCropCommand(object param)
        {
            if (_CropVM != null)
            {
                _CropVM.ResetCrop();
            }
        }

        private bool CanResetCropCommand(object param)
        {
            return (View.Renderer.ReadyToBeAdjusted && !IsBusy);
        }

        private async void OnCommitDepthEditCommand(object param)
        {
            // Write depth.

            if (PictureMode == PictureMode.DepthMapEditor)
            {
                // Commit.
                DepthMapEditorVM.Save();

                // Let progress bar appear for at least 1 second.
                await Task.Delay(1000);

                // Close depth map editor.
                CloseDepthMapEditor();
            }
        }

        /// <summary>
        /// The three depth-edit commands require only that the renderer is not busy; the crop and
        /// colour commands also need ReadyToBeAdjusted.
        /// </summary>
        private bool CanCommitDepthEditCommand(object param)
        {
            return !IsBusy;
        }

        private void OnCancelDepthEditCommand(object param)
        {
            if (PictureMode == PictureMode.DepthMapEditor)
            {
                CloseDepthMapEditor();
            }
        }

        private bool CanCancelDepthEditCommand(object param)
        {
            return !IsBusy;
        }

        /// <summary>
        /// Publishes a restore request for this window; the editor stays open.
        /// </summary>
        private void OnResetDepthEditCommand(object param)
        {
            EventAggregator.GetEvent<RestoreDepthMapEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext });
        }

        private bool CanResetDepthEditCommand(object param)
        {
            return !IsBusy;
        }

        /// <summary>
        /// The parameter is a DfxDisplayMode name such as "Auto", "NonComposited" or "Custom".
        /// Enum.TryParse here is case-sensitive, and null or an unparsable string leaves the mode
        /// unchanged.
        /// </summary>
        private void OnDfxOverlayModeCommand(object param)
        {
            if (param != null)
            {
                DfxDisplayMode res = DfxDisplayMode.Custom;
                if (DfxDisplayMode.TryParse(param as string, out res))
                {
                    DfxOverlayDisplayMode = res;
                }
            }
        }

        private bool CanDfxOverlayModeCommand(object param)
        {
            return true;
        }

        /// <summary>
        /// Last picture the renderer reported during the current slideshow; cleared when a
        /// slideshow starts and read when it stops.
        /// </summary>
        private IPicture _currentSlideshowPicture;
        /// <summary>
        /// True only while the stop path assigns CurrentPicture, which tells the setter not to
        /// reload a picture the renderer already shows.
        /// </summary>
        private bool _bSlideshowSetting;
        private void OnToggleSlideshowCommand(object arg)
        {
            // Slideshow and single-animation playback exclude each other. Each toggle first stops
            // the other; the calls do not loop because the other's flag is already false.
            if (IsPlaying)
            {
                OnTogglePlaybackCommand(null);
            }
            // The flag flips before the start or stop work, so the branches below see the new
            // state.
            IsPlayingSlideshow = !IsPlayingSlideshow;

            if (IsPlayingSlideshow)
            {
                // The duration is refreshed first because the end-of-animation check compares
                // against it.
                UpdateDuration();

                _currentSlideshowPicture = null;

                // Playback that is already at or past the end restarts from 0 instead of stopping
                // straight away.
                if (View.Renderer.CurrentAnimationTime >= _AnimationDuration)
                {
                    View.Renderer.CurrentAnimationTime = 0;
                }
                PlayheadPosition = View.Renderer.CurrentAnimationTime;

                // The renderer receives the list and plays it; the timer then mirrors its time
                // into the playhead.
                var pictures = GetSlideshowPictures();
                View.Renderer.PlaySlideshow(pictures);

                _playbackTimer.Start();

                NGAnalyticsSession.GetInstance().AddAnimationsPlayedEvent(true, 1, true);
            }
            else
            {
                // The timer stops before the renderer, so no tick reads time from a stopping
                // slideshow.
                _playbackTimer.Stop();
                View.Renderer.StopSlideshow();
                PlayheadPosition = View.Renderer.CurrentAnimationTime;

                // When a slideshow stops, the view stays on the picture the slideshow reached,
                // without reloading it.
                if (_currentSlideshowPicture != null)
                {
                    _bSlideshowSetting = true;
                    CurrentPicture = _currentSlideshowPicture;
                    _bSlideshowSetting = false;
                }
            }
        }

        /// <summary>
        /// Starting runs in order: stop any slideshow, flip the flag, refresh the duration, pause
        /// the renderer, rewind when at the end, sync the playhead, then play and start the timer.
        /// </summary>
        private void OnTogglePlaybackCommand(object arg)
        {
            if (IsPlayingSlideshow)
            {
                OnToggleSlideshowCommand(null);
            }

            IsPlaying = !IsPlaying;

            if (IsPlaying)
            {
                UpdateDuration();
                // The renderer is paused before its time may be reset, and playback resumes from
                // the synced playhead.
                View.Renderer.PauseAnimation();

                // Same end check as the slideshow: with a 4 s animation and renderer time 4,
                // playback restarts at 0; at 2.5 it resumes from 2.5.
                if (View.Renderer.CurrentAnimationTime >= _AnimationDuration)
                {
                    View.Renderer.CurrentAnimationTime = 0;
                }
                PlayheadPosition = View.Renderer.CurrentAnimationTime;

                View.Renderer.PlayAnimation();
                _playbackTimer.Start();

                NGAnalyticsSession.GetInstance().AddAnimationsPlayedEvent(true, 1, false);
            }
            else
            {
                // Stopping reads the renderer's time back, so the playhead shows where playback
                // paused.
                _playbackTimer.Stop();
                View.Renderer.PauseAnimation();
                PlayheadPosition = View.Renderer.CurrentAnimationTime;
            }
        }

        /// <summary>
        /// Looping and moving on to the next picture exclude each other; turning one on turns the
        /// other off.
        /// </summary>
        private void OnToggleMoveToNextPictureCommand(object param)
        {
            MoveToNextPicture = !MoveToNextPicture;
            if (MoveToNextPicture)
            {
                LoopAnimation = false;
            }
        }

        private bool CanToggleMoveToNextPictureCommand(object param)
        {
            return true;
        }

        private void OnToggleLoopAnimationCommand(object param)
        {
            LoopAnimation = !LoopAnimation;
            if (LoopAnimation)
            {
                MoveToNextPicture = false;
            }
        }

        private bool CanToggleLoopAnimationCommand(object param)
        {
            return true;
        }

        private void OnPreviousKeyframeCommand(object arg)
        {
            TimelineView.SeekToKeyframe(_prevKF);
        }

        private bool CanPreviousKeyframeCommand(object arg)
        {
            // The placeholder thumbnail path means there is no neighbouring keyframe, so the
            // command is disabled.
            return !string.IsNullOrWhiteSpace(_previousFrame) && !_previousFrame.Equals("pack://application:,,,/Images/missingthumbnail.png", StringComparison.InvariantCultureIgnoreCase);
        }

        private void OnNextKeyframeCommand(object arg)
        {
            TimelineView.SeekToKeyframe(_nextKF);
        }

        private bool CanNextKeyframeCommand(object arg)
        {
            return !string.IsNullOrWhiteSpace(_nextFrame) && !_nextFrame.Equals("pack://application:,,,/Images/missingthumbnail.png", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Expect a keyframe argument of type IAnimationFrame.
        /// </summary>
        /// <param name="kf"></param>
        private void OnSeekToKeyframeCommand(object kf)
        {
            // Arguments that are not keyframes are ignored, as is a call with no timeline.
            if (kf != null && kf is IAnimationFrame)
            {
                if (TimelineView != null)
                {
                    TimelineView.SeekToKeyframe(kf as IAnimationFrame);
                }
            }
        }

        private void OnUpdateSelectionCommand(object selections)
        {
            if (selections != null)
            {
                // Each element must be an IAnimationFrame, since the loop casts every one.
                var items = new ObservableCollection<IAnimationFrame>();

                var selEffects = selections as IEnumerable<object>;
                foreach (IAnimationFrame kf in selEffects)
                {
                    items.Add(kf);
                }

                SelectedItems = items;
                // The effect names are de-duplicated, so selecting several frames with one effect
                // lists it once.
                SelectedEffects = new ObservableCollection<string>(SelectedItems.Select(item => item.AnimationEffect.ToString()).Distinct().ToList());
            }
        }

        private void OnSetEffectCommand(object arg)
        {
            if (_currentFrame != null)
            {
                // Unknown effect names fall back to kReveal, and "Basic" maps to kNone.
                var effect = NGAnimationEffect.kReveal;

                switch (((string)arg))
                {
                    case "Auto":
                        {
                            effect = NGAnimationEffect.kAuto;
                            break;
                        }
                    case "Basic":
                        {
                            effect = NGAnimationEffect.kNone;
                            break;
                        }
                    case "FocusSweepCombo":
                        {
                            effect = NGAnimationEffect.kFocusSweepCombo;
                            break;
                        }
                    case "Isolate":
                        {
                            effect = NGAnimationEffect.kIsolate;
                            break;
                        }
                    case "LookAroundFgObj":
                        {
                            effect = NGAnimationEffect.kLookAroundFgObj;
                            break;
                        }
                    case "PowerFocus":
                        {
                            effect = NGAnimationEffect.kPowerFocus;
                            break;
                        }
                    case "PowerFocusPanZoom":
                        {
                            effect = NGAnimationEffect.kPowerFocusPanZoom;
                            break;
                        }
                    case "PowerPan":
                        {
                            effect = NGAnimationEffect.kPowerPan;
                            break;
                        }
                    case "PowerPanZoom":
                        {
                            effect = NGAnimationEffect.kPowerPanZoom;
                            break;
                        }
                    case "Reveal":
                        {
                            effect = NGAnimationEffect.kReveal;
                            break;
                        }
                    case "Rotate":
                        {
                            effect = NGAnimationEffect.kRotate;
                            break;
                        }
                    case "SnapFocus":
                        {
                            effect = NGAnimationEffect.kSnapFocus;
                            break;
                        }
                    case "SnapFocusPanZoom":
                        {
                            effect = NGAnimationEffect.kSnapFocusPanZoom;
                            break;
                        }
                    case "SnapPan":
                        {
                            effect = NGAnimationEffect.kSnapPan;
                            break;
                        }
                    case "SnapPanZoom":
                        {
                            effect = NGAnimationEffect.kSnapPanZoom;
                            break;
                        }
                    case "TiltShiftSeparate":
                        {
                            effect = NGAnimationEffect.kTiltShiftSeparate;
                            break;
                        }
                    case "Wiggle":
                        {
                            effect = NGAnimationEffect.kWiggle;
                            break;
                        }
                    case "BasicPS":
                        {
                            effect = NGAnimationEffect.kNonePS;
                            break;
                        }
                }
                // The effect is written to the frame and the effect names refreshed. CurrentFrame
                // is re-announced so bindings re-read the same frame, and then the animation is
                // persisted and reloaded.
                _currentFrame.AnimationEffect = effect;
                UpdateSelectedEffects();
                OnPropertyChanged("CurrentFrame");
                UpdateAnimation();
            }
        }

        /// <summary>
        /// Removes the given frame and its thumbnail, shifts later thumbnail files down one index,
        /// keeps a 0 s closing frame, refreshes duration, playhead and thumbnails, and moves to the
        /// first frame if the deleted one was current.
        /// </summary>
        private void OnDeleteKeyframeCommand(object arg)
        {
            if (arg != null && arg is IAnimationFrame)
            {
                // The selection is replaced by the single frame being deleted, so only that frame
                // is removed.
                _selectedItems.Clear();
                _selectedItems.Add(arg as IAnimationFrame);

                if (_selectedItems != null)
                {
                    // minIndex starts at the frame count, so any real index is smaller. Example,
                    // frames 0 to 3 with frame 1 deleted: 1.jpg is removed, then 2.jpg becomes
                    // 1.jpg and 3.jpg becomes 2.jpg, all before the frame list changes.
                    var minIndex = CurrentPicture.Animation.AnimationFrames.Count;
                    foreach( var effect in _selectedItems)
                    {
                        var selIndex = Extensions.GetIndexOf<IAnimationFrame>(_currentPicture.Animation.AnimationFrames, effect);
                        
                        minIndex = Math.Min(selIndex, minIndex);
                    }

                    // Deleted frames are assumed contiguous from the lowest selected index. With
                    // only one selected item that holds; the range is [min, min+count).
                    int selIndex_Begin = minIndex;
                    int selIndex_End = minIndex + _selectedItems.Count;

                    // Delete the thumbnails
                    for (int i = selIndex_Begin; i < selIndex_End; ++i)
                    {
                        // Thumbnails live in the folder of the picture's ThumbName and are named
                        // by frame index.
                        var deletePath = Path.Combine(Path.GetDirectoryName(_currentPicture.ThumbName), i + ".jpg");
                        if (File.Exists(deletePath))
                            File.Delete(deletePath);
                    }

                    // Rename the thumbnails
                    for (int i = selIndex_End; i < CurrentPicture.Animation.AnimationFrames.Count; ++i)
                    {
                        var oldPath = Path.Combine(Path.GetDirectoryName(_currentPicture.ThumbName), i + ".jpg");
                        var newPath = Path.Combine(Path.GetDirectoryName(_currentPicture.ThumbName), (i - _selectedItems.Count) + ".jpg");
                        if (File.Exists(oldPath))
                            File.Move(oldPath, newPath);
                    }

                    // Removing all the effects
                    foreach (var effect in _selectedItems)
                    {
                        // The handler is removed before the frame leaves the animation.
                        effect.PropertyChanged -= FX_PropertyChanged;
                        CurrentPicture.Animation.RemoveAnimationFrame(effect);
                    }

                    // The new last frame is forced to length 0, so the animation always ends on a
                    // closing keyframe whose length is not added to the duration.
                    IAnimationFrame newLastFrame = CurrentPicture.Animation.AnimationFrames.GetItemAtIndex(CurrentPicture.Animation.AnimationFrames.Count - 1);
                    if (newLastFrame != null && newLastFrame.TimeOffset != 0)
                    {
                        newLastFrame.TimeOffset = 0;
                    }

                    UpdateDuration();

                    // The backing field is set directly so the clamp does not re-run the keyframe
                    // and current-frame updates that follow anyway.
                    if (PlayheadPosition > AnimationDuration)
                    {
                        _playheadPosition = AnimationDuration;
                        OnPropertyChanged("PlayheadPosition");
                    }

                    // Keyframe state is checked against the new frame list, the animation is
                    // persisted and reloaded, missing thumbnails are rendered, and the renderer is
                    // moved to the clamped playhead.
                    CheckIsOnKeyframe();
                    UpdateAnimation();
                    GenerateThumbnails(false);
                    View.Renderer.CurrentAnimationTime = _playheadPosition;

                    // If the last effect is selected, update current effect
                    if (arg == _currentFrame && CurrentPicture.Animation.AnimationFrames.Count > 0)
                    {
                        // When the deleted frame was the current one, the first remaining frame
                        // becomes current.
                        CurrentFrame = CurrentPicture.Animation.AnimationFrames.GetItemAtIndex(0);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the renderer's current view into the keyframe at the playhead, persists the
        /// animation, then re-renders that keyframe's thumbnail off the UI thread.
        /// </summary>
        private async void OnModifyKeyframeCommand(object arg)
        {
            if (IsOnKeyframe)
            {
                // The keyframe is looked up again at the playhead within the 0.15 s margin;
                // writing the field directly avoids a timeline seek.
                _currentFrame = GetKeyframeFromPosition(_playheadPosition);
                if (_currentFrame != null)
                {
                    // Save view; update keyframe thumbnail
                    IViewParameters vp = View.Renderer.ViewParameters;

                    // The keyframe takes the renderer's live view (zoom, focus, pan, perspective)
                    // at the moment of the command.
                    _currentFrame.ZoomFactor = vp.zoom;
                    _currentFrame.FocusLambda = vp.focus;
                    _currentFrame.PanPoint = new NGPoint { m_x = vp.panX, m_y = vp.panY };
                    _currentFrame.PerspectivePoint = new NGPoint { m_x = vp.perspectiveU, m_y = vp.perspectiveV };
                    UpdateAnimation();

                    // The thumbnail is rendered at the keyframe's start time; with lengths 2,2,0
                    // the second keyframe renders at 2 s.
                    TimeSpan kTime = GetKeyframeTime(_currentFrame);
                    string framePath = Path.GetDirectoryName(_currentPicture.ThumbName) + @"\" + _currentPicture.Animation.AnimationFrames.GetIndexOf(_currentFrame) + ".jpg";

                    // The thumbnail for the edited keyframe is rendered off the UI thread. The
                    // file name is the frame's index, matching the scheme used by
                    // GenerateThumbnails.
                    await Task.Factory.StartNew(() => _libraryProvider.GetAnimationThumb(_currentPicture, (float)kTime.TotalSeconds, framePath));

                    // Raised for the same collection after the file is rewritten, so bindings read
                    // the paths again.
                    OnPropertyChanged("AnimationThumbs");
                }
            }
        }

        /// <summary>
        /// Mirrors IsOnKeyframe, whose setter re-raises this command's CanExecuteChanged.
        /// </summary>
        private bool CanModifyKeyframeCommand(object arg)
        {
            return IsOnKeyframe;
        }

        private void OnInsertKeyframeCommand(object arg)
        {
            // An empty animation gets two keyframes. The first lasts DEFAULTFXLENGTH (2 s) and the
            // second has a 0 s length, which makes it the closing keyframe.
            if (_currentPicture.Animation.AnimationFrames == null || _currentPicture.Animation.AnimationFrames.Count == 0)
            {
                AddEffect(NGAnimationEffect.kNone, DEFAULTFXLENGTH, -1);
                AddEffect(NGAnimationEffect.kNone, 0, -1);
                UpdateAnimation();
                GenerateThumbnails(false);
            }
            else
            {
                float timelinePositionSeconds = 0;
                if (arg == null)
                {
                    timelinePositionSeconds = PlayheadPosition; // current playhead location
                }
                else
                {
                    // A non-null argument must be a boxed double; AddKeyframe passes one.
                    double doubleVal = (double)arg;
                    timelinePositionSeconds = (float)doubleVal; // value passed in to ViewModel
                }

                // At or past the end, the current last frame, which had length 0, gets a 2 s
                // length and a new 0 s closing frame is appended. For example, with a duration of
                // 4 s the new duration is 6 s.
                if (timelinePositionSeconds >= _AnimationDuration)  // adding a keyframe to end of animation
                {
                    // The loop ends on the last frame, which is the closing 0 s frame.
                    IAnimationFrame frame = null;
                    foreach (IAnimationFrame effect in CurrentPicture.Animation.AnimationFrames)
                    {
                        frame = effect;
                    }
                    frame.TimeOffset = 2;
                    AddEffect(NGAnimationEffect.kNone, 0, -1);
                    UpdateAnimation();
                    GenerateThumbnails(false);
                }
                else  // adding a keyframe in middle of animation
                {
                    float splitTime = 0;
                    // splitTime is the offset inside the frame that covers the position. With
                    // lengths 2,2,0 and position 3, the second frame is returned with splitTime 1.
                    IAnimationFrame frame = FindEffect(timelinePositionSeconds, out splitTime);
                    // The split frame's new length is splitTime when that is at least 0.5 s, 2 s
                    // when splitTime is 0, and 0.5 s otherwise. For a 2 s frame: splitTime 1 gives
                    // 1 + 1 = 2 s, splitTime 0.2 gives 0.5 + 1.8 = 2.3 s, and splitTime 0 gives 2
                    // + 2 = 4 s.
                    if (frame != null)
                    {
                        // 1. Split current move fx into 2 fx
                        int index = Extensions.GetIndexOf<IAnimationFrame>(_currentPicture.Animation.AnimationFrames, frame);

                        // The new frame takes over the rest of the split frame: length minus
                        // splitTime, for example 2 - 1 = 1 s. It is inserted right after the
                        // frame.
                        AddEffect(frame.AnimationEffect, frame.TimeOffset - splitTime, index + 1);


                        // 2. Update current move fx
                        frame.TimeOffset = (splitTime >= 0.5) ? splitTime : (splitTime == 0 ? 2 : 0.5f);

                        // 3. Rename thumbnail picture names of keyframes from index + 1 to last keyframe index
                        int startIndex = CurrentPicture.Animation.AnimationFrames.Count - 1;
                        // Thumbnails are named by frame index (0.jpg, 1.jpg, ...). Renaming runs
                        // from the highest index down so that each move to i+1 never lands on a
                        // file that has not been moved yet.
                        int endIndex = index + 1;

                        // Renaming thumbnails
                        for (int i = startIndex; i >= endIndex; --i)
                        {
                            // After the moves, the new frame's index has no file, so
                            // GenerateThumbnails(false) renders only that one.
                            var oldPath = Path.Combine(Path.GetDirectoryName(_currentPicture.ThumbName), i + ".jpg");
                            var newPath = Path.Combine(Path.GetDirectoryName(_currentPicture.ThumbName), (i + 1) + ".jpg");
                            if (File.Exists(oldPath))
                                File.Move(oldPath, newPath);
                        }

                        UpdateAnimation();
                        GenerateThumbnails(false);
                    }
                }
            }
            // Both run after every branch. UpdateDuration picks up the new lengths for later
            // clamps and for TotalTime.
            CheckIsOnKeyframe();
            UpdateDuration();

        }

        /// <summary>
        /// Unhooks every frame, lets the picture rebuild its animation, hooks the new frames, then
        /// persists, regenerates every thumbnail and selects the first frame.
        /// </summary>
        private void OnResetAnimationCommand(object obj)
        {
            foreach (IAnimationFrame effect in _currentPicture.Animation.AnimationFrames)
            {
                effect.PropertyChanged -= FX_PropertyChanged;
            }

            // Handlers come off before the reset, so frames the reset drops keep no handler into
            // this view model.
            _currentPicture.ResetAnimation();

            IAnimationFrame first = null;
            bool _tempFirst = true;
            foreach (IAnimationFrame effect in _currentPicture.Animation.AnimationFrames)
            {
                if (_tempFirst)
                {
                    first = effect;
                    _tempFirst = false;
                }
                effect.PropertyChanged += FX_PropertyChanged;
            }

            UpdateAnimation();
            GenerateThumbnails(true);
            UpdateDuration();

            if (first != null)
            {
                // Assigning through the setter also seeks the timeline to the first frame.
                CurrentFrame = first;
            }
        }

        private void OnSharePickerCommand(object param)
        {
            ShowSharePicker = !ShowSharePicker;
        }

        private bool CanSharePickerCommand(object param)
        {
            return true;
        }

        private void OnCaptionCommand(object param)
        {
            ShowCaption = !ShowCaption;
        }

        private bool CanCaptionCommand(object param)
        {
            return true;
        }

        /// <summary>
        /// The EDOF view is shown here and, when fullscreen is open, there too.
        /// </summary>
        private void OnShowEDOFCommand(object arg)
        {
            View.ShowEDOF();

            if (ShowingFullscreen && _fvm != null)
            {
                _fvm.ShowEDOF(true);
            }
        }

        /// <summary>
        /// Enabled only for a picture with a perspective stack; pic_PropertyChanged re-evaluates it
        /// when that stack changes.
        /// </summary>
        private bool CanShowEDOFCommand(object arg)
        {
            return _currentPicture != null && _currentPicture.HasPerspectiveStack;
        }

        /// <summary>
        /// Matches the parameter case-insensitively; any other string leaves the mode alone.
        /// </summary>
        private void OnShow3DCommand(object arg)
        {
            if (arg != null)
            {
                string mode = (string)arg;

                if (mode.Equals("Side-by-side", StringComparison.InvariantCultureIgnoreCase))
                {
                    PlayerMode = NGStereoMode.kSXS;
                }
                else if (mode.Equals("Anaglyph", StringComparison.InvariantCultureIgnoreCase))
                {
                    PlayerMode = NGStereoMode.kAnaglyph;
                }
                else if (mode.Equals("Off", StringComparison.InvariantCultureIgnoreCase))
                {
                    PlayerMode = NGStereoMode.kOff;
                }
            }
        }

        private void OnShowFiltersCommand(object arg)
        {
            EventAggregator.GetEvent<AppShowFiltersEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext });
        }

        private void OnRejectCommand(object arg)
        {
            if (_currentPicture != null)
            {
                // A rating of -1 marks a rejected picture, so rejecting a rejected picture
                // unrejects it.
                if (_currentPicture.Rating == -1)
                {
                    OnUnRejectCommand(null);
                    return;
                }

                var wm = MyContext as IWindowModel;
                int index = wm.Pictures.GetIndexOf<IPicture>(_currentPicture);
                // The view then shows the item at the same index, or the one before when the
                // picture was last. An index of -1 means nothing is left, so the view goes back.
                if (index == wm.Pictures.Count - 1)
                {
                    index--;
                }

                // The rating changes only after the index is taken, so the next picture is chosen
                // from the position the picture held before rejection.
                _currentPicture.Rating = -1;

                if (index >= 0)
                {
                    CurrentPicture = wm.Pictures.GetItemAtIndex<IPicture>(index);
                }
                else
                {
                    OnGoBackCommand(null);
                }
            }
        }

        /// <summary>
        /// Unrejecting sets the rating back to 0 and moves on by the same index rule as rejecting.
        /// </summary>
        private void OnUnRejectCommand(object arg)
        {
            if (_currentPicture != null)
            {
                var wm = MyContext as IWindowModel;
                int index = wm.Pictures.GetIndexOf<IPicture>(_currentPicture);
                if (index == wm.Pictures.Count - 1)
                {
                    index--;
                }

                _currentPicture.Rating = 0;

                if (index >= 0)
                {
                    CurrentPicture = wm.Pictures.GetItemAtIndex<IPicture>(index);
                }
                else
                {
                    OnGoBackCommand(null);
                }
            }
        }

        /// <summary>
        /// The rotation is left to the handler of RotatePicturesEvent; this view only publishes a
        /// one-picture list for its window.
        /// </summary>
        private void OnRotateCommand(object arg)
        {
            if (_currentPicture != null)
            {
                IList<IPicture> currentPicList = new List<IPicture>();
                currentPicList.Add(_currentPicture);
                EventAggregator.GetEvent<RotatePicturesEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = currentPicList });
            }
        }

        /// <summary>
        /// bRegen false renders only frames without a file; true cancels the earlier run first and
        /// also re-renders files that exist.
        /// </summary>
        private async void GenerateThumbnails(bool bRegen)
        {
            // Nothing happens without a picture or while no picture is displayed.
            if (_currentPicture != null && _bShowingPicture)
            {
                if (bRegen)
                {
                    // On regeneration, the previous thumbnail task is cancelled and awaited before
                    // new work starts. The exception from the cancelled task is expected and
                    // ignored.
                    if (_genTokenSource != null)
                    {
                        try
                        {
                            _genTokenSource.Cancel();
                            await _genTask;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // i is the frame index that names each thumbnail file.
                int i = 0;
                var frames = new List<KeyValuePair<IAnimationFrame, string>>();
                var newAnimationThumbs = new ObservableCollection<KeyValuePair<IAnimationFrame, string>>();
                foreach (IAnimationFrame effect in _currentPicture.Animation.AnimationFrames)
                {
                    var framePath = Path.Combine(Path.GetDirectoryName(_currentPicture.ThumbName), i + ".jpg");

                    // A missing file is shown with an empty path until it is rendered. An existing
                    // file is shown right away and, on regeneration, is rendered again over
                    // itself.
                    if (!File.Exists(framePath))
                    {
                        frames.Add(new KeyValuePair<IAnimationFrame, string>(effect, framePath));
                        newAnimationThumbs.Add(new KeyValuePair<IAnimationFrame, string>(effect, ""));
                    }
                    else
                    {
                        newAnimationThumbs.Add(new KeyValuePair<IAnimationFrame, string>(effect, framePath));

                        if (bRegen)
                        {
                            frames.Add(new KeyValuePair<IAnimationFrame, string>(effect, framePath));
                        }
                    }

                    ++i;
                }

                // The collection is replaced rather than edited so bindings see one change. The
                // background task later replaces it again with rendered paths.
                AnimationThumbs = newAnimationThumbs;

                // No worker task starts when every thumbnail exists and regeneration was not asked
                // for.
                if (frames.Count > 0)
                {
                    // The token is captured in a local so the lambda keeps this run's token even
                    // after _genTokenSource is replaced by a later call.
                    CancellationToken cancelToken = new CancellationToken();
                    _genTokenSource = new CancellationTokenSource();
                    cancelToken = _genTokenSource.Token;
                    // The lambda reads _currentPicture when the task runs, and GenFramesForPicture
                    // compares against it again before publishing.
                    _genTask = Task.Factory.StartNew(() => GenFramesForPicture(_currentPicture, frames, cancelToken), cancelToken);
                }
            }
        }

        /// <summary>
        /// Writes the animation through the translator; UpdateAnimation calls this before reloading
        /// the player.
        /// </summary>
        private void UpdateAnimationTranslation()
        {
            NGAnimationTranslator.PersistAnimation(_currentPicture.Animation);
        }

        private void UpdatePlayerAnimation()
        {

            View.ReloadAnimation();
        }

        private TimeSpan GetKeyframeTime(IAnimationFrame kf)
        {
            // A keyframe's start time is the sum of the lengths before it. With lengths 2,1.5,0,
            // the third frame starts at 3.5 s. A frame not in the list yields the full duration.
            double startTime = 0;
            foreach (IAnimationFrame frame in _currentPicture.Animation.AnimationFrames)
            {
                if (frame == kf)
                {
                    break;
                }
                startTime += frame.TimeOffset;
            }

            return TimeSpan.FromSeconds(startTime);
        }

        /// <summary>
        /// The parameter is a ShareType name, parsed case-sensitively. On success the picker closes
        /// and a one-picture share request is published; null or unparsable input does nothing.
        /// </summary>
        private void OnSharePicCommand(object postType)
        {
            ShareType st = ShareType.Unknown;

            if (postType != null && ShareType.TryParse((string)postType, out st))
            {
                ShowSharePicker = false;
                IList<IPicture> currentPicList = new List<IPicture>();
                currentPicList.Add(_currentPicture);
                EventAggregator.GetEvent<SharePicsEvent>().Publish(new AlsarelUIShareEventArgs { Context = MyContext, Payload = currentPicList, ShareMethod = st });
            }
        }

        #endregion Command handlers

        private void OnToggleOutputModeEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                // Toggling swaps between Auto and NonComposited. From Custom, a selected mask goes
                // to Auto and anything else goes to NonComposited.
                switch(_DfxOverlayDisplayMode)
                {
                    case DfxDisplayMode.Auto:
                        {
                            DfxOverlayDisplayMode = DfxDisplayMode.NonComposited;
                            break;
                        }

                    case DfxDisplayMode.NonComposited:
                        {
                            DfxOverlayDisplayMode = DfxDisplayMode.Auto;
                            break;
                        }
                    
                    case DfxDisplayMode.Custom:
                        {
                            if (_selectedFxData != null && _selectedFxData.Count > 0)
                            {
                                if (_selectedFxData[0] is IFilterMask)
                                {
                                    DfxOverlayDisplayMode = DfxDisplayMode.Auto;
                                }
                                else if (_selectedFxData[0] is IFilterEffect)
                                {
                                    DfxOverlayDisplayMode = DfxDisplayMode.NonComposited;
                                }
                                else
                                {
                                    DfxOverlayDisplayMode = DfxDisplayMode.NonComposited;
                                }
                            }
                            else
                            {
                                DfxOverlayDisplayMode = DfxDisplayMode.Auto;
                            }

                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Session last loaded for the current picture. Most DepthFX helpers reload it before use,
        /// while the overlay drag handlers use whichever session was loaded last.
        /// </summary>
        private IDepthFXSession _CurrentSession;
        private IDepthFXSessionInfo _depthFXSessionInfo;
        /// <summary>
        /// Items from the last DfxUpdateSelectionsEvent; the first item decides overlay and output
        /// mode. Null means nothing is selected.
        /// </summary>
        private IList<ModelBase> _selectedFxData;
        /// <summary>
        /// Data for the radial overlay; non-null only when the first selection is a 2D or 3D shape
        /// mask.
        /// </summary>
        private IFxRadialData _dfxRadialData;
        /// <summary>
        /// Data for the image-insert overlay; non-null only when the first selection is an
        /// image-insert effect.
        /// </summary>
        private IFxImageInsertData _dfxImageInsData;

        /// <summary>
        /// Loads the session for the current picture and returns the container holding fxData,
        /// matched by reference among masks or among effects. Returns null for null input, a
        /// missing session or no match.
        /// </summary>
        public FilterContainer FindContainer(FxData fxData)
        {
            FilterContainer retVal = null;

            _CurrentSession = _depthFXSessionInfo.LoadSession(_currentPicture, EventAggregator);

            // Find the container.
            if (_CurrentSession != null && fxData != null)
            {
                // Masks and effects are kept in separate lists, so the kind of data decides which
                // list is searched.
                bool bMask = ModelUtilities.IsMask(fxData.DfxData);
                foreach (FilterContainer cont in _CurrentSession.FilterContainers)
                {
                    if (bMask)
                    {
                        foreach (FilterMask mask in cont.Masks)
                        {
                            if (mask == fxData)
                            {
                                retVal = cont;
                                break;
                            }
                        }
                    }
                    else
                    {
                        foreach (FilterEffect effect in cont.Effects)
                        {
                            if (effect == fxData)
                            {
                                retVal = cont;
                                break;
                            }
                        }
                    }
                }
            }

            return retVal;
        }

        private Tuple<int, int> FindIndexesOfFilter(FxData fxData)
        {
            if (fxData != null)
            {
                // The container is found by reference first; it is then located in the session's
                // ContainerList by equivalence that ignores filters, and the filter by
                // IsEquivalentTo.
                FilterContainer container = FindContainer(fxData);
                if (container != null)
                {
                    _CurrentSession = _depthFXSessionInfo.LoadSession(_currentPicture, EventAggregator);

                    // Find the index.
                    int iCount = 0;
                    foreach (IDepthFxContainer cont in _CurrentSession.ContainerList)
                    {
                        if (cont.IsEquivalentToExcludingFilters(container.Container))
                        {

                            int iCount2 = 0;
                            foreach (IDepthFxData fx in cont.Filters)
                            {
                                if (fx.IsEquivalentTo(fxData.DfxData))
                                {
                                    // The result is (container index, filter index) in the
                                    // session's container list, or (-1,-1) when there is no match.
                                    return new Tuple<int, int>(iCount, iCount2);
                                }
                                iCount2++;
                            }
                        }
                        iCount++;
                    }
                }
            }

            return new Tuple<int, int>(-1, -1);
        }

        /// <summary>
        /// Returns the container's position in the session's FilterContainers, matched by its
        /// underlying Container; -1 when there is no session, no input or no match.
        /// </summary>
        private int FindIndexOfContainer(FilterContainer fxData)
        {
            _CurrentSession = _depthFXSessionInfo.LoadSession(_currentPicture, EventAggregator);

            // Find the container.
            if (_CurrentSession != null)
            {
                int iCount = 0;
                if (fxData != null)
                {
                    foreach (FilterContainer cont in _CurrentSession.FilterContainers)
                    {
                        if (cont.Container == fxData.Container)
                        {
                            return iCount;
                        }
                        iCount++;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Only the container index from the pair goes to the renderer, with the filter's data; the
        /// index is -1 when the filter is not found.
        /// </summary>
        private void SelectDfxNode(FxData filter)
        {
            var tplRetVal = FindIndexesOfFilter(filter);

            View.Renderer.SelectDfxNode(tplRetVal.Item1, filter.DfxData);
        }

        /// <summary>
        /// A container selection passes just its index, -1 when it is not found.
        /// </summary>
        private void SelectDfxContainer(FilterContainer container)
        {
            int container_index = FindIndexOfContainer(container);
            View.Renderer.SelectDfxNode(container_index);
        }

        private void OnDfxUpdateSelectionsEvent(AlsarelUIEventArgs eventArgs)
        {
            if (base.IsValidContext(eventArgs.Context))
            {
                // A null payload clears the renderer's selection and every cached DepthFX
                // selection.
                if (eventArgs.Payload == null)
                {
                    ClearDfxSelections();
                    _selectedFxData = null;
                    _dfxRadialData = null;
                    _dfxImageInsData = null;
                }
                else
                {
                    // A payload that is not a non-empty sequence is handled like a null one.
                    IEnumerable<object> selFxData = eventArgs.Payload as IEnumerable<object>;

                    if (selFxData != null && selFxData.Count() > 0)
                    {
                        _selectedFxData = new List<ModelBase>();

                        // Each item must be a ModelBase, since the loop casts every one.
                        foreach (ModelBase obj in selFxData)
                        {
                            _selectedFxData.Add(obj);
                        }

                        // The first selected item decides the overlay. A radial mask gets the
                        // radial overlay, an image-insert effect gets the insert overlay, and a
                        // container only gets its renderer node selected.
                        if (_selectedFxData[0] is IFilterMask)
                        {
                            _dfxImageInsData = null;

                            IFilterMask filterMask = _selectedFxData[0] as IFilterMask;

                            // Only 2D and 3D shape masks carry radial overlay data; other masks
                            // are selected in the renderer with no overlay.
                            if (filterMask.MaskType == FilterMaskType.Shape2D || filterMask.MaskType == FilterMaskType.Shape3D)
                            {
                                _dfxRadialData = filterMask.GetRadialData();
                            }
                            else
                            {
                                _dfxRadialData = null;
                            }
                            SelectDfxNode(filterMask as FxData);
                        }
                        else if (_selectedFxData[0] is IFilterEffect)
                        {
                            _dfxRadialData = null;

                            IFilterEffect filterEffect = _selectedFxData[0] as IFilterEffect;

                            // Effects other than image inserts are selected with no overlay.
                            _dfxImageInsData = filterEffect.EffectType == FilterEffectType.ImageInsert ? _selectedFxData[0] as IFxImageInsertData : null;

                            SelectDfxNode(filterEffect as FxData);
                        }
                        else
                        {
                            if (_selectedFxData[0] is IFilterContainer)
                            {
                                SelectDfxContainer(_selectedFxData[0] as FilterContainer);
                            }
                            else
                            {
                                ClearDfxSelections();
                            }

                            _dfxRadialData = null;
                            _dfxImageInsData = null;
                        }
                    }
                    else
                    {
                        ClearDfxSelections();
                        _selectedFxData = null;
                        _dfxRadialData = null;
                        _dfxImageInsData = null;
                    }
                }

                // Overlays and output mode are recomputed after every selection change, clears
                // included.
                CalcDfxOverlay();
                UpdateDfxOutputMode();
            }
        }

        /// <summary>
        /// A payload that is not an NGPlayerQuality value is ignored.
        /// </summary>
        private void OnRenderQualityUpdateEvent(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Payload is NGPlayerQuality)
            {
                View.Renderer.Quality = (NGPlayerQuality)eventArgs.Payload;
            }
        }

        /// <summary>
        /// The payload must be an NGAnimationEffect and a frame must be current; the effect is
        /// written to it directly and the animation persisted.
        /// </summary>
        private void OnApplyEffectEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                NGAnimationEffect animFx = (NGAnimationEffect)eventArgs.Payload;
                CurrentFrame.AnimationEffect = animFx;
                UpdateAnimation();
            }
        }

        /// <summary>
        /// Properties are matched by name, ignoring case; all others are ignored.
        /// </summary>
        private void Renderer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("ReadyToBeAdjusted", StringComparison.InvariantCultureIgnoreCase))
            {
                // Readiness gates the crop and colour-picker commands, so their CanExecute is
                // refreshed.
                UpdateCommands();
            }
            else if (e.PropertyName.Equals("IsSlideshowPlaying", StringComparison.InvariantCultureIgnoreCase))
            {
                // Update Control
                if (IsPlayingSlideshow && View.Renderer.IsSlideshowPlaying == false)
                {
                    // The renderer ended the slideshow itself, so the toggle runs its stop path
                    // and lands on the last slideshow picture.
                    OnToggleSlideshowCommand(null);
                }
            }
            else if (e.PropertyName.Equals("CurrentSlideshowPicture", StringComparison.InvariantCultureIgnoreCase))
            {
                // Null reports are skipped, so the last real picture is kept for the stop path.
                if (View.Renderer.CurrentSlideshowPicture != null)
                {
                    _currentSlideshowPicture = View.Renderer.CurrentSlideshowPicture;
                }
            }
            else if (e.PropertyName.Equals("IsBusy", StringComparison.InvariantCultureIgnoreCase))
            {
                IsBusy = View.Renderer.IsBusy;
            }
            else if (e.PropertyName.Equals("Zoom", StringComparison.InvariantCultureIgnoreCase))
            {
                // Zoom changes refresh the colour picker only while that mode is on.
                if (PictureMode == PictureMode.ColorPicker)
                {
                    // Update Mouse Cursor
                    View.RefreshColorPicker();
                }
            }
        }

        /// <summary>
        /// Any keyframe length change recomputes the cached duration and TotalTime.
        /// </summary>
        private void FX_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("TimeOffset", StringComparison.InvariantCultureIgnoreCase))
            {
                UpdateDuration();
            }
        }

        /// <summary>
        /// The animation's own Duration change triggers the same recomputation.
        /// </summary>
        private void Animation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Duration", StringComparison.InvariantCultureIgnoreCase))
            {
                UpdateDuration();
            }
        }

        private void PlaybackTimer_Tick(object sender, EventArgs e)
        {
            // The timer ticks every 100 ms and mirrors the renderer's animation time into the
            // playhead without clamping or keyframe checks.
            _playheadPosition = View.Renderer.CurrentAnimationTime;

            // While a slideshow runs with single playback off, the tick only copies the time into
            // the field; the slideshow's end arrives through IsSlideshowPlaying in
            // Renderer_PropertyChanged.
            if (IsPlaying == true || View.Renderer.IsSlideshowPlaying == false)
            {
                if (View.Renderer.IsPlayingAnimation() == false)
                {
                    // With looping on, the timer is paused while the animation restarts from 0, so
                    // no tick reads the old end time.
                    if (LoopAnimation == true)
                    {
                        _playbackTimer.Stop();

                        _playheadPosition = 0;
                        View.Renderer.CurrentAnimationTime = 0;
                        OnPropertyChanged("PlayheadPosition");
                        View.Renderer.PlayAnimation();

                        _playbackTimer.Start();
                    }
                    else
                    {
                        // Without looping, the playhead is pinned to the end before playback
                        // toggles off. The toggle then reads the renderer time back into
                        // PlayheadPosition.
                        _playheadPosition = _AnimationDuration;

                        OnTogglePlaybackCommand(null);
                    }
                }
                else
                {
                    // While the animation still plays, only a notification goes out, since the
                    // field was updated above.
                    OnPropertyChanged("PlayheadPosition");
                }
            }
        }

        /// <summary>
        /// Only PictureStartModeEDOF changes are acted on.
        /// </summary>
        void _appModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("PictureStartModeEDOF", StringComparison.InvariantCultureIgnoreCase))
            {
                UpdatePictureStartMode();
            }
        }

        #region Events

        private void OnToggleDepthMapEditorEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                if (PictureMode == PictureMode.DepthMapEditor)
                {
                    OnCancelDepthEditCommand(null);
                    return;
                }
                else
                {
                    // Entering an editor first leaves any depth picking, colour picking, animation
                    // editing or DepthFX, so only one modal mode is active at a time.
                    ExitDepthPicking();

                    if (PictureMode == PictureMode.ColorPicker)
                    {
                        OnToggleColorPickerEvent(new AlsarelUIEventArgs { Context = MyContext });
                    }
                    else if (PictureMode == PictureMode.EditAnimation)
                    {
                        OnShowAnimationEditorEvent(new AlsarelUIEventArgs { Context = eventArgs.Context, Payload = false });
                    }
                    else if (PictureMode == PictureMode.DepthFX)
                    {
                        ExitDepthFxMode();
                    }

                    // A new editor view model is resolved on each entry, and its window context is
                    // set before its picture.
                    DepthMapEditorVM = _container.Resolve<IDepthEditorViewModel>();
                    DepthMapEditorVM.MyContext = MyContext;
                    DepthMapEditorVM.CurrentPicture = CurrentPicture;
                    PictureMode = PictureMode.DepthMapEditor;

                    // The window is told a modal tool is active; the PictureMode setter sends the
                    // matching false when the mode returns to Normal.
                    EventAggregator.GetEvent<SetModalStateEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = true });
                }
            }
        }

        private void OnToggleCropEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                if (PictureMode == PictureMode.Crop)
                {
                    OnCancelCropCommand(null);
                    return;
                }
                else
                {
                    ExitDepthPicking();

                    if (PictureMode == PictureMode.ColorPicker)
                    {
                        OnToggleColorPickerEvent(new AlsarelUIEventArgs { Context = MyContext });
                    }
                    else if (PictureMode == PictureMode.DepthFX)
                    {
                        ExitDepthFxMode();
                    }

                    // A fresh crop view model is resolved for each crop and started with the
                    // renderer's overscan as its size.
                    CropVM = _container.Resolve<ICropViewModel>();
                    CropVM.StartCropping(_currentPicture, new Size((double)(View.Renderer.OverscanX), (double)(View.Renderer.OverscanY)));

                    PictureMode = PictureMode.Crop;

                    EventAggregator.GetEvent<SetModalStateEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = true });
                }
            }
        }

        /// <summary>
        /// Toggles between ColorPicker and Normal after ending depth picking and, when active,
        /// DepthFX.
        /// </summary>
        private void OnToggleColorPickerEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                ExitDepthPicking();

                if (PictureMode == PictureMode.DepthFX)
                {
                    ExitDepthFxMode();
                }

                PictureMode = (PictureMode == PictureMode.ColorPicker) ? PictureMode.Normal : PictureMode.ColorPicker;

                // The view's picking state follows the new mode.
                View.ColorPicking(PictureMode == PictureMode.ColorPicker);

                if (PictureMode == PictureMode.ColorPicker)
                {
                    // This is here in event we need to go back to what was originally set if needed.
                    _oldViewParams = _currentPicture.ViewParameters;
                }
            }
        }

        /// <summary>
        /// Toggles between ZoomPicker and Normal; the back command reuses this to leave zoom
        /// picking.
        /// </summary>
        private void OnToggleZoomPickerEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                ExitDepthPicking();

                PictureMode = (PictureMode == PictureMode.ZoomPicker) ? PictureMode.Normal : PictureMode.ZoomPicker;

                View.ZoomPicking(PictureMode == PictureMode.ZoomPicker);
            }
        }

        private void OnToggleDepthPickerEvent(AlsarelUIDepthPickerEventArgs eventArgs)
        {
            if (eventArgs.Context != null)
            {
                var contexts = eventArgs.Context as List<object>;

                // Depth-picker requests carry a list of contexts, and this view reacts only when
                // its own context is in that list.
                if (contexts != null && contexts.Contains(MyContext))
                {
                    _depthPickerContext = eventArgs.Payload;
                    
                    PickerMode selMode = eventArgs.DepthMode;

                    // Asking again for the active picker mode turns picking off.
                    if (DepthPickerMode == selMode)
                    {
                        DepthPickerMode = PickerMode.None;
                    }
                    else
                    {
                        DepthPickerMode = selMode;
                    }

                    // The view's depth picking follows the resulting mode.
                    View.DepthPicking(DepthPickerMode != PickerMode.None);
                }
            }
        }

        /// <summary>
        /// The payload must be an NGDepthMapMode; anything else is ignored.
        /// </summary>
        private void OnSetDepthModeEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                if (eventArgs.Payload is NGDepthMapMode)
                {
                    View.Renderer.DepthMapMode = (NGDepthMapMode)eventArgs.Payload;
                }
            }
        }

        private void OnStartPicturePreviewModeEvent(AlsarelUIEventArgs eventArgs)
        {
            // Preview mode is driven by other contexts: it reacts only when the event did not come
            // from this window but names the current picture.
            if (!IsValidContext(eventArgs.Context))
            {
                if (eventArgs.Payload != null)
                {
                    if ((eventArgs.Payload as ObservableCollection<IPicture>).Contains(_currentPicture))
                    {
                        EnterPreviewMode();
                    }
                }
            }
        }

        private void OnStopPicturePreviewModeEvent(AlsarelUIEventArgs eventArgs)
        {
            if (!IsValidContext(eventArgs.Context))
            {
                if (eventArgs.Payload != null)
                {
                    if ((eventArgs.Payload as ObservableCollection<IPicture>).Contains(_currentPicture))
                    {
                        ExitPreviewMode();
                    }
                }
            }
        }

        /// <summary>
        /// The current picture's list is read, not the sender: an empty list hides the bar, and any
        /// other change looks for the next operation.
        /// </summary>
        void OperationStatuses_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (_currentPicture.Operations.OperationStatuses.Count == 0)
            {
                ShowProgress = false;
            }
            else
            {
                GetNextOperation();
            }
        }

        private void GetNextOperation()
        {
            // If we don't already have an operation, or our current one has completed,
            // find one which shows a progress bar.

            if (_CurrentProgress == null ||
                !(FindOperation(_CurrentProgress.OperationStatus)))
            {
                // Cycle through all of the current operation statuses, and find one which has a known duration
                IOperationStatus opToFind = null;

                foreach (IOperationStatus status in _currentPicture.Operations.OperationStatuses)
                {
                    if (!status.IsIndeterminate)
                    {
                        opToFind = status;
                        break;
                    }
                }

                // When every remaining status is indeterminate, SetBaseProgress gets null and the
                // bar is hidden.
                CurrentProgress.SetBaseProgress(opToFind);

                ShowProgress = (opToFind != null);
            }
        }

        /// <summary>
        /// Compares by reference. A null status is found only if the list holds null, so a progress
        /// with no operation makes GetNextOperation search.
        /// </summary>
        private bool FindOperation(IOperationStatus opToFind)
        {
            bool found = false;

            foreach (IOperationStatus status in _currentPicture.Operations.OperationStatuses)
            {
                if (status == opToFind)
                {
                    found = true;
                    break;
                }
            }

            return found;
        }

        /// <summary>
        /// Reacts to three properties: a perspective-stack change re-evaluates commands, a
        /// thumbnail change refreshes the staging image, and a stack change re-derives animation
        /// editing and, in the editor, rebuilds its state.
        /// </summary>
        private void pic_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("HasPerspectiveStack", StringComparison.InvariantCultureIgnoreCase))
            {
                UpdateCommands();
            }
            else if (e.PropertyName.Equals("ThumbName", StringComparison.InvariantCultureIgnoreCase))
            {
                StagingImage.UpdateThumb(sender as IPicture);
            }
            else if (e.PropertyName.Equals("AccelStacks", StringComparison.InvariantCultureIgnoreCase))
            {
                // In the editor, every frame handler is moved onto the animation's current frames
                // and the first frame becomes current.
                CanEditAnimation = GetCanEditAnimation();
                if (PictureMode == PictureMode.EditAnimation && _bShowingPicture)
                {
                    IAnimation animModel = _currentPicture.Animation;

                    // Have to do this for second try in case's of FxStack updates.
                    foreach (var effect in animModel.AnimationFrames)
                    {
                        effect.PropertyChanged -= FX_PropertyChanged;
                    }

                    IAnimationFrame first = null;
                    bool _tempFirst = true;

                    foreach (IAnimationFrame effect in animModel.AnimationFrames)
                    {
                        if (_tempFirst)
                        {
                            first = effect;
                            _tempFirst = false;
                        }

                        effect.PropertyChanged += FX_PropertyChanged;
                    }

                    if (first != null)
                    {
                        // The first frame is set synchronously on the dispatcher at Send priority,
                        // so it is current before the notifications below go out.
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Send, new Action(() => { CurrentFrame = first; }));
                    }

                    // Both the picture and its animation raise change notices, so bindings re-read
                    // the animation and its frame list.
                    IModelNotifier notifier = _currentPicture as IModelNotifier;
                    if (notifier != null)
                    {
                        notifier.NotifyPropertyChanged("Animation");
                    }

                    notifier = animModel as IModelNotifier;
                    if (notifier != null)
                    {
                        notifier.NotifyPropertyChanged("AnimationFrames");
                        // A Reset collection change makes bindings re-read the whole frame list.
                        notifier.NotifyCollectionChanged("AnimationFrames", new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
                    }

                    // Thumbnails are regenerated in full and the duration recomputed after the
                    // rebuild.
                    GenerateThumbnails(true);
                    UpdateDuration();
                }
            }
        }

        private void OnRejectPicturesEvent(AlsarelUIEventArgs eventArgs)
        {
            // Only a reject in this window that takes the picture on show moves on from it.
            IList<IPicture> rejectedPics = eventArgs.Payload as IList<IPicture>;
            if (IsValidContext(eventArgs.Context) && _bShowingPicture && rejectedPics != null && rejectedPics.Contains(_currentPicture))
            {
                HandleCurrentPictureRemoval(IsFirstPic(), 0);
            }
        }

        /// <summary>
        /// The payload must be this view model; the reject then follows the command's rating and
        /// index rules.
        /// </summary>
        private void OnRejectPictureEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context) && eventArgs.Payload == this)
            {
                OnRejectCommand(0);
            }
        }

        private void OnUnRejectPicturesEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context) && eventArgs.Payload == this)
            {
                OnUnRejectCommand((sbyte)0);
            }
        }

        /// <summary>
        /// Payloads other than a picture are ignored.
        /// </summary>
        private void OnSelectPicEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context) && eventArgs.Payload is IPicture)
            {
                IPicture pic = eventArgs.Payload as IPicture;
                CurrentPicture = pic;
            }
        }

        /// <summary>
        /// The payload must be a bool that shows or hides the depth map.
        /// </summary>
        private void OnShowDepthMapEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                View.ShowDepthMap((bool)eventArgs.Payload);
            }
        }

        private void OnChangeStereoBaselineEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context) && eventArgs.Payload != null && PlayerMode != NGStereoMode.kOff)
            {
                // Parameter values are "Up" and "Down", case-insensitive. Other strings change
                // nothing here but are still forwarded to fullscreen.
                string parameter = (string)eventArgs.Payload;

                // Baseline changes are forwarded to fullscreen as well as to this view, so both
                // views keep the same stereo baseline.
                if (_showingFullscreen)
                {
                    _fvm.OnChangeStereoBaselineCommand(parameter);
                }

                if (parameter.Equals("Up", StringComparison.InvariantCultureIgnoreCase))
                {
                    View.IncrementStereoBaseline();
                }
                else if (parameter.Equals("Down", StringComparison.InvariantCultureIgnoreCase))
                {
                    View.DecrementStereoBaseline();
                }
            }
        }

        /// <summary>
        /// Local auto-play state; each event flips it and passes it to the view.
        /// </summary>
        private bool _autoPlaying = false;
        private void OnToggleAutoPlayEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                _autoPlaying = !_autoPlaying;

                View.AutoPlay(_autoPlaying);
            }
        }

        private void OnShowEDOFEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                View.ShowEDOF();
            }
        }

        /// <summary>
        /// A null payload turns stereo off; otherwise the payload must be an NGStereoMode.
        /// </summary>
        private void OnShow3DEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                if (eventArgs.Payload != null)
                {
                    NGStereoMode mode = (NGStereoMode)eventArgs.Payload;
                    PlayerMode = mode;
                }
                else
                {
                    PlayerMode = NGStereoMode.kOff;
                }
            }
        }

        private void OnShowFullscreenEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                if (_showingFullscreen)
                {
                    if (_fvm != null)
                    {
                        // While fullscreen is open, a null payload closes it and a mode payload
                        // only switches the stereo mode.
                        if (eventArgs.Payload == null)
                        {
                            _fvm.CloseView();
                            FullscreenVM = null;
                        }
                        else
                        {
                            NGStereoMode mode = (NGStereoMode)eventArgs.Payload;
                            PlayerMode = mode;
                        }
                    }
                }
                else
                {
                    // Without a payload the current stereo mode is used.
                    NGStereoMode mode = PlayerMode;

                    if (eventArgs.Payload != null)
                    {
                        mode = (NGStereoMode)eventArgs.Payload;
                    }

                    if (_fvm == null)
                    {
                        // Assigning FullscreenVM also sets ShowingFullscreen to true, which the
                        // IsShowingFullscreenEvent below reports.
                        FullscreenVM = _container.Resolve<IFullscreen3DViewModel>();
                        _fvm.MyContext = MyContext;
                    }

                    // The screen is chosen once, from the shell window the first time fullscreen
                    // opens. -1 means not chosen yet.
                    if (_fullscreenScreen == -1)
                    {
                        // MyContext must be an IShellViewModel whose View is a Window for this
                        // screen detection.
                        var shell = (MyContext as IShellViewModel).View as Window;
                        _fullscreenScreen = Utilities.GetCurrentScreen(shell);
                    }

                    // Fullscreen receives the mode, this view model, the chosen screen and the
                    // current stereo baseline.
                    _fvm.Show3DView(mode, this, _fullscreenScreen, View.Renderer.StereoBaselineLength);
                }

                // The resulting fullscreen state is published on every event for this window,
                // whether it opened or closed.
                EventAggregator.GetEvent<IsShowingFullscreenEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = _showingFullscreen });
            }
        }

        private void OnPicturesDeletedEvent(AlsarelUIEventArgs eventArgs)
        {
            IList<IPicture> deletedPics = eventArgs.Payload as IList<IPicture>;

            // The payload must be a list of pictures; each one is compared with the current
            // picture.
            foreach (IPicture deletedPic in deletedPics)
            {
                if (_currentPicture == deletedPic)
                {
                    var wm = MyContext as IWindowModel;
                    if (wm.Pictures.Count == 0)
                    {
                        OnGoBackCommand(null);
                    }
                    else
                    {
                        // After a delete, the view jumps to the first picture still in the window.
                        foreach (IPicture pic in wm.Pictures)
                        {
                            CurrentPicture = pic;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only a single-picture delete of the current picture moves the view.
        /// </summary>
        private void OnPictureDeletedEvent(AlsarelUIEventArgs eventArgs)
        {
            IList<IPicture> deletedPics = eventArgs.Payload as IList<IPicture>;

            if (deletedPics != null && deletedPics.Count == 1 && _currentPicture == deletedPics[0])
            {
                HandleCurrentPictureRemoval(IsFirstPic(), 1);
            }
        }

        private void OnNextPictureEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context) && _currentPicture != null)
            {
                // Navigation restarts the 1 s timer that scrolls the filmstrip to the picture, so
                // rapid stepping scrolls only once. With no neighbour, a timer that was running
                // keeps running.
                bool t = this._updateThumbTimer.IsEnabled;
                this._updateThumbTimer.Stop();
                bool foundCurrentPic = false;
                IPicture nextPic = null;
                var wm = MyContext as IWindowModel;
                // Same forward walk as the CurrentPicture setter: the item right after the current
                // picture.
                foreach (IPicture p in wm.Pictures)
                {
                    if (foundCurrentPic)
                    {
                        nextPic = p;
                        break;
                    }
                    else if (p == _currentPicture)
                    {
                        foundCurrentPic = true;
                    }
                }

                if (nextPic != null)
                {
                    CurrentPicture = nextPic;
                    this._updateThumbTimer.Start();
                }
                else if (t)
                {
                    this._updateThumbTimer.Start();
                }
            }
        }

        private void OnPrevPictureEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context) && _currentPicture != null)
            {
                bool t = _updateThumbTimer.IsEnabled;

                _updateThumbTimer.Stop();

                IPicture prevPic = null;
                var wm = MyContext as IWindowModel;

                // The walk stops at the current picture, so prevPic ends as the item just before
                // it, or null when it is first.
                foreach (IPicture p in wm.Pictures)
                {
                    if (p == _currentPicture)
                    {
                        break;
                    }

                    prevPic = p;
                }

                if (prevPic != null)
                {
                    CurrentPicture = prevPic;

                    _updateThumbTimer.Start();
                }
                else if (t)
                {
                    _updateThumbTimer.Start();
                }
            }
        }

        private void OnShowFilmstripEvent(AlsarelUIEventArgs args)
        {
            if (IsValidContext(args.Context))
            {
                // The payload must be a bool.
                ShowingFilmstrip = (bool)args.Payload;
            }
        }

        private void OnSetDepthFXModeEvent(AlsarelUIEventArgs args)
        {
            if (IsValidContext(args.Context))
            {
                bool bEnter = (bool)args.Payload;

                if (bEnter)
                {
                    ExitDepthPicking();

                    // DepthFX always starts with the depth map hidden.
                    if (View.Renderer.DepthMapMode != NGDepthMapMode.DepthMapOff)
                    {
                        View.Renderer.DepthMapMode = NGDepthMapMode.DepthMapOff;
                    }

                    if (PictureMode == PictureMode.ColorPicker)
                    {
                        OnToggleColorPickerEvent(new AlsarelUIEventArgs { Context = MyContext });
                    }
                    else if (PictureMode == PictureMode.EditAnimation)
                    {
                        OnShowAnimationEditorEvent(new AlsarelUIEventArgs { Context = args.Context, Payload = false });
                    }
                    else if (PictureMode == PictureMode.DepthMapEditor)
                    {
                        OnCancelDepthEditCommand(null);
                    }

                    // The mode is set before the renderer enters DepthFX.
                    PictureMode = PictureMode.DepthFX;
                    View.Renderer.EnterDfxMode();
                }
                else
                {
                    if (PictureMode == PictureMode.DepthFX)
                    {
                        ExitDepthFxMode(PictureMode.Normal);
                    }
                }
            }
        }

        /// <summary>
        /// Same entry steps as the depth-editor toggle, but without publishing SetModalStateEvent;
        /// a false payload cancels the editor only if it is open.
        /// </summary>
        private void OnSetDepthMapEditorModeEvent(AlsarelUIEventArgs args)
        {
            if (IsValidContext(args.Context))
            {
                bool bEnter = (bool) args.Payload;

                if (bEnter)
                {
                    ExitDepthPicking();

                    if (PictureMode == PictureMode.ColorPicker)
                    {
                        OnToggleColorPickerEvent(new AlsarelUIEventArgs { Context = MyContext });
                    }
                    else if (PictureMode == PictureMode.EditAnimation)
                    {
                        OnShowAnimationEditorEvent(new AlsarelUIEventArgs { Context = args.Context, Payload = false });
                    }
                    else if (PictureMode == PictureMode.DepthFX)
                    {
                        ExitDepthFxMode();
                    }

                    DepthMapEditorVM = _container.Resolve<IDepthEditorViewModel>();
                    DepthMapEditorVM.MyContext = MyContext;
                    DepthMapEditorVM.CurrentPicture = CurrentPicture;
                    PictureMode = PictureMode.DepthMapEditor;
                }
                else
                {
                    if (PictureMode == PictureMode.DepthMapEditor)
                    {
                        OnCancelDepthEditCommand(null);
                    }
                }
            }
        }

        private void OnShowAnimationEditorEvent(AlsarelUIEventArgs args)
        {
            if (IsValidContext(args.Context))
            {
                bool bEnter = (bool)args.Payload;

                if (bEnter)
                {
                    ExitDepthPicking();

                    if (PictureMode == PictureMode.ColorPicker)
                    {
                        OnToggleColorPickerEvent(new AlsarelUIEventArgs { Context = MyContext });
                    }
                    else if (PictureMode == PictureMode.DepthMapEditor)
                    {
                        OnCancelDepthEditCommand(null);
                    }
                    else if (PictureMode == PictureMode.DepthFX)
                    {
                        ExitDepthFxMode();
                    }

                    // A timeline is created only while a picture is shown; the animation handlers
                    // are still attached when there is none.
                    if (_bShowingPicture)
                    {
                        TimelineView = _container.Resolve<ITimelineView>();
                        TimelineView.ViewModel = this;
                        TimelineView.Renderer = View.Renderer;
                    }

                    if (_currentPicture != null && _currentPicture.Animation != null)
                    {
                        foreach (var effect in _currentPicture.Animation.AnimationFrames)
                        {
                            effect.PropertyChanged += FX_PropertyChanged;
                        }

                        UpdateDuration();
                        _currentPicture.Animation.PropertyChanged += Animation_PropertyChanged;
                    }

                    // The renderer switches to animation mode, and both its time and the playhead
                    // start at 0.
                    PictureMode = PictureMode.EditAnimation;
                    View.Renderer.Mode = NGPlayerMode.kAnimation;
                    View.Renderer.CurrentAnimationTime = 0;
                    PlayheadPosition = 0;

                    GenerateThumbnails(true);
                }
                else
                {
                    if (PictureMode == PictureMode.EditAnimation)
                    {
                        if (_currentPicture != null && _currentPicture.Animation != null)
                        {
                            foreach (var effect in _currentPicture.Animation.AnimationFrames)
                            {
                                effect.PropertyChanged -= FX_PropertyChanged;
                            }
                        }

                        PictureMode = PictureMode.Normal;
                        // The renderer returns to normal mode when the editor closes.
                        View.Renderer.Mode = NGPlayerMode.kNormal;

                        // Leaving the editor unhooks the frame handlers and disposes the timeline
                        // before clearing it.
                        if (TimelineView != null)
                        {
                            (TimelineView as IDisposable).Dispose();
                        }

                        TimelineView = null;
                    }
                }
            }
        }

        /// <summary>
        /// The payload must be NGCropParameters. The crop is written into the picture's view
        /// parameters, pushed to the view and recomputed, in the same order as DoCrop.
        /// </summary>
        private void OnSetCropStateEvent(AlsarelUIEventArgs args)
        {
            if (IsValidContext(args.Context))
            {
                if (args.Payload != null)
                {
                    NGCropParameters crop = (NGCropParameters)args.Payload;

                    var vp = CurrentPicture.ViewParameters;
                    vp.cropAng = crop.cropAng;
                    vp.cropTop = crop.cropTop;
                    vp.cropLeft = crop.cropLeft;
                    vp.cropBottom = crop.cropBottom;
                    vp.cropRight = crop.cropRight;

                    CurrentPicture.ViewParameters = vp;

                    View.UpdateViewProperties(vp);
                    View.Renderer.ComputeCrop();
                }
            }
        }

        /// <summary>
        /// Reapplies the window's current profile whatever the payload holds.
        /// </summary>
        private void OnColorProfileChangedEvent(AlsarelUIEventArgs args)
        {
            if (IsValidContext(args.Context))
            {
                View.SetColorProfile((MyContext as IWindowModel).ColorProfile);
            }
        }
        #endregion Events

        private void ExitDepthFxMode(PictureMode? picMode = null)
        {
            // Leaving DepthFX clears solo, the renderer selection and the overlays before the
            // renderer exits the mode. PictureMode changes only when a target mode is given.
            ClearDfxSolo(false, true);
            // -1 with null clears the renderer's solo filter.
            SoloData(-1, null);
            ClearDfxSelections();
            _selectedFxData = null;
            DisconnectRadialOverlay();
            DisconnectImageInsertOverlay();

            if (picMode != null)
            {
                PictureMode = (PictureMode)picMode;
            }
            View.Renderer.ExitDfxMode();
        }

        private void ClearDfxSolo(bool solo, bool edit)
        {
            // solo is written to every mask and effect; edit leaves only enabled filters editable.
            _CurrentSession = _depthFXSessionInfo.LoadSession(_currentPicture, EventAggregator);

            if (_CurrentSession != null)
            {
                foreach (FilterContainer cont in _CurrentSession.FilterContainers)
                {
                    foreach (FilterMask mask in cont.Masks)
                    {
                        mask.IsSolo = solo;
                        bool bEdit = edit;
                        // With edit on, each filter stays editable only if it is enabled; with
                        // edit off, none stays editable.
                        if (edit)
                        {
                            bEdit = mask.IsEnabled;
                        }
                        mask.CanEdit = bEdit;
                    }
                    foreach (FilterEffect effect in cont.Effects)
                    {
                        effect.IsSolo = solo;
                        bool bEdit = edit;
                        if (edit)
                        {
                            bEdit = effect.IsEnabled;
                        }
                        effect.CanEdit = bEdit;
                    }
                }
            }
        }

        /// <summary>
        /// Only the renderer's selection is cleared; callers clear the cached data themselves.
        /// </summary>
        private void ClearDfxSelections()
        {
            View.Renderer.ClearDfxSelection();
        }

        private void UpdateDfxOutputMode()
        {
            // Auto forces colour output and NonComposited forces depth output. Custom shows depth
            // for a selected mask and colour otherwise, including when nothing is selected.
            switch (_DfxOverlayDisplayMode)
            {
                case DfxDisplayMode.Auto:
                    {
                        // Force output mode.
                        View.Renderer.SetDfxOutputMode(NGPlayerDepthFxOutputMode.kNonCompositedColor);

                        break;
                    }
                case DfxDisplayMode.NonComposited:
                    {
                        // Force output mode.
                        View.Renderer.SetDfxOutputMode(NGPlayerDepthFxOutputMode.kNonCompositedDepth);

                        break;
                    }
                case DfxDisplayMode.Custom:
                    {
                        if (_selectedFxData != null && _selectedFxData.Count > 0)
                        {
                            if (_selectedFxData[0] is IFilterMask)
                            {
                                // Force output mode.
                                View.Renderer.SetDfxOutputMode(NGPlayerDepthFxOutputMode.kNonCompositedDepth);
                            }
                            else if (_selectedFxData[0] is IFilterEffect)
                            {
                                // Force output mode.
                                View.Renderer.SetDfxOutputMode(NGPlayerDepthFxOutputMode.kNonCompositedColor);
                            }
                            else
                            {
                                // Force output mode.
                                View.Renderer.SetDfxOutputMode(NGPlayerDepthFxOutputMode.kNonCompositedColor);
                            }
                        }
                        else
                        {
                            // Force output mode.
                            View.Renderer.SetDfxOutputMode(NGPlayerDepthFxOutputMode.kNonCompositedColor);
                        }

                        break;
                    }
            }
        }

        private void CalcDfxOverlay()
        {
            // Only one overlay exists at a time: a radial mask wins over an image insert, and both
            // are removed outside DepthFX mode.
            ShowDfxMaskOverlay = (_dfxRadialData != null);
            ShowDfxImageInsOverlay = (_dfxImageInsData != null);
            ShowDfxOverlay = (PictureMode == PictureMode.DepthFX && (ShowDfxMaskOverlay || ShowDfxImageInsOverlay));

            if (ShowDfxOverlay)
            {
                _CurrentSession = _depthFXSessionInfo.LoadSession(_currentPicture, EventAggregator);

                if (_CurrentSession != null)
                {
                    if (ShowDfxMaskOverlay)
                    {
                        DisconnectImageInsertOverlay();

                        // bExisting tells the overlay whether it is being reused or was just
                        // created.
                        bool bExisting = (RadialView != null);
                        if (RadialView == null)
                        {
                            RadialView = _container.Resolve<IRadialOverlayView>();
                            RadialView.DragStarted += OverlayView_DragStarted;
                            RadialView.DragCompleted += OverlayView_DragCompleted;
                        }


                        // bExisting false tells the overlay it was just resolved.
                        RadialView.ShowOverlay(_dfxRadialData, _currentPicture, View.Renderer, this, bExisting);
                    }
                    else if (ShowDfxImageInsOverlay)
                    {
                        DisconnectRadialOverlay();

                        bool bExisting = (ImageInsView != null);
                        if (ImageInsView == null)
                        {
                            ImageInsView = _container.Resolve<IImageInsOverlayView>();
                            ImageInsView.DragStarted += OverlayView_DragStarted;
                            ImageInsView.DragCompleted += OverlayView_DragCompleted;
                        }


                        ImageInsView.ShowOverlay(_dfxImageInsData, _currentPicture, View.Renderer, this, bExisting);
                    }
                }
            }
            else
            {
                DisconnectRadialOverlay();
                DisconnectImageInsertOverlay();
            }
        }

        /// <summary>
        /// The radial data is cleared with the view, so a later CalcDfxOverlay shows no radial
        /// overlay until a new selection arrives.
        /// </summary>
        private void DisconnectRadialOverlay()
        {
            if (RadialView != null)
            {
                _dfxRadialData = null;
                RadialView.DragStarted -= OverlayView_DragStarted;
                RadialView.DragCompleted -= OverlayView_DragCompleted;
                (RadialView as IDisposable).Dispose();
                RadialView = null;
            }
        }

        private void DisconnectImageInsertOverlay()
        {
            if (ImageInsView != null)
            {
                _dfxImageInsData = null;
                ImageInsView.DragStarted -= OverlayView_DragStarted;
                ImageInsView.DragCompleted -= OverlayView_DragCompleted;
                (ImageInsView as IDisposable).Dispose();
                ImageInsView = null;
            }
        }

        /// <summary>
        /// Drag start and end on either overlay go to the session loaded last, bracketing the edit.
        /// </summary>
        void OverlayView_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            _CurrentSession.EndDrag(true);
        }

        void OverlayView_DragStarted(object sender, DragStartedEventArgs e)
        {
            _CurrentSession.StartDrag();
        }

        /// <summary>
        /// Captured when colour picking starts; the cancel command compares against it to restore
        /// the earlier white balance.
        /// </summary>
        private IViewParameters _oldViewParams;
        private IList<SetViewParameterPropertyDelegate> _viewParameterPropertiesToSave;

        private void SetWhiteBalanceInfo(NGWhiteBalanceMode nGWhiteBalanceMode, int temp, int tint)
        {
            // The list of properties to save is rebuilt on each call. The same values are applied
            // under preview mode for display and then persisted.
            _viewParameterPropertiesToSave = new List<SetViewParameterPropertyDelegate>();

            // The save list gets the same three values that the preview applies below.
            SaveViewProperty(delegate(IViewParameters vp) 
            { 
                vp.whiteBalanceMode = nGWhiteBalanceMode;
                vp.temperature = temp;
                vp.tint = tint;
            });

            EnterPreviewMode();

            UpdateViewProperty(delegate(IViewParameters vp) 
            { 
                vp.temperature = temp; 
                vp.tint = tint;
                vp.whiteBalanceMode = nGWhiteBalanceMode;
            });

            ExitPreviewMode();

            SaveViewProperties(_viewParameterPropertiesToSave);
        }

        /// <summary>
        /// Appends to the list that SetWhiteBalanceInfo created for this call.
        /// </summary>
        private void SaveViewProperty(SetViewParameterPropertyDelegate setPropertyOnViewParameters)
        {
            _viewParameterPropertiesToSave.Add(setPropertyOnViewParameters);
        }

        /// <summary>
        /// Unreject is offered only while the parent pictures view is filtered to "Rejected",
        /// compared ignoring case.
        /// </summary>
        private void EvalCanUnreject()
        {
            if (_ParentContext is IPicturesViewModel)
            {
                CanUnreject = (_ParentContext as IPicturesViewModel).CurrentFilter.Equals("Rejected", StringComparison.InvariantCultureIgnoreCase);
            }
            else
            {
                CanUnreject = false;
            }
        }

        /// <summary>
        /// Called at the start of every picture switch.
        /// </summary>
        private void ResetAnalytics()
        {
            // reset our edited policy
            _editedAnimation = false;
        }

        private void RemoveListeners()
        {
            if (_currentPicture != null)
            {
                _currentPicture.PropertyChanged -= pic_PropertyChanged;

                // Frame and animation handlers are attached only in the animation editor, so they
                // are detached only in that mode.
                if (PictureMode == PictureMode.EditAnimation)
                {
                    foreach (var effect in _currentPicture.Animation.AnimationFrames)
                    {
                        effect.PropertyChanged -= FX_PropertyChanged;
                    }

                    _currentPicture.Animation.PropertyChanged -= Animation_PropertyChanged;
                }

                _currentPicture.Operations.OperationStatuses.CollectionChanged -= OperationStatuses_CollectionChanged;

                // The progress bar is reset, so the next picture starts without a stale operation.
                ShowProgress = false;
                CurrentProgress.SetBaseProgress(null);
            }

            // Overlays are disconnected even when there is no picture.
            DisconnectRadialOverlay();
            DisconnectImageInsertOverlay();

        }

        private void CloseDepthMapEditor()
        {
            // The mode changes first, so the setter publishes the modal end and hides overlays
            // before the editor view model goes.
            PictureMode = PictureMode.Normal;

            if (DepthMapEditorVM != null)
            {
                // The property is cleared before disposal so bindings release the editor before it
                // is torn down.
                var vm = _DepthMapEditorVM;
                DepthMapEditorVM = null;
                (vm as IDisposable).Dispose();
            }
        }

        private IList<IPicture> GetSlideshowPictures()
        {
            IList<IPicture> pictures = new List<IPicture>();
            var wm = MyContext as IWindowModel;
            // The slideshow covers the pictures after the current one. When the current picture is
            // last, it covers all the others instead. For the list A,B,C, current B gives [C] and
            // current C gives [A,B].
            bool pastCurrentPic = IsLastPic();

            foreach (IPicture p in wm.Pictures)
            {
                if (pastCurrentPic && p != _currentPicture)
                {
                    pictures.Add(p);
                }
                else if (p == _currentPicture)
                {
                    pastCurrentPic = true;
                }
            }

            return pictures;
        }

        /// <summary>
        /// Cancels the latest thumbnail task; replaced each time a new task starts.
        /// </summary>
        private CancellationTokenSource _genTokenSource;
        /// <summary>
        /// The latest thumbnail task, awaited after cancellation by a regenerating call.
        /// </summary>
        private Task<KeyValuePair<IPicture, ObservableCollection<KeyValuePair<IAnimationFrame, string>>>> _genTask = null;

        /// <summary>
        /// Worker-thread body. It renders each requested thumbnail and stops between frames on
        /// cancellation. If the picture is still current, it merges in the entries it did not
        /// render and publishes the result on the dispatcher. It returns the picture paired with
        /// the new entries.
        /// </summary>
        private KeyValuePair<IPicture, ObservableCollection<KeyValuePair<IAnimationFrame, string>>>
            GenFramesForPicture(IPicture pic, IList<KeyValuePair<IAnimationFrame, string>> frames, CancellationToken cancelToken)
        {
            // This will be slow and should be done on a different thread.
            ObservableCollection<KeyValuePair<IAnimationFrame, string>> newAnimationThumbs = new ObservableCollection<KeyValuePair<IAnimationFrame, string>>();

            foreach (KeyValuePair<IAnimationFrame, string> frameSet in frames)
            {
                // Cancellation is checked before each slow thumbnail render, so a cancelled run
                // stops between frames rather than in the middle of one.
                if (cancelToken.IsCancellationRequested)
                {
                    cancelToken.ThrowIfCancellationRequested();
                }

                // Each thumbnail is rendered at its keyframe's start time.
                TimeSpan kTime = GetKeyframeTime(frameSet.Key);
                _libraryProvider.GetAnimationThumb(pic, (float)kTime.TotalSeconds, frameSet.Value);
                newAnimationThumbs.Add(new KeyValuePair<IAnimationFrame, string>(frameSet.Key, frameSet.Value));
            }

            if (cancelToken.IsCancellationRequested)
            {
                cancelToken.ThrowIfCancellationRequested();
            }

            // Results are published only if the picture is still current, so a late run for a
            // picture the user has left does not overwrite the new picture's thumbnails.
            if (pic == _currentPicture)
            {
                // check for things we didn't regen
                foreach(var alreadyExisting in AnimationThumbs)
                {
                    // found tells whether this existing entry's frame was rendered in this run;
                    // entries that were not are carried over, matched by frame reference.
                    bool found = false;
                    foreach(var newObj in newAnimationThumbs)
                    {
                        if (ReferenceEquals(newObj.Key, alreadyExisting.Key))
                        {
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        newAnimationThumbs.Add(alreadyExisting);
                    }
                }
                // AnimationThumbs is bound in the UI, so it is assigned on the dispatcher thread
                // rather than on this worker thread.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Send, new Action(() =>
                {
                    AnimationThumbs = newAnimationThumbs;
                }));
            }

            return new KeyValuePair<IPicture, ObservableCollection<KeyValuePair<IAnimationFrame, string>>>(pic, newAnimationThumbs);
        }

        /// <summary>
        /// Replaces the collection with one holding the current frame's effect name, or an empty
        /// one when no frame is current.
        /// </summary>
        private void UpdateSelectedEffects()
        {
            SelectedEffects = new ObservableCollection<string>();

            if (_currentFrame != null)
            {
                SelectedEffects.Add(_currentFrame.AnimationEffect.ToString());
            }
        }

        private void UpdateCurrentFrame()
        {
            // Example: lengths 2,2,0 and playhead 3 select the second frame; playhead 4 runs
            // through and keeps the 0 s closing frame.
            IAnimationFrame resultFrame = null;
            float time = 0;
            foreach (IAnimationFrame frame in CurrentPicture.Animation.AnimationFrames)
            {
                resultFrame = frame;
                // The current frame is the one whose span contains the playhead. At or beyond the
                // end, the loop runs through and the last frame is kept.
                if (time + frame.TimeOffset > _playheadPosition)
                {
                    break;
                }
                time += frame.TimeOffset;
            }
            _currentFrame = resultFrame;
            OnPropertyChanged("CurrentFrame");
            UpdateSelectedEffects();
        }

        /// <summary>
        /// Runs after each user seek and keyframe edit.
        /// </summary>
        private void CheckIsOnKeyframe()
        {
            IAnimationFrame kf = GetKeyframeFromPosition(_playheadPosition);
            IsOnKeyframe = (kf != null);
        }

        private IAnimationFrame GetKeyframeFromPosition(float timeOffset)
        {
            float keyframeTime = 0;

            IAnimationFrame kf = null;

            foreach (IAnimationFrame frame in CurrentPicture.Animation.AnimationFrames)
            {
                kf = frame;

                // A keyframe is the start of a frame. The loop stops at the frame whose span
                // contains the position. With lengths 2,2,0 and a position of 2.1, keyframeTime is
                // 2 and the second frame is the candidate.
                if (keyframeTime + frame.TimeOffset > timeOffset)
                    break;

                keyframeTime += frame.TimeOffset;
            }

            // The position counts as on a keyframe within 0.15 s of its start. In the example,
            // diff 0.1 returns the second frame, while 2.3 returns null.
            float margin = 0.15f;
            float diff = (float)Math.Abs(timeOffset - keyframeTime);

            if (diff <= margin)
            {
                return kf;
            }

            return null;
        }

        /// <summary>
        /// Returns the frame whose span strictly contains the position, with the offset into it. A
        /// position at or past the total length returns null with splitTime 0, so a 0 s frame is
        /// never returned.
        /// </summary>
        private IAnimationFrame FindEffect(float secondMark, out float splitTime)
        {
            IAnimationFrame resultEffect = null;
            float time = 0;
            splitTime = 0;

            foreach (IAnimationFrame frame in CurrentPicture.Animation.AnimationFrames)
            {
                if (secondMark < time + frame.TimeOffset)
                {
                    splitTime = secondMark - time;
                    resultEffect = frame;
                    break;
                }
                time += frame.TimeOffset;
            }

            return resultEffect;
        }

        private IAnimationFrame _prevKF;
        private IAnimationFrame _nextKF;
        /// <summary>
        /// Backing field for CurrentFrame; UpdateCurrentFrame and the modify command write it
        /// directly to skip the setter's timeline seek.
        /// </summary>
        private IAnimationFrame _currentFrame;

        /// <summary>
        /// Creates a frame from the renderer's current view, hooks its length changes and returns
        /// it. Callers pass -1 when appending and index + 1 when inserting after a split frame.
        /// </summary>
        private IAnimationFrame AddEffect(NGAnimationEffect fxType, double length = DEFAULTFXLENGTH, int index = -1)
        {
            IViewParameters vp = View.Renderer.ViewParameters;
            IAnimation anim = _currentPicture.Animation;
            var pic = _currentPicture;

            NGPoint panPoint = new NGPoint { m_x = vp.panX, m_y = vp.panY };
            float zoom = vp.zoom;
            float focus = vp.focus;
            // The centre offset is always created at 0, 0.
            NGPoint centerOffset = new NGPoint { m_x = 0, m_y = 0 };
            NGPoint perspectiveOffset = new NGPoint { m_x = vp.perspectiveU, m_y = vp.perspectiveV };
            IAnimationFrame frame = anim.CreateAnimationFrame(pic, panPoint, zoom, focus, centerOffset, perspectiveOffset, fxType, (float)length, index);
            frame.PropertyChanged += FX_PropertyChanged;

            return frame;
        }

        private void UpdateDuration()
        {
            // add up all the effect lengths
            _AnimationDuration = 0;
            foreach (IAnimationFrame effect in _currentPicture.Animation.AnimationFrames)
            {
                _AnimationDuration += effect.TimeOffset;
            }

            TotalTime = TimeSpan.FromSeconds(_AnimationDuration);
        }

        private bool HasCrop(IViewParameters vp)
        {
            return (vp.cropAng != 0 ||
                  vp.cropBottom != 1.0 ||
                  vp.cropTop != 0 ||
                  vp.cropLeft != 0 ||
                  vp.cropRight != 0);
        }

        /// <summary>
        /// vp is written in place, assigned back to the picture and pushed to the view, and then
        /// the renderer recomputes the crop.
        /// </summary>
        private void DoCrop(ref IViewParameters vp)
        {
            // The crop angle is stored with the opposite sign to CropVM.Rotation.
            vp.cropAng = -(float)CropVM.Rotation;
            // Top and left come from the oriented top-left corner, bottom and right from the
            // oriented bottom-right.
            vp.cropTop = (float)CropVM.OrientedTopLeft.Y;
            vp.cropLeft = (float)CropVM.OrientedTopLeft.X;
            vp.cropBottom = (float)CropVM.OrientedBottomRight.Y;
            vp.cropRight = (float)CropVM.OrientedBottomRight.X;

            CurrentPicture.ViewParameters = vp;

            View.UpdateViewProperties(vp);
            View.Renderer.ComputeCrop();
        }

        private void UpdatePictureStartMode()
        {
        }

        /// <summary>
        /// Refreshes only the commands whose predicates depend on renderer readiness, busy state or
        /// the perspective stack.
        /// </summary>
        private void UpdateCommands()
        {
            ShowEDOFCommand.RaiseCanExecuteChanged();
            CommitCropCommand.RaiseCanExecuteChanged();
            CancelCropCommand.RaiseCanExecuteChanged();
            GoBackCommand.RaiseCanExecuteChanged();
            ResetCropCommand.RaiseCanExecuteChanged();
            CommitColorPickerCommand.RaiseCanExecuteChanged();
            CancelColorPickerCommand.RaiseCanExecuteChanged();
            CommitDepthEditCommand.RaiseCanExecuteChanged();
            CancelDepthEditCommand.RaiseCanExecuteChanged();
            ResetDepthEditCommand.RaiseCanExecuteChanged();
        }

        private bool IsFirstPic()
        {
            bool retVal = false;
            var wm = MyContext as IWindowModel;

            // Only the first element is compared; an empty list returns false.
            foreach (IPicture p in wm.Pictures)
            {
                retVal = (p == _currentPicture);
                break;
            }

            return retVal;
        }

        /// <summary>
        /// True when the picture sits at the last index. A picture missing from an empty list also
        /// gives true, since -1 equals 0 - 1.
        /// </summary>
        private bool IsLastPic()
        {
            var wm = MyContext as IWindowModel;
            int currPicIndex = wm.Pictures.GetIndexOf<IPicture>(_currentPicture);

            return (currPicIndex == wm.Pictures.Count - 1);
        }

        private void HandleCurrentPictureRemoval(bool isFirst, int countCheck)
        {
            var wm = MyContext as IWindowModel;
            // countCheck is 0 for a reject and 1 for a single delete, so going back happens when
            // the removed picture was the only one left.
            if (wm.Pictures.Count == countCheck)
            {
                OnGoBackCommand(null);
            }
            else if (isFirst)
            {
                OnNextPictureEvent(new AlsarelUIEventArgs { Context = MyContext });
            }
            else
            {
                OnPrevPictureEvent(new AlsarelUIEventArgs { Context = MyContext });
            }
        }

        private void _updateThumbTimer_Tick(object sender, EventArgs e)
        {
            // The timer is single-shot: it stops itself before scrolling the filmstrip.
            _updateThumbTimer.Stop();
            View.ShowPicInFilmstrip(_currentPicture);
        }

        /// <summary>
        /// Forwards the filter to the view and records one filter-applied analytics event.
        /// </summary>
        public void ApplyFilter(string filterName)
        {
            View.ApplyFilter(filterName);
            
            NGAnalyticsSession.GetInstance().AddFilterAppliedEvent(true, filterName, 1);
        }

        /// <summary>
        /// Resetting the picker mode publishes the end of DOF sliding, and picking is turned off in
        /// the view.
        /// </summary>
        private void ExitDepthPicking()
        {
            DepthPickerMode = PickerMode.None;
            View.DepthPicking(false);
        }

        #region IDropTarget Members

        public void AddNew(object parentContext, object source, object dataToDrop, bool isMove, IDragSource ds)
        {
        }

        /// <summary>
        /// Only an object array whose first item is an animation effect is handled; anything else
        /// is ignored.
        /// </summary>
        public void Insert(object parentContext, object target, object dataToDrop, bool isMove, IDragSource ds)
        {
            if (dataToDrop is object[])
            {
                object[] masterList = dataToDrop as object[];
                if (masterList[0] is IAnimEffect)
                {
                    IAnimEffect dragData = masterList[0] as IAnimEffect;

                    IAnimationFrame destination = target as IAnimationFrame;
                    // A dropped effect applies only to frames with a positive length, never to the
                    // closing 0 s frame.
                    if (destination != null && destination.TimeOffset > 0)
                    {
                        (target as IAnimationFrame).AnimationEffect = dragData.Effect;
                        UpdateDuration();
                        TimelineView.UpdatePlayhead();
                        UpdateAnimation();
                    }
                }
            }
        }

        /// <summary>
        /// The drop-target answers are fixed: drops go into a target, never before it, never within
        /// the same container, and imports are refused.
        /// </summary>
        public bool IsInsertInto(object parentContext, object dataToDrop)
        {
            return true;
        }

        public bool IsInsertBefore { get { return false; } }

        public bool IsSameContainerDrop() { return false; }

        public bool CanImportInto { get { return false; } }

        public bool IsImportInto(IDragSource ds) { return false; }

        #endregion

        #region IPictureViewModel Members

        /// <summary>
        /// Explicit interface implementation that forwards to the base MyContext.
        /// </summary>
        object IPictureViewModel.MyContext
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

        #endregion
    }
}
