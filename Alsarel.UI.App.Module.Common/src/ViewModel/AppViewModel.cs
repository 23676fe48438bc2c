/*
 * Acts as the shell view model: it owns the sidebar's open state and width, hands its context to
 * the child panel view models, and turns button commands and incoming events into published "show
 * panel" events. The constructor wires the view to this instance, creates the commands and
 * subscribes to toggle and modal-state events. Incoming events pass through IsValidContext, and
 * outgoing events carry MyContext, so several shells can coexist. When the context changes,
 * UpdateContext pushes it to the children and then initialises the image panel. Disposal also
 * disposes the image panel controller and the mode panel view model.
 */
namespace Alsarel.UI.App.Module.Common.ViewModel
{
    using Alsarel.UI.App.Module.Common.View;
    using Alsarel.UI.App.Module.Common.ViewModel.Help;
    using Alsarel.UI.Common;
    using Alsarel.UI.Common.Behaviors;
    using Alsarel.UI.Common.Events;
    using Alsarel.UI.Images.Module.Common.ViewModel;
    using Alsarel.UI.Images.Provider.Common;
    using Alsarel.UI.Models;
    using Alsarel.UI.ModePanel.Module.Common.ViewModel;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;
    using Unity;
    using System;

    public class AppViewModel : ViewModelBase, IAppViewModel
    {
        #region Fields

        private AppMode _selectedMode;

        private ILibraryProvider _libraryProvider;

        private IAppModel _appModel;

        private IUnityContainer _container;

        private IImagePanelController _imagePanelController;

        private IModePanelViewModel _modePanelViewModel;

        private ILoginViewModel _loginViewModel;

        private IContextHelpViewModel _ContextHelpPanel;
        /// <summary>
        /// Starts true and is only changed by SetModalStateEvent, which stores the inverse of the
        /// event's boolean payload.
        /// </summary>
        private bool _IsNonModalState = true;
        private bool _showingSidebar = true;
        /// <summary>
        /// The width currently shown. While the sidebar is closed it may differ from the width that
        /// will be restored.
        /// </summary>
        private double _sidebarWidth = 256;
        /// <summary>
        /// The width to restore when the sidebar reopens. It is updated whenever the width changes
        /// while the sidebar is open, and again when the sidebar closes.
        /// </summary>
        private double _openSidebarWidth = 256;

        #endregion Fields

        #region Constructors
        /// <summary>
        /// The children get their context before any command or subscription exists, and the view's
        /// ViewModel is pointed back at this instance before the commands are created.
        /// </summary>
        public AppViewModel( IEventAggregator eventAggr,
                             IRegionManager regMgr,
                             IAppView view,
                             IAppModel appModel,
                             IUnityContainer container,
                             ILoginViewModel loginVM,
                             ILibraryProvider libraryProvider,
                             IImagePanelController imagePanelController,
                             IModePanelViewModel modePanelVM,
                             IContextHelpViewModel contextHelpPanel)
            : base(eventAggr, regMgr)
        {
            #region Initialize

            this._container = container;

            this._appModel = appModel;

            this._imagePanelController = imagePanelController;
            this._modePanelViewModel = modePanelVM;
            //          Hack to get LibraryMode to know about the current context.
            this._imagePanelController.MyContext = this.MyContext;
            this._modePanelViewModel.MyContext = this.MyContext;

            this._loginViewModel = loginVM;
            this._loginViewModel.MyContext = this.MyContext;

            this._ContextHelpPanel = contextHelpPanel;

            this.View = view;

            this.View.ViewModel = this;

            this._libraryProvider = libraryProvider;


             // LibaryCommand
            this.LibaryCommand = new AppCommand<object>(this.OnShowLibraryCommand);

            // InfoCommand
            this.InfoCommand = new AppCommand<object>(this.OnShowInfoCommand);

            // AdjustmentsCommand
            this.AdjustmentsCommand = new AppCommand<object>(this.OnShowAdjustmentsCommand, this.CanShowAdjustments);

            // FilterCommand
            this.FilterCommand = new AppCommand<object>(this.OnShowFiltersCommand, this.CanShowFilters);

            // PresentationCommand
            this.PresentationCommand = new AppCommand<object>(this.OnPresentationCommand, this.CanPresentationCommand);
            this.AnimationCommand = new AppCommand<object>(this.OnShowAnimationCommand, this.CanShowAnimationCommand);

            // DepthEditorCommand
            this.DepthEditorCommand = new AppCommand<object>(this.OnDepthEditorCommand, this.CanDepthEditorCommand);
            this.DepthFXCommand = new AppCommand<object>(this.OnDepthFXCommand, this.CanDepthFXCommand);

            // subscribe to events
            this.EventAggregator.GetEvent<ToggleSidebarEvent>().Subscribe(this.OnToggleSidebar,
                                                                          ThreadOption.UIThread,
                                                                          false);
            this.EventAggregator.GetEvent<AppShowLibraryEvent>().Subscribe(this.OnToggleLibraryView,
                                                                           ThreadOption.UIThread,
                                                                           false);
            this.EventAggregator.GetEvent<AppShowInfoEvent>().Subscribe(this.OnToggleInfoView,
                                                                        ThreadOption.UIThread,
                                                                        false);
            this.EventAggregator.GetEvent<AppShowFiltersEvent>().Subscribe(this.OnToggleFiltersView,
                                                                           ThreadOption.UIThread,
                                                                           false);
            this.EventAggregator.GetEvent<SetModalStateEvent>().Subscribe(this.OnSetModalStateEvent,
                                                                           ThreadOption.UIThread,
                                                                           false);
            #endregion Initialize
        }
        #endregion Constructors

        #region Properties

        public IAppView View { get; set; }

        public AppCommand<object> LibaryCommand { get; set; }

        public AppCommand<object> InfoCommand { get; set; }

        public AppCommand<object> AdjustmentsCommand { get; set; }

        public AppCommand<object> FilterCommand { get; set; }

        public AppCommand<object> PresentationCommand { get; set; }

        public AppCommand<object> AnimationCommand { get; set; }

        public AppCommand<object> DepthEditorCommand { get; set; }
        public AppCommand<object> DepthFXCommand { get; set; }

        public bool IsNonModalState
        {
            get
            {
                return _IsNonModalState;
            }

            set
            {
                // Assigning the same value raises no PropertyChanged, so bindings are not
                // refreshed needlessly.
                if(_IsNonModalState != value)
                {
                    _IsNonModalState = value;
                    this.OnPropertyChanged("IsNonModalState");
                }
            }
        }

        public double SidebarWidth
        {
            get
            {
                return _sidebarWidth;
            }

            set
            {
                // The width is remembered as the open width only while the sidebar is showing. For
                // example, dragging to 300 while open stores 300, and a later change to 0 while
                // closed leaves the remembered 300 intact.
                if (_sidebarWidth != value)
                {
                    _sidebarWidth = value;

                    if (ShowingSidebar)
                    {
                        _openSidebarWidth = _sidebarWidth;
                    }

                    OnPropertyChanged("SidebarWidth");
                    // Every accepted width change is also written to the console.
                    Console.WriteLine("{0} : {1}", "Sidebar Width", _sidebarWidth);
                }
            }
        }

        public bool ShowingSidebar
        {
            get
            {
                return _showingSidebar;
            }
            set
            {
                // PropertyChanged for ShowingSidebar is raised before the width is restored, so
                // listeners see the new state first and the width change after it.
                if (_showingSidebar != value)
                {
                    _showingSidebar = value;
                    OnPropertyChanged("ShowingSidebar");

                    // Opening the sidebar restores the remembered open width; closing records the
                    // width.
                    if (value)
                    {
                        // Because ShowingSidebar is already true here, the SidebarWidth setter
                        // also copies the restored value back into _openSidebarWidth. For example,
                        // closing at 300 and reopening sets SidebarWidth to 300, and 300 stays
                        // remembered.
                        SidebarWidth = _openSidebarWidth;
                        // Returning here skips the "record width" step, which applies only when
                        // closing.
                        return;
                    }

                    // Closing records the current width, so a reopen returns to the size the
                    // sidebar had just before it closed.
                    _openSidebarWidth = SidebarWidth;
                }
            }
        }

        public ILoginViewModel LoggingInViewModel
        {
            get
            {
                return this._loginViewModel;
            }

            set
            {
                if (this._loginViewModel != value)
                {
                    this._loginViewModel = value;
                    this.OnPropertyChanged("LoggingInViewModel");
                }
            }
        }

        public IImagePanelController ImagesPanelController
        {
            get
            {
                return this._imagePanelController;
            }

            set
            {
                if (this._imagePanelController != value)
                {
                    this._imagePanelController = value;
                    this.OnPropertyChanged("ImagesPanelController");
                }
            }
        }

        public IModePanelViewModel ModePanelController
        {
            get
            {
                return this._modePanelViewModel;
            }

            set
            {
                if (this._modePanelViewModel != value)
                {
                    this._modePanelViewModel = value;
                    this.OnPropertyChanged("ModePanelController");
                }
            }
        }

        public AppMode SelectedMode
        {
            get
            {
                return this._selectedMode;
            }
            set
            {
                if (this._selectedMode != value)
                {
                    this._selectedMode = value;
                    this.OnPropertyChanged("SelectedMode");
                }
            }
        }

        public IContextHelpViewModel ContextHelpPanel
        {
            get
            {
                return this._ContextHelpPanel;
            }

            set
            {
                if (this._ContextHelpPanel != value)
                {
                    this._ContextHelpPanel = value;
                    this.OnPropertyChanged("ContextHelpPanel");
                }
            }
        }

        #endregion Properties

        #region Public Interface

        /// <summary>
        /// The base class is disposed first. The two child view models are released only on the
        /// managed path, where disposing is true, and only when the fields are not null.
        /// </summary>
        public override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                if (_imagePanelController != null)
                {
                    (_imagePanelController as IDisposable).Dispose();
                }
                if (_modePanelViewModel != null)
                {
                    (_modePanelViewModel as IDisposable).Dispose();
                }
            }
        }

        /// <summary>
        /// The new context is stored first and then copied to all four children, including the help
        /// panel. Init runs last, so the image panel starts in ShellWindow mode with the new
        /// context already in place.
        /// </summary>
        public void UpdateContext(object newContext)
        {
            this.MyContext = newContext;
            //  Hack to get LibraryMode to know about the current context.
            this._imagePanelController.MyContext = this.MyContext;
            this._modePanelViewModel.MyContext = this.MyContext;
            this._loginViewModel.MyContext = this.MyContext;
            this._ContextHelpPanel.MyContext = this.MyContext;
            this._imagePanelController.Init(ImagePanelMode.ShellWindow);
        }

        #endregion Public Interface

        #region Private Interface

        /// <summary>
        /// Only ever opens the sidebar and never closes it. Opening goes through ShowingSidebar, so
        /// the remembered open width is restored as well.
        /// </summary>
        private void RevealSidebar()
        {
            if (!this.ShowingSidebar)
            {
                this.ShowingSidebar = !this.ShowingSidebar;
            }
        }

        #endregion Private Interface

        #region Event Handlers

        #region Subscriptions
        /// <summary>
        /// Opens or closes the sidebar of this window.
        /// </summary>
        private void OnToggleSidebar(AlsarelUIEventArgs args)
        {
            // Events whose Context fails IsValidContext are ignored, so a toggle aimed at another
            // shell does not affect this one.
            if (this.IsValidContext(args.Context))
            {
                this.ShowingSidebar = !this.ShowingSidebar;
            }
        }

        /// <summary>
        /// Despite the name, this never hides anything. It opens the sidebar, selects Library mode,
        /// then reuses the command handler to publish ShowLibraryEvent with this shell's context.
        /// The handler's own RevealSidebar call does nothing by then.
        /// </summary>
        private void OnToggleLibraryView(AlsarelUIEventArgs args)
        {
            if (!this.IsValidContext(args.Context))
            {
                return;
            }

            this.RevealSidebar();
            SelectedMode = AppMode.Library;
            this.OnShowLibraryCommand(null);
        }

        private void OnToggleInfoView(AlsarelUIEventArgs args)
        {
            if (!this.IsValidContext(args.Context))
            {
                return;
            }

            // Same sequence as the library handler: reveal the sidebar, set the mode, then publish
            // through the command handler.
            this.RevealSidebar();
            SelectedMode = AppMode.Info;
            this.OnShowInfoCommand(null);
        }

        private void OnToggleFiltersView(AlsarelUIEventArgs args)
        {
            if (!this.IsValidContext(args.Context))
            {
                return;
            }

            // Same sequence again, this time for Filters mode.
            this.RevealSidebar();
            SelectedMode = AppMode.Filters;
            this.OnShowFiltersCommand(null);
        }

        private void OnSetModalStateEvent(AlsarelUIEventArgs args)
        {
            if (!this.IsValidContext(args.Context))
            {
                return;
            }
            // The payload must be a boxed bool, otherwise unboxing throws InvalidCastException. A
            // true payload means a modal state, so IsNonModalState becomes false.
            IsNonModalState = !((bool)args.Payload);
        }

        #endregion Subscriptions

        #region Commands


        /// <summary>
        /// Each command handler publishes its panel event tagged with this shell's context and then
        /// makes sure the sidebar is open. None of them changes SelectedMode; only the event
        /// handlers do.
        /// </summary>
        private void OnShowLibraryCommand(object arg)
        {
            EventAggregator.GetEvent<ShowLibraryEvent>().Publish(new AlsarelUIEventArgs { Context = this.MyContext });
            this.RevealSidebar();
        }

        private void OnShowInfoCommand(object arg)
        {
            EventAggregator.GetEvent<ShowInfoEvent>().Publish(new AlsarelUIEventArgs { Context = this.MyContext });
            this.RevealSidebar();
        }

        private void OnShowAdjustmentsCommand(object arg)
        {
            EventAggregator.GetEvent<ShowAdjustmentsEvent>().Publish(new AlsarelUIEventArgs { Context = this.MyContext });
            this.RevealSidebar();
        }

        /// <summary>
        /// Always returns true, so this command is always enabled. The other Can* methods below
        /// behave the same way.
        /// </summary>
        private bool CanShowAdjustments(object param)
        {
            return true;
        }

        private void OnShowFiltersCommand(object arg)
        {
            EventAggregator.GetEvent<ShowFiltersEvent>().Publish(new AlsarelUIEventArgs { Context = this.MyContext });
            this.RevealSidebar();
        }

        private bool CanShowFilters(object param)
        {
            return true;
        }

        private void OnPresentationCommand(object arg)
        {
            EventAggregator.GetEvent<ShowViewSettingsEvent>().Publish(new AlsarelUIEventArgs { Context = this.MyContext });
            this.RevealSidebar();
        }

        private bool CanPresentationCommand(object param)
        {
            return true;
        }

        private void OnShowAnimationCommand(object arg)
        {
            EventAggregator.GetEvent<ShowAnimationEvent>().Publish(new AlsarelUIEventArgs { Context = this.MyContext });
            this.RevealSidebar();
        }

        private bool CanShowAnimationCommand(object arg)
        {
            return true;
        }

        private void OnDepthEditorCommand(object param)
        {
            EventAggregator.GetEvent<ShowDepthEditorEvent>().Publish(new AlsarelUIEventArgs { Context = this.MyContext });
            this.RevealSidebar();
        }

        private bool CanDepthEditorCommand(object param)
        {
            return true;
        }

        private void OnDepthFXCommand(object param)
        {
            EventAggregator.GetEvent<ShowDepthFXEvent>().Publish(new AlsarelUIEventArgs { Context = this.MyContext });
            this.RevealSidebar();
        }

        private bool CanDepthFXCommand(object param)
        {
            return true;
        }
        #endregion Commands

        #endregion Event Handlers

        /// <summary>
        /// The explicit interface implementation only forwards to the base MyContext. Unlike
        /// UpdateContext, setting it here does not push the context to the child view models.
        /// </summary>
        object IAppViewModel.MyContext
        {
            get
            {
                return base.MyContext;
            }
            set
            {
                base.MyContext = value;
            }
        }
    }
}
