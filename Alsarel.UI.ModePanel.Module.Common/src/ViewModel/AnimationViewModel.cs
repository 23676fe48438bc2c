/*
 * Drives the animation panel. It keeps a fixed list of eight animation effects and five
 * transitions, and follows the shell's current context down to a picture view model and that view
 * model's current picture. Whenever any of these change, it recomputes the panel flags, the
 * selected effect and the warning icon. SetContext attaches to the shell, the PVM setter attaches
 * to the picture view model, and the CurrentPicture setter attaches to the picture and its
 * operation statuses; every handler funnels into UpdateView. Each setter detaches from the old
 * object before attaching to the new one, so only the current chain raises updates. Running
 * SelectEffectCommand publishes ApplyEffectEvent with the stored context and the selected effect's
 * enum value.
 */
namespace Alsarel.UI.ModePanel.Module.Common.ViewModel
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using Alsarel.Resources.Common.Properties;
    using Alsarel.UI.Common;
    using Alsarel.UI.Common.Events;
    using Alsarel.UI.Images.Module.Common.ViewModel;
    using Alsarel.UI.Models;
    using Alsarel.UI.ModePanel.Module.Common.View;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;

    /// <summary>
    /// Implements IAnimationViewModel; the explicit MyContext member at the end forwards to the
    /// base class so the view can reach the context through the interface alone.
    /// </summary>
    public class AnimationViewModel : ViewModelBase, IAnimationViewModel
    {
        //// ===========================================================
        //// Fields

        private IShellViewModel _svm;

        private bool _ShowWarningIcon;
        private bool _showingTransitions;
        private bool _showingEffects;
        private bool _CanDoEffects;
        private bool _CanDoTransitions;
        private IAnimEffect _CurrentEffect;

        /// <summary>
        /// Picture view model reached through the shell; its CurrentFrame decides which effect is
        /// selected and its CurrentPicture decides the warning icon.
        /// </summary>
        private IPictureViewModel _pvm;
        private IPicture _currentPicture;

        private string _WarningText = string.Empty;

        /// <summary>
        /// Filled once by Init in the constructor; assigning a whole new collection through the
        /// setter raises TransitionList so bindings follow it.
        /// </summary>
        private ObservableCollection<IAnimTransition> _transitionList = new ObservableCollection<IAnimTransition>();
        private ObservableCollection<IAnimEffect> _effectList = new ObservableCollection<IAnimEffect>();

        //// ===========================================================
        //// Properties

        public IAnimationView View
        {
            get;
            set;
        }

        /// <summary>
        /// Created in the constructor after the view is attached; executing it runs
        /// OnSelectEffectCommand, which ignores its argument.
        /// </summary>
        public AppCommand<object> SelectEffectCommand { get; set; }

        public IAnimEffect CurrentEffect
        {
            get
            {
                return _CurrentEffect;
            }

            set
            {
                // Reference comparison, so assigning the entry that is already current raises no
                // notification; the other setters below follow the same pattern.
                if (_CurrentEffect != value)
                {
                    _CurrentEffect = value;
                    OnPropertyChanged("CurrentEffect");
                }
            }
        }

        public IPictureViewModel PVM
        {
            get
            {
                return _pvm;
            }

            set
            {
                // The old handler is removed before switching, so a replaced picture view model
                // can no longer trigger UpdateView here.
                if (_pvm != value)
                {
                    if (_pvm != null)
                    {
                        _pvm.PropertyChanged -= this.PictureVM_PropertyChanged;
                    }

                    _pvm = value;

                    if (_pvm != null)
                    {
                        _pvm.PropertyChanged += this.PictureVM_PropertyChanged;
                        // Pulls the new view model's picture at once instead of waiting for its
                        // next CurrentPicture notification; a null view model clears the picture
                        // and its subscriptions.
                        CurrentPicture = _pvm.CurrentPicture;
                    }
                    else
                    {
                        CurrentPicture = null;
                    }

                    OnPropertyChanged("PVM");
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
                if (_currentPicture != value)
                {
                    // Both handlers come off the outgoing picture, matching the two added below,
                    // so its property and operation-status changes stop reaching UpdateView.
                    if (_currentPicture != null)
                    {
                        _currentPicture.PropertyChanged -= this.Picture_PropertyChanged;
                        _currentPicture.Operations.OperationStatuses.CollectionChanged -= this.OperationStatuses_CollectionChanged;
                    }

                    _currentPicture = value;

                    if (_currentPicture != null)
                    {
                        _currentPicture.PropertyChanged += this.Picture_PropertyChanged;
                        // Any add, remove or reset in the picture's operation statuses reruns
                        // UpdateView, which recomputes the warning icon.
                        _currentPicture.Operations.OperationStatuses.CollectionChanged += this.OperationStatuses_CollectionChanged;
                    }

                    OnPropertyChanged("CurrentPicture");
                }
            }
        }

        public bool ShowingEffects
        {
            get
            {
                return _showingEffects;
            }

            set
            {
                if (_showingEffects != value)
                {
                    _showingEffects = value;
                    OnPropertyChanged("ShowingEffects");
                }
            }
        }

        /// <summary>
        /// UpdateView sets this to true only while a shell is present and its current context is a
        /// picture view model.
        /// </summary>
        public bool CanDoEffects
        {
            get
            {
                return _CanDoEffects;
            }

            set
            {
                if (_CanDoEffects != value)
                {
                    _CanDoEffects = value;
                    OnPropertyChanged("CanDoEffects");
                }
            }
        }

        /// <summary>
        /// UpdateView sets this and CanDoTransitions to false on every call, and no other code here
        /// sets them.
        /// </summary>
        public bool ShowingTransitions
        {
            get
            {
                return _showingTransitions;
            }

            set
            {
                if (_showingTransitions != value)
                {
                    _showingTransitions = value;
                    OnPropertyChanged("ShowingTransitions");
                }
            }
        }

        public bool CanDoTransitions
        {
            get
            {
                return _CanDoTransitions;
            }

            set
            {
                if (_CanDoTransitions != value)
                {
                    _CanDoTransitions = value;
                    OnPropertyChanged("CanDoTransitions");
                }
            }
        }

        public ObservableCollection<IAnimTransition> TransitionList
        {
            get
            {
                return _transitionList;
            }

            set
            {
                if (_transitionList != value)
                {
                    _transitionList = value;
                    OnPropertyChanged("TransitionList");
                }
            }
        }

        public ObservableCollection<IAnimEffect> EffectList
        {
            get
            {
                return _effectList;
            }

            set
            {
                if (_effectList != value)
                {
                    _effectList = value;
                    OnPropertyChanged("EffectList");
                }
            }
        }

        /// <summary>
        /// Recomputed by GetWarning on each UpdateView; WarningText stays at the resource string
        /// set in the constructor.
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

        //// ===========================================================
        //// Constructor

        /// <summary>
        /// Initializes a new instance of the AnimationViewModel class
        /// </summary>
        public AnimationViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IAnimationView view)
            : base(eventAggr, regMgr)
        {
            // The warning text is fixed once here; only ShowWarningIcon toggles afterwards.
            WarningText = Resources.WarningRawProcessingAnimations;

            // The lists are filled before the view is attached, so the view already sees every
            // effect and transition when it receives its view model.
            Init();
            
            this.View = view;
            this.View.ViewModel = this;

            SelectEffectCommand = new AppCommand<object>(this.OnSelectEffectCommand);
        }

        //// ===========================================================
        //// Methods

        public void SetContext(object newContext)
        {
            // Detaching from the previous shell first means repeated SetContext calls leave at
            // most one shell subscription.
            if (_svm != null)
            {
                (_svm as INotifyPropertyChanged).PropertyChanged -= this.ShellViewModel_PropertyChanged;
            }

            this.MyContext = newContext;

            // A context that is not a shell leaves _svm null and PVM unchanged; UpdateView then
            // sets CanDoEffects to false.
            _svm = this.MyContext as IShellViewModel;

            if (_svm != null)
            {
                (_svm as INotifyPropertyChanged).PropertyChanged += this.ShellViewModel_PropertyChanged;

                // Only a picture view model replaces PVM; any other current context keeps the
                // previous PVM.
                if (_svm.CurrentContext is IPictureViewModel)
                {
                    PVM = _svm.CurrentContext as IPictureViewModel;
                }
            }

            // Runs even without a shell, so the flags are recomputed for every new context.
            UpdateView();
        }

        /// <summary>
        /// Picture View Model Buttons Property Changed Event Handler
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void PictureVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A frame change can carry a different AnimationEffect, so UpdateView reselects the
            // matching entry.
            if (e.PropertyName.Equals("CurrentFrame", StringComparison.InvariantCultureIgnoreCase))
            {
                UpdateView();
            }
            else if (e.PropertyName.Equals("CurrentPicture", StringComparison.InvariantCultureIgnoreCase))
            {
                // Goes through the CurrentPicture setter, so the picture and operation-status
                // subscriptions move to the new picture before the view is refreshed.
                CurrentPicture = _pvm.CurrentPicture;
                UpdateView();
            }
        }

        /// <summary>
        /// Shell View Model Property Changed Event Handler
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void ShellViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("CurrentContext", StringComparison.InvariantCultureIgnoreCase))
            {
                // As in SetContext, a context that is not a picture view model does not clear PVM;
                // UpdateView still runs and sets CanDoEffects to false.
                if (_svm.CurrentContext is IPictureViewModel)
                {
                    PVM = _svm.CurrentContext as IPictureViewModel;
                }

                UpdateView();
            }
        }

        /// <summary>
        /// Picture Model Property Changed Event Handler
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void Picture_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these two property names, compared without regard to case, trigger a refresh;
            // other picture changes are ignored.
            if (e.PropertyName.Equals("CanBeAdjusted", StringComparison.InvariantCultureIgnoreCase) ||
                e.PropertyName.Equals("IsReadOnly", StringComparison.InvariantCultureIgnoreCase))
            {
                UpdateView();
            }
        }

        /// <summary>
        /// Operation Status Collection Changed Event Handler
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void OperationStatuses_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Ignores what changed in the collection and recomputes everything.
            UpdateView();
        }

        /// <summary>
        /// Inits Transitions and Effects
        /// </summary>
        private void Init()
        {
            InitEffects();
            InitTransitions();
        }

        /// <summary>
        /// Adds eight effects in display order, each with a distinct NGAnimationEffect value, so
        /// SetSelectedEffect finds at most one match; all eight share the same preview image.
        /// </summary>
        private void InitEffects()
        {
            EffectList.Add(
                new AnimEffect()
                {
                    Name = Resources.Effect_Auto,
                    ImageFile = "pack://application:,,,/Alsarel;component/Images/Filters/8-track_80x960.png",
                    Effect = NGAnimationEffect.kAuto,
                    Description = Resources.Effect_Auto_Description
                }
            );

            EffectList.Add(
                new AnimEffect()
                {
                    Name = Resources.Effect_Basic,
                    ImageFile = "pack://application:,,,/Alsarel;component/Images/Filters/8-track_80x960.png",
                    Effect = NGAnimationEffect.kNone,
                    Description = Resources.Effect_Basic_Description
                }
            );

            EffectList.Add(
                new AnimEffect()
                {
                    Name = Resources.Effect_Reveal,
                    ImageFile = "pack://application:,,,/Alsarel;component/Images/Filters/8-track_80x960.png",
                    Effect = NGAnimationEffect.kReveal,
                    Description = Resources.Effect_Reveal_Description
                }
                );

            EffectList.Add(
                new AnimEffect()
                {
                    Name = Resources.Effect_Isolate,
                    ImageFile = "pack://application:,,,/Alsarel;component/Images/Filters/8-track_80x960.png",
                    Effect = NGAnimationEffect.kIsolate,
                    Description = Resources.Effect_Isolate_Description
                }
                );

            EffectList.Add(
                new AnimEffect()
                {
                    Name = Resources.Effect_SnapFocus,
                    ImageFile = "pack://application:,,,/Alsarel;component/Images/Filters/8-track_80x960.png",
                    Effect = NGAnimationEffect.kSnapFocus,
                    Description = Resources.Effect_SnapFocus_Description
                }
                );

            EffectList.Add(
                new AnimEffect()
                {
                    Name = Resources.Effect_SnapFocusPanZoom,
                    ImageFile = "pack://application:,,,/Alsarel;component/Images/Filters/8-track_80x960.png",
                    Effect = NGAnimationEffect.kSnapFocusPanZoom,
                    Description = Resources.Effect_SnapFocusPanZoom_Description
                }
            );

            EffectList.Add(
                new AnimEffect()
                {
                    Name = Resources.Effect_LookAroundFgObj,
                    ImageFile = "pack://application:,,,/Alsarel;component/Images/Filters/8-track_80x960.png",
                    Effect = NGAnimationEffect.kLookAroundFgObj,
                    Description = Resources.Effect_LookAroundFgObj_Description
                }
                );

            EffectList.Add(
                new AnimEffect()
                {
                    Name = Resources.Effect_BasicPS,
                    ImageFile = "pack://application:,,,/Alsarel;component/Images/Filters/8-track_80x960.png",
                    Effect = NGAnimationEffect.kNonePS,
                    Description = Resources.Effect_BasicPS_Description
                }
                );
        }

        /// <summary>
        /// Adds five transitions, each with the shared preview image and its own icon for its
        /// NGPlaylistItemTransition value.
        /// </summary>
        private void InitTransitions()
        {
            TransitionList.Add(
                new AnimTransition()
                {
                    Name = Resources.Transition_Crosfade,
                    ImageFile = "pack://application:,,,/Alsarel;component/Images/Filters/8-track_80x960.png",
                    IconFile = "pack://application:,,,/Alsarel;component/Images/bottomBar/crossFade.png",
                    TypeOfTransition = NGPlaylistItemTransition.Crossfade
                }
                );


            TransitionList.Add(
                new AnimTransition()
                {
                    Name = Resources.Transition_FadeIn,
                    ImageFile = "pack://application:,,,/Alsarel;component/Images/Filters/8-track_80x960.png",
                    IconFile = "pack://application:,,,/Alsarel;component/Images/bottomBar/fadeIn.png",
                    TypeOfTransition = NGPlaylistItemTransition.FadeIn
                }
                );

            TransitionList.Add(
            new AnimTransition()
            {
                Name = Resources.Transition_FadeOut,
                    ImageFile = "pack://application:,,,/Alsarel;component/Images/Filters/8-track_80x960.png",
                    IconFile = "pack://application:,,,/Alsarel;component/Images/bottomBar/fadeOut.png",
                    TypeOfTransition = NGPlaylistItemTransition.FadeOut
                });

            TransitionList.Add(new AnimTransition()
            {
                Name = Resources.Transition_SlideLeft,
                ImageFile = "pack://application:,,,/Alsarel;component/Images/Filters/8-track_80x960.png",
                IconFile = "pack://application:,,,/Alsarel;component/Images/bottomBar/slideLeft.png",
                TypeOfTransition = NGPlaylistItemTransition.SlideLeft
            }
            );

            TransitionList.Add(new AnimTransition()
            {
                Name = Resources.Transition_SlideRight,
                ImageFile = "pack://application:,,,/Alsarel;component/Images/Filters/8-track_80x960.png",
                IconFile = "pack://application:,,,/Alsarel;component/Images/bottomBar/slideRight.png",
                TypeOfTransition = NGPlaylistItemTransition.SlideRight
            }
            );
        }

        /// <summary>
        /// Central refresh called by every handler and by SetContext; it rewrites all flags on each
        /// call rather than tracking what changed.
        /// </summary>
        private void UpdateView()
        {
            this.ShowingEffects = _svm == null || _svm.CurrentContext is IPictureViewModel || !(_svm.CurrentContext is IPictureViewModel);
        
            this.ShowingTransitions = false;
            
            // Effects are usable only when the shell is present and its current context is a
            // picture view model.
            this.CanDoEffects = _svm != null && _svm.CurrentContext is IPictureViewModel;
            
            this.CanDoTransitions = false; 

            SetSelectedEffect();

            ShowWarningIcon = GetWarning(); 
        }

        /// <summary>
        /// Shows the warning for an editable picture with no warp stack. IsReadOnly false with
        /// HasWarpStack false gives true; a read-only picture, a picture with a warp stack, or no
        /// picture at all gives false.
        /// </summary>
        private bool GetWarning()
        {
            bool showWarningIcon = false;
            if (_pvm != null && _pvm.CurrentPicture != null)
            {
                var p = _pvm.CurrentPicture;
                showWarningIcon = !p.IsReadOnly && !p.HasWarpStack;
            }
            return showWarningIcon;
        }

        /// <summary>
        /// Matches the current frame's AnimationEffect against the list; for example, a frame with
        /// kReveal selects the third entry. With no frame or no match, CurrentEffect stays as it
        /// was.
        /// </summary>
        private void SetSelectedEffect()
        {
            if (_pvm != null && _pvm.CurrentFrame != null)
            {
                var sels = EffectList.Where(fx => fx.Effect == _pvm.CurrentFrame.AnimationEffect).ToList();
                if (sels != null && sels.Count > 0)
                {
                    CurrentEffect = sels[0];
                }
            }
        }

        /// <summary>
        /// Publishes nothing until an effect is selected; the event carries MyContext, the context
        /// given to SetContext, and the enum value rather than the AnimEffect object.
        /// </summary>
        private void OnSelectEffectCommand(object arg)
        {
            if (_CurrentEffect != null && _CurrentEffect != null)
            {
                base.EventAggregator.GetEvent<ApplyEffectEvent>().Publish(
                    new AlsarelUIEventArgs()
                    {
                        Context = this.MyContext,
                        Payload = _CurrentEffect.Effect
                    });
            }
        }
      
        //// ===========================================================
        //// IAnimationViewModel Methods

        #region IAnimationViewModel Methods

        /// <summary> 
        /// ViewModel to be accessed by the View. 
        /// This avoids inheritance of some concrete ViewModel class in the view 
        /// </summary>
        object IAnimationViewModel.MyContext
        {
            // Reads and writes the same base MyContext that SetContext assigns.
            get { return MyContext; }
            set { MyContext = value; }
        }

        #endregion IAnimationViewModel Methods
    }
}
