/*
 * Switches the mode panel between eight sub-panels when aggregated "Show…" events arrive. Each
 * handler accepts only events that pass IsValidContext. On first use it resolves the panel's
 * sub-view-model from the Unity container, gives it this instance's MyContext, and then reuses it.
 * The handler makes that view current through ShowView and publishes on/off events for the depth
 * FX, animation editor and depth map editor modes. A context change refreshes the panel only while
 * an info sub-view is showing, and Dispose releases whichever sub-view-models were created.
 */
using System;
using Unity;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Events;
using Alsarel.UI.ModePanel.Module.Common.View;

namespace Alsarel.UI.ModePanel.Module.Common.ViewModel
{
    /// <summary>
    /// Owns the panel's current view and the lazily created sub-view-models. It is driven entirely
    /// by event subscriptions made in the constructor.
    /// </summary>
    public class ModePanelViewModel : ViewModelBase, IModePanelViewModel
    {
		/// <summary>
		/// Used only to resolve a sub-view-model the first time its panel is requested.
		/// </summary>
		private IUnityContainer _container;
        /// <summary>
        /// Holds the panel shown before the current one; it is updated in ShowView only when some
        /// view was already current.
        /// </summary>
        private object _lastView;
        /// <summary>
        /// Backing field; ShowView reads it directly to decide whether there is a previous view to
        /// remember.
        /// </summary>
        private object _currentModePanelView;

        /// <summary>
        /// Each sub-view-model field stays null until its panel is first shown; after that the same
        /// instance and its view are reused on every later show.
        /// </summary>
        private ILibraryViewModel _libraryVM;
        private IInfoViewModel _infoVM;
        private IAdjustmentsViewModel _adjVM;
        private IFiltersViewModel _filtersVM;
        private IPresentationViewModel _viewSettingsVM;
        private IAnimationViewModel _animVM;
        private IDepthEditorToolbarViewModel _dmeVM;
        private IDepthFXToolbarViewModel _dfxVM;

        public IModePanelView View { get; set; }
        /// <summary>
        /// The != here is a reference comparison, so showing the same cached view twice raises no
        /// PropertyChanged the second time.
        /// </summary>
        public object CurrentModePanelView
        {
            get { return _currentModePanelView; }
            set
            {
                if (_currentModePanelView != value)
                {
                    _currentModePanelView = value;
                    OnPropertyChanged("CurrentModePanelView");
                }
            }
        }

        #region Constructors 
		/// <summary>
		/// Links view and view model both ways, then subscribes every handler on the UI thread with
		/// keepSubscriberReferenceAlive false. In Prism that means the aggregator holds these
		/// handlers weakly and does not keep this object alive.
		/// </summary>
		public ModePanelViewModel( IEventAggregator eventAggr, IRegionManager regMgr, IUnityContainer container, IModePanelView view )
            : base( eventAggr, regMgr )
        {
            // The field is already null here, so this assignment raises no notification.
            CurrentModePanelView = null;
			
            _container = container;
            this.View = view;
            // The back-reference lets the view reach and bind to this view model.
            this.View.ViewModel = this;

            // Subscribe to Mode Panel change events
            EventAggregator.GetEvent<ShowLibraryEvent>().Subscribe( ShowLibraryPanel, ThreadOption.UIThread, false );
            EventAggregator.GetEvent<ShowInfoEvent>().Subscribe( ShowInfoPanel, ThreadOption.UIThread, false );
            EventAggregator.GetEvent<ShowAdjustmentsEvent>().Subscribe( ShowAdjustmentsPanel, ThreadOption.UIThread, false );
            EventAggregator.GetEvent<ShowFiltersEvent>().Subscribe( ShowFiltersPanel, ThreadOption.UIThread, false );
            EventAggregator.GetEvent<ShowViewSettingsEvent>().Subscribe( ShowViewSettingsPanel, ThreadOption.UIThread, false );
            EventAggregator.GetEvent<ShowAnimationEvent>().Subscribe( ShowAnimationPanel, ThreadOption.UIThread, false );
            EventAggregator.GetEvent<ShowDepthEditorEvent>().Subscribe( ShowDepthEditorPanel, ThreadOption.UIThread, false );
            EventAggregator.GetEvent<ShowDepthFXEvent>().Subscribe( ShowDepthFXPanel, ThreadOption.UIThread, false );

            // Context changes are routed to the info refresh rather than to a general panel
            // switch.
            EventAggregator.GetEvent<ChangeContextEvent>().Subscribe( UpdateInfoView, ThreadOption.UIThread, false );
        }

        /// <summary>
        /// Only sub-view-models created by an earlier show request are disposed; panels never
        /// opened are still null and are skipped.
        /// </summary>
        public override void Dispose( bool disposing )
        {
            base.Dispose( disposing );

            if( disposing )
            {
                if( _libraryVM != null )
                    (_libraryVM as IDisposable).Dispose( );
                if( _infoVM != null )
                    (_infoVM as IDisposable).Dispose( );
                if( _adjVM != null )
                    (_adjVM as IDisposable).Dispose( );
                if( _filtersVM != null )
                    (_filtersVM as IDisposable).Dispose( );
                if( _viewSettingsVM != null )
                    (_viewSettingsVM as IDisposable).Dispose( );
                if( _animVM != null )
                    (_animVM as IDisposable).Dispose( );
                if( _dmeVM != null )
                    (_dmeVM as IDisposable).Dispose( );
                if( _dfxVM != null )
                    (_dfxVM as IDisposable).Dispose( );
            }
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Re-shows the info panel so it picks the view matching the new context, but only if an
        /// info sub-view is what is currently displayed. With any other panel current, the event is
        /// ignored, so a context switch never pulls the info panel forward.
        /// </summary>
        private void UpdateInfoView( AlsarelUIEventArgs eventArgs )
        {
            if( IsValidContext( eventArgs.Context ) &&
                CurrentModePanelView != null &&
                CurrentModePanelView is IInfoSubView )
            {
                // This goes through the full handler, so the three mode-off events are published
                // again as well.
                ShowInfoPanel( eventArgs );
            }
        }

        private void ShowLibraryPanel( AlsarelUIEventArgs eventArgs )
        {
            if( IsValidContext( eventArgs.Context ) )
            {
                if( _libraryVM == null )
                {
                    // The context is copied once at creation; a later change to MyContext is not
                    // pushed to an already resolved sub-view-model.
                    _libraryVM = _container.Resolve<ILibraryViewModel>();
                    _libraryVM.MyContext = MyContext;
                }
                ShowView( _libraryVM.View, "LibraryView" );

                // Turn off DepthFx and Animation
                EventAggregator.GetEvent<SetDepthFXModeEvent>().Publish( new AlsarelUIEventArgs { Context = MyContext, Payload = false } );
                EventAggregator.GetEvent<ShowAnimationEditorEvent>().Publish( new AlsarelUIEventArgs { Context = MyContext, Payload = false } );
                EventAggregator.GetEvent<SetDepthMapEditorModeEvent>().Publish( new AlsarelUIEventArgs { Context = MyContext, Payload = false } );
            }
        }

        private void ShowInfoPanel( AlsarelUIEventArgs eventArgs )
        {
            if( IsValidContext( eventArgs.Context ) )
            {
                if( _infoVM == null )
                {
                    _infoVM = _container.Resolve<IInfoViewModel>();
                    _infoVM.MyContext = MyContext;
                }

                // Unlike the other panels, the view is not fixed. GetViewForContext chooses it and
                // InfoViewName names it, which is why UpdateInfoView can swap the shown sub-view
                // on a context change.
                ShowView( _infoVM.GetViewForContext(), _infoVM.InfoViewName );

                // Turn off DepthFx and Animation
                EventAggregator.GetEvent<SetDepthFXModeEvent>().Publish( new AlsarelUIEventArgs { Context = MyContext, Payload = false } );
                EventAggregator.GetEvent<ShowAnimationEditorEvent>().Publish( new AlsarelUIEventArgs { Context = MyContext, Payload = false } );
                EventAggregator.GetEvent<SetDepthMapEditorModeEvent>().Publish( new AlsarelUIEventArgs { Context = MyContext, Payload = false } );
            }
        }

        private void ShowAdjustmentsPanel( AlsarelUIEventArgs eventArgs )
        {
            if( IsValidContext( eventArgs.Context ) )
            {
                if( _adjVM == null )
                {
                    _adjVM = _container.Resolve<IAdjustmentsViewModel>();
                    // This and the panels below pass the context through SetContext instead of
                    // assigning a MyContext property.
                    _adjVM.SetContext( MyContext );
                }
                ShowView( _adjVM.View, "AdjustmentsView" );

                // Turn off DepthFx and Animation
                EventAggregator.GetEvent<SetDepthFXModeEvent>().Publish( new AlsarelUIEventArgs { Context = MyContext, Payload = false } );
                EventAggregator.GetEvent<ShowAnimationEditorEvent>().Publish( new AlsarelUIEventArgs { Context = MyContext, Payload = false } );
                EventAggregator.GetEvent<SetDepthMapEditorModeEvent>().Publish( new AlsarelUIEventArgs { Context = MyContext, Payload = false } );
            }
        }

        private void ShowFiltersPanel( AlsarelUIEventArgs eventArgs )
        {
            if( IsValidContext( eventArgs.Context ) )
            {
                if( _filtersVM == null )
                {
                    _filtersVM = _container.Resolve<IFiltersViewModel>();
                    _filtersVM.SetContext( MyContext );
                }
                ShowView( _filtersVM.View, "FiltersView" );

                // Turn off DepthFx and Animation
                EventAggregator.GetEvent<SetDepthFXModeEvent>().Publish( new AlsarelUIEventArgs { Context = MyContext, Payload = false } );
                EventAggregator.GetEvent<ShowAnimationEditorEvent>().Publish( new AlsarelUIEventArgs { Context = MyContext, Payload = false } );
                EventAggregator.GetEvent<SetDepthMapEditorModeEvent>().Publish( new AlsarelUIEventArgs { Context = MyContext, Payload = false } );
            }
        }

        /// <summary>
        /// Publishes off events only for depth FX and the animation editor; the depth map editor
        /// mode is left in whatever state it had.
        /// </summary>
        private void ShowViewSettingsPanel( AlsarelUIEventArgs eventArgs )
        {
            if( IsValidContext( eventArgs.Context ) )
            {
                if( _viewSettingsVM == null )
                {
                    _viewSettingsVM = _container.Resolve<IPresentationViewModel>();
                    _viewSettingsVM.SetContext( MyContext );
                }
                ShowView( _viewSettingsVM.View, "ViewSettingsView" );

                // Turn off DepthFx and Animation
                EventAggregator.GetEvent<SetDepthFXModeEvent>().Publish( new AlsarelUIEventArgs { Context = MyContext, Payload = false } );
                EventAggregator.GetEvent<ShowAnimationEditorEvent>().Publish( new AlsarelUIEventArgs { Context = MyContext, Payload = false } );
            }
        }

        private void ShowAnimationPanel( AlsarelUIEventArgs eventArgs )
        {
            if( IsValidContext( eventArgs.Context ) )
            {
                if( _animVM == null )
                {
                    _animVM = _container.Resolve<IAnimationViewModel>();
                    _animVM.SetContext( MyContext );
                }
                ShowView( _animVM.View, "AnimationView" );

                // Depth FX is switched off before the animation editor is switched on; the depth
                // map editor mode is not touched by this panel.
                EventAggregator.GetEvent<SetDepthFXModeEvent>().Publish( new AlsarelUIEventArgs { Context = MyContext, Payload = false } );

                // Turn on the animation editor
                EventAggregator.GetEvent<ShowAnimationEditorEvent>().Publish( new AlsarelUIEventArgs { Context = MyContext, Payload = true } );
            }
        }

        private void ShowDepthEditorPanel( AlsarelUIEventArgs eventArgs )
        {
            if( IsValidContext( eventArgs.Context ) )
            {
                if( _dmeVM == null )
                {
                    _dmeVM = _container.Resolve<IDepthEditorToolbarViewModel>();
                    _dmeVM.SetContext( MyContext );
                }
                ShowView( _dmeVM.View, "DepthEditorToolbarView" );

                // Turn off Animation and DepthFx
                EventAggregator.GetEvent<ShowAnimationEditorEvent>().Publish( new AlsarelUIEventArgs { Context = MyContext, Payload = false } );
                EventAggregator.GetEvent<SetDepthFXModeEvent>().Publish( new AlsarelUIEventArgs { Context = MyContext, Payload = false } );

                // Turn on dme toolbar
                EventAggregator.GetEvent<SetDepthMapEditorModeEvent>().Publish( new AlsarelUIEventArgs { Context = MyContext, Payload = true } );
            }
        }

        private void ShowDepthFXPanel( AlsarelUIEventArgs eventArgs )
        {
            if( IsValidContext( eventArgs.Context ) )
            {
                if( _dfxVM == null )
                {
                    _dfxVM = _container.Resolve<IDepthFXToolbarViewModel>();
                    _dfxVM.SetContext( MyContext );
                }
                ShowView( _dfxVM.View, "DepthFXToolbarView" );

                // Turn off Animation and DepthMapEditor
                EventAggregator.GetEvent<ShowAnimationEditorEvent>().Publish( new AlsarelUIEventArgs { Context = MyContext, Payload = false } );
                EventAggregator.GetEvent<SetDepthMapEditorModeEvent>().Publish( new AlsarelUIEventArgs { Context = MyContext, Payload = false } );

                // Turn on the depthfx toolbar
                EventAggregator.GetEvent<SetDepthFXModeEvent>().Publish( new AlsarelUIEventArgs { Context = MyContext, Payload = true } );
            }
        }

        #endregion

        #region Helper methods
        /// <summary>
        /// Example: with the library view current, showing filters sets _lastView to the library
        /// view and makes the filters view current. When nothing is current yet, _lastView keeps
        /// its old value.
        /// </summary>
        private void ShowView( object view, string viewName )
        {
            if (_currentModePanelView != null )
			{
				_lastView = _currentModePanelView;
			}
			CurrentModePanelView = view;
        }
        #endregion

        #region IModePanelViewModel interfaces

        /// <summary>
        /// Explicit interface member exposing the base MyContext as object. This is the value
        /// handed to newly resolved sub-view-models and carried in every event published here.
        /// </summary>
        Object IModePanelViewModel.MyContext
        {
            get { return MyContext; }
            set { MyContext = value; }
        }

        #endregion
    }
}
