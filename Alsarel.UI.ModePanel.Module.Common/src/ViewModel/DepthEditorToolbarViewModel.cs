/*
 * Backs the depth editor toolbar. It follows the shell's current context to a picture view model
 * and from there to that view model's depth map editor view model, and pushes opacity and hardness
 * slider values into the editor's brush settings. SetContext attaches to the shell, UpdateView
 * resolves PictureVM and CurrentPicture from the shell's current context, and the PictureVM setter
 * attaches to the picture view model to track its picture and editor. CanEditDepth follows whether
 * an editor view model is present. Histogram update events from the event aggregator are passed to
 * the view on the UI thread.
 */
namespace Alsarel.UI.ModePanel.Module.Common.ViewModel
{
    using System;
    using System.ComponentModel;
    using System.Windows.Media;
    using Alsarel.UI.Common;
    using Alsarel.UI.Common.Events;
    using Alsarel.UI.Images.Module.Common.ViewModel;
    using Alsarel.UI.Images.Provider.Common;
    using Alsarel.UI.ModePanel.Module.Common.View;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;
    using Unity;
    using Models;

    public class DepthEditorToolbarViewModel : ViewModelBase, IDepthEditorToolbarViewModel
    {
        #region Fields

        /// <summary>
        /// The toolbar starts at full opacity and hardness with a gray depth swatch; these start
        /// values reach the editor only once a setter below changes them.
        /// </summary>
        private double _CurrentDepth = 120;
        private SolidColorBrush _DepthColor = new SolidColorBrush(Colors.Gray);
        private int _OpacityValue = 100;
        private int _HardnessValue = 100;

        private IShellViewModel _svm;
        private IPictureViewModel _pvm;
        private ILibraryProvider _libraryProvider;
        private IUnityContainer _container;

        private IPicture _currentPicture;

        private IDepthEditorViewModel _DepthEditorVM;
        private bool _CanEditDepth;

       
        #endregion Fields

        #region Properties

        public IPictureViewModel PictureVM
        {
            get
            {
                return _pvm;
            }

            set
            {
                // The old handler is removed first, so only the current picture view model updates
                // DepthEditorVM.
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
                        // Taking the editor from the new view model updates CanEditDepth through
                        // the DepthEditorVM setter.
                        DepthEditorVM = _pvm.DepthMapEditorVM;
                    }
                    else
                    {
                        DepthEditorVM = null;
                    }

                    OnPropertyChanged("PictureVM");
                }
            }
        }

        public IDepthEditorToolbarView View { get; set; }

        public IDepthEditorViewModel DepthEditorVM
        {
            get
            {
                return _DepthEditorVM;
            }

            set
            {
                if (_DepthEditorVM != value)
                {
                    _DepthEditorVM = value;
                    OnPropertyChanged("DepthEditorVM");
                    // Set after the editor's own notification; it is true exactly when an editor
                    // view model is present.
                    CanEditDepth = !(DepthEditorVM == null);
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
                    // The picture is only stored; no picture events are subscribed here.
                    _currentPicture = value;

                    OnPropertyChanged("CurrentPicture");
                }
            }
        }

        public bool CanEditDepth
        {
            get
            {
                return _CanEditDepth;
            }

            set
            {
                if (_CanEditDepth != value)
                {
                    _CanEditDepth = value;
                    OnPropertyChanged("CanEditDepth");
                }
            }
        }

        public double CurrentDepth
        {
            get
            {
                return _CurrentDepth;
            }

            set
            {
                if (_CurrentDepth != value)
                {
                    _CurrentDepth = value;
                    OnPropertyChanged("CurrentDepth");
                }
            }
        }

        public SolidColorBrush DepthColor
        {
            get
            {
                return _DepthColor;
            }

            set
            {
                if (_DepthColor != value)
                {
                    _DepthColor = value;
                    OnPropertyChanged("DepthColor");
                }
            }
        }

        public int OpacityValue
        {
            get
            {
                return _OpacityValue;
            }

            set
            {
                if (_OpacityValue != value)
                {
                    // Clamps to 0..100 and scales to 0..1 for the brush: 150 stores 100 and sets
                    // 1.0, -5 stores 0, and 40 sets 0.4. The change check compares the raw value,
                    // so setting 150 while 100 is stored still raises OpacityValue.
                    _OpacityValue = value > 100 ? 100 : (value < 0 ? 0 : value);
                    OnPropertyChanged("OpacityValue");
                    DepthEditorVM.BrushSettings.BrushOpacity = _OpacityValue / 100f;
                }
            }
        }

        public int HardnessValue
        {
            get
            {
                return _HardnessValue;
            }

            set
            {
                if (_HardnessValue != value)
                {
                    _HardnessValue = value;
                    // Uses the same 0..100 clamp as OpacityValue, but the brush receives the
                    // integer unscaled, so 40 sets BrushHardness to 40.
                    _HardnessValue = value > 100 ? 100 : (value < 0 ? 0 : value);
                    OnPropertyChanged("HardnessValue");
                    DepthEditorVM.BrushSettings.BrushHardness = _HardnessValue;
                }
            }
        }

       
        #endregion Properties

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the DepthEditorToolbarViewModel class
        /// </summary>
        public DepthEditorToolbarViewModel(IEventAggregator eventAggr, IRegionManager regMgr, 
                                           IDepthEditorToolbarView view, 
                                           IUnityContainer container, 
                                           ILibraryProvider libProvider)
            : base(eventAggr, regMgr)
        {
            _libraryProvider = libProvider;

            this.View = view;
            // Gives the view this instance before the histogram subscription below can call
            // View.UpdateHistograms.
            this.View.ViewModel = this;

            _container = container;

            // hook up events
            this.EventAggregator.GetEvent<UpdateHistogramEvent>().Subscribe(
                this.OnUpdateHistogramEvent,
                ThreadOption.UIThread);

      
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Subscribed in the constructor with ThreadOption.UIThread, so Prism delivers it on the UI
        /// thread; the histograms refresh only when IsValidContext accepts the event's context.
        /// </summary>
        private void OnUpdateHistogramEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                this.View.UpdateHistograms();
            }
        }

        /// <summary>
        /// Called when shell sets context
        /// </summary>
        /// <param name="newContext"></param>
        public void SetContext(object newContext)
        {
            // Detaching from the old shell first means only one shell drives UpdateView.
            if (_svm != null)
            {
                (_svm as INotifyPropertyChanged).PropertyChanged -= this.ShellViewModel_PropertyChanged;
            }

            this.MyContext = newContext;

            _svm = this.MyContext as IShellViewModel;

            if (_svm != null)
            {
                (_svm as INotifyPropertyChanged).PropertyChanged += this.ShellViewModel_PropertyChanged;
                // Only a shell context triggers UpdateView; any other context leaves PictureVM and
                // CurrentPicture as they were.
                UpdateView();
            }
        }

        /// <summary>
        /// Updates this view model based upon updates to the picture.
        /// </summary>
        private void UpdateView()
        {
            // PictureVM is assigned before CurrentPicture, so _pvm already points at the new view
            // model when its picture is read. Any context that is not a picture view model clears
            // both, which also turns CanEditDepth off.
            if (_svm != null)
            {
                if (_svm.CurrentContext is IPictureViewModel)
                {
                    PictureVM = _svm.CurrentContext as IPictureViewModel;
                    CurrentPicture = _pvm.CurrentPicture;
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
                UpdateView();
            }
        }

        /// <summary>
        /// Picture View Model Buttons Property Changed Event Handler
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void PictureVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Mirrors the two picture view model properties this toolbar depends on; other names
            // are ignored.
            if (e.PropertyName.Equals("CurrentPicture", StringComparison.InvariantCultureIgnoreCase))
            {
                CurrentPicture = _pvm.CurrentPicture;
            }
            else if (e.PropertyName.Equals("DepthMapEditorVM", StringComparison.InvariantCultureIgnoreCase))
            {
                DepthEditorVM = _pvm.DepthMapEditorVM;
            }
        }

        #endregion Methods

        #region IDepthEditorToolbarViewModel Methods

        /// <summary> 
        /// ViewModel to be accessed by the View. 
        /// This avoids inheritance of some concrete ViewModel class in the view 
        /// </summary>
        object IDepthEditorToolbarViewModel.MyContext
        {
            // Forwards to the base MyContext, the same value SetContext stores.
            get { return MyContext; }
            set { MyContext = value; }
        }
    
        #endregion IDepthEditorToolbarViewModel Methods
    }
}
