/*
 * Holds the state behind the main shell window: the current library and context, the selected
 * pictures, filters, albums and effect data, undo and redo flags, display toggles and one command
 * property for each menu action. Nearly every setter compares the new value with the stored one,
 * stores it and raises PropertyChanged, so assigning an equal value does nothing. Setters for the
 * selections, the undo/redo flags and LibraryLoadFailed then call UpdateMenuCanExecute so the
 * menus re-evaluate which commands are enabled. The ratings, depth-score and PS-icon toggles also
 * write through to the shared app model. A few setters start more work: CurrentLibrary calls
 * LoadLibrary, and AppInitializing may call OnMigrateCommand.
 */
using LFWrapper;
using Alsarel.UI.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Alsarel.UI.Common;
using Alsarel.UI.ModePanel.Module.Common.ViewModel;
using Alsarel.UI.ModePanel.Module.Common.View;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Alsarel.UI.App.Module.Common.View;
using Alsarel.UI.App.Module.Common.ViewModel;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.Resources;

namespace Alsarel
{
  public partial class ShellViewModel : ViewModelBase, IShellViewModel, IWindowModel
  {
    #region Private properties

    /// <summary>
    /// Kept as a plain object and compared by reference, so only a different instance counts as a
    /// change and raises CanExecuteChanged on the sort commands.
    /// </summary>
    private object _currentContext;
    private ILibrary _currentLibrary;
    private IAppViewModel _appViewModel;
    private IAppView _shellAppView;
    private IUnityContainer _container;
    private ILibraryProvider _libraryProvider;
    private IObservableNativeCollection<IPicture> _pictures;
    private bool _isShowingDialog;
    private IActivityViewModel _activityViewModel;
    private bool _showAcitivityView;
    private bool _showNotificationView;
    /// <summary>
    /// Backs SelectedViewMode, an enum nested in this class, so the inequality check compares enum
    /// values.
    /// </summary>
    private ShellViewModel.PicViewMode _selectedViewMode;
    private bool _showingRatings;
    private bool _showingPSIcons;
    private bool _showingDepthScore;
    private bool _showingRejected;
    private bool _showingDepthMap;
    private bool _appInitializing;
    private bool _isInternalBuild;
    private bool _LibraryLoadFailed;
    /// <summary>
    /// The shared app model that the ShowingRatings, ShowingDepthScore and ShowingPSIcons setters
    /// write into, and that AppInitializing checks for first-time use; it is replaced through
    /// CurrentApp.
    /// </summary>
    private IAppModel _appModel;
    private bool _isMigrating;
    private bool _IsShowingFullscreen;

    private bool _canUndo;
    private bool _CanRedo;
    private bool _CanUndoDfx;
    private bool _CanRedoDfx;

    private IOperationStatus _migratingOp;
    private PropertyChangedEventHandler _opStateChangedHandler;
    private PropertyChangedEventHandler _checkopStateChangedHandler;
    private List<Tuple<IOperationStatus, IUsbCamera>> _checkOps;

    private bool _isMigrationPending;

    #endregion

    public IShellView View { get; set; }

    /// <summary>
    /// Compared by reference, so handing in the same operation object again raises no notification.
    /// </summary>
    public IOperationStatus MigratingOp
    {
      get { return _migratingOp; }
      set
      {
        if (_migratingOp != value)
        {
          _migratingOp = value;
          OnPropertyChanged("MigratingOp");
        }
      }
    }

    #region Selection Stuff

    /// <summary>
    /// Order matters here: ClearListeners runs while the old collection is still stored, then the
    /// new one is stored, then listeners hear of the change, and only then does SetupListeners run
    /// against the new collection.
    /// </summary>
    public ObservableCollection<IPicture> SelectedPics
    {
      get { return _selectedPics; }
      set
      {
        if (_selectedPics != value)
        {
          // ClearListeners is skipped when no collection was set before, so there is nothing to
          // detach on first assignment.
          if (_selectedPics != null)
          {
            ClearListeners();
          }
          _selectedPics = value;
          OnPropertyChanged("SelectedPics");
          // Menu availability is recomputed before SetupListeners runs, so it reflects the new
          // collection's contents at the moment of assignment.
          UpdateMenuCanExecute();
          // Runs even when the new value is null, so it sees whatever _selectedPics now holds.
          SetupListeners();
        }
      }
    }

    /// <summary>
    /// Only replacing the whole collection passes through here; items added to or removed from the
    /// existing collection do not trigger UpdateMenuCanExecute from this setter.
    /// </summary>
    public ObservableCollection<string> SelectedFilters
    {
      get { return _selectedFilters; }
      set
      {
        if (_selectedFilters != value)
        {
          _selectedFilters = value;
          OnPropertyChanged("SelectedFilters");
          UpdateMenuCanExecute();
        }
      }
    }

    /// <summary>
    /// Like SelectedFilters, this re-evaluates menu commands only when a different collection
    /// instance is assigned.
    /// </summary>
    public ObservableCollection<IAlbum> SelectedAlbums
    {
      get { return _selectedAlbums; }
      set
      {
        if (_selectedAlbums != value)
        {
          _selectedAlbums = value;
          OnPropertyChanged("SelectedAlbums");
          UpdateMenuCanExecute();
        }
      }
    }

    /// <summary>
    /// Holds the selected effect data as a list of ModelBase and refreshes menu availability
    /// whenever a different list is assigned.
    /// </summary>
    public IList<ModelBase> SelectedFxData
    {
      get { return _SelectedFxData; }
      set
      {
        if (_SelectedFxData != value)
        {
          _SelectedFxData = value;
          OnPropertyChanged("SelectedFxData");
          UpdateMenuCanExecute();
        }
      }
    }

    /// <summary>
    /// CanUndo, CanRedo, CanUndoDfx and CanRedoDfx form two undo/redo pairs with the same pattern:
    /// each real change notifies and then re-evaluates the menu commands, so Undo and Redo items
    /// follow these flags.
    /// </summary>
    public bool CanUndo
    {
      get { return _canUndo; }
      set
      {
        if (_canUndo != value)
        {
          _canUndo = value;
          OnPropertyChanged("CanUndo");
          UpdateMenuCanExecute();
        }
      }
    }

    public bool CanRedo
    {
      get { return _CanRedo; }
      set
      {
        if (_CanRedo != value)
        {
          _CanRedo = value;
          OnPropertyChanged("CanRedo");
          UpdateMenuCanExecute();
        }
      }
    }

    public bool CanUndoDfx
    {
      get { return _CanUndoDfx; }
      set
      {
        if (_CanUndoDfx != value)
        {
          _CanUndoDfx = value;
          OnPropertyChanged("CanUndoDfx");
          UpdateMenuCanExecute();
        }
      }
    }

    public bool CanRedoDfx
    {
      get { return _CanRedoDfx; }
      set
      {
        if (_CanRedoDfx != value)
        {
          _CanRedoDfx = value;
          OnPropertyChanged("CanRedoDfx");
          UpdateMenuCanExecute();
        }
      }
    }

    #endregion

    #region Commands

    #region File Menu Commands

    /// <summary>
    /// Every command is an auto-property that starts as null until it is assigned. The
    /// CurrentContext setter dereferences SortByRatingCommand and SortByNameCommand, so both must
    /// be assigned before the context first changes.
    /// </summary>
    public AppCommand<object> LoginCommand { get; set; }
    public AppCommand<object> SignOutCommand { get; set; }
    public AppCommand<object> MyPicturesCommand { get; set; }
    public AppCommand<object> MyAccountCommand { get; set; }
    public AppCommand<object> SettingsCommand { get; set; }
    public AppCommand<object> AboutAlsarelCommand { get; set; }
    public AppCommand<object> CheckUpdatesCommand { get; set; }
    public AppCommand<object> ShowFTUTutorialCommand { get; set; }
    public AppCommand<object> ShowSupportCommand { get; set; }

    public AppCommand<object> CopySelectionsCommand { get; set; }
    public AppCommand<object> PasteCommand { get; set; }
    public AppCommand<object> ClearSelectionsCommand { get; set; }
    public AppCommand<object> DeleteSelectionsCommand { get; set; }
    public AppCommand<object> UndoCommand { get; set; }
    public AppCommand<object> RedoCommand { get; set; }
    public AppCommand<object> CopyAdjustmentsCommand { get; set; }
    public AppCommand<object> PasteAdjustmentsCommand { get; set; }

    // Window Menu
    public AppCommand<object> ActivitiesCommand { get; set; }
    public AppCommand<object> WindowLoadedCommand { get; set; }
    public AppCommand<object> WindowClosingCommand { get; set; }
    public AppCommand<object> RefreshViewCommand { get; set; }

    public AppCommand<object> NewBrowserCommand { get; set; }
    public AppCommand<object> ShowFullScreen3DCommand { get; set; }

    #endregion



    #region Library Menu Commands

    public AppCommand<object> Show3DCommand { get; set; }
    public AppCommand<object> ShowEDOFCommand { get; set; }
    public AppCommand<object> OpenRecentLibraryCommand { get; set; }
    public AppCommand<object> ClearRecentLibraryCommand { get; set; }
    public AppCommand<object> OpenLibraryCommand { get; set; }
    public AppCommand<object> NewLibraryCommand { get; set; }
    public AppCommand<object> ImportCommand { get; set; }
    public AppCommand<object> ImportCalibrationDataCommand { get; set; }
    public AppCommand<object> MigrateCommand { get; set; }
    public AppCommand<object> SaveCommand { get; set; }
    public AppCommand<object> RestoreCommand { get; set; }
    public AppCommand<object> ExportCommand { get; set; }
    public AppCommand<object> ExportCalibrationDataCommand { get; set; }
    public AppCommand<object> ExportLibraryDiagnosticsCommand { get; set; }
    public AppCommand<object> ExportTimelapseCommand { get; set; }
    public AppCommand<object> AddAlbumCommand { get; set; }
    public AppCommand<object> MoveToNewAlbumCommand { get; set; }
    public AppCommand<object> ShowAllPicturesCommand { get; set; }
    public AppCommand<object> ToggleSideBarCommand { get; set; }
    public AppCommand<object> ToggleRatingsCommand { get; set; }
    public AppCommand<object> ToggleDepthCommand { get; set; }

    public AppCommand<object> SetViewerRenderingCommand { get; set; }
    public AppCommand<object> ToggleFullscreenCommand { get; set; }
    public AppCommand<object> ChangeStereoBaselineCommand { get; set; }
    public AppCommand<object> ToggleAutoPlayCommand { get; set; }

    #endregion

    #region Picture Menu Commands

    public AppCommand<object> SetFilterCommand { get; set; }
    public AppCommand<object> ShareCommand { get; set; }
    public AppCommand<object> GoBackCommand { get; set; }
    public AppCommand<object> NextPictureCommand { get; set; }
    public AppCommand<object> PreviousPictureCommand { get; set; }
    public AppCommand<object> ToggleFlagCommand { get; set; }
    public AppCommand<object> SetRatingCommand { get; set; }
    public AppCommand<object> DoRejectUnrejectCommand { get; set; }
    public AppCommand<object> RejectCommand { get; set; }
    public AppCommand<object> UnRejectCommand { get; set; }
    public AppCommand<object> RotateCommand { get; set; }
    public AppCommand<object> BatchProcessCommand { get; set; }
    public AppCommand<object> CancelAllCommand { get; set; }
    public AppCommand<object> CancelSelectedCommand { get; set; }
    public AppCommand<object> ProcessCommand { get; set; }
    public AppCommand<object> EditInPhotoshopCommand { get; set; }
    public AppCommand<object> DuplicateCommand { get; set; }

    #endregion

    #region View Menu Commands

    public AppCommand<object> UpgradeCommand { get; set; }
    public AppCommand<object> AlbumViewCommand { get; set; }
    public AppCommand<object> PictureViewCommand { get; set; }
    public AppCommand<object> FilmstripViewCommand { get; set; }
    public AppCommand<object> CycleViewModeCommand { get; set; }
    public AppCommand<object> ShowLibraryCommand { get; set; }
    public AppCommand<object> ShowInfoCommand { get; set; }
    public AppCommand<object> ShowFiltersCommand { get; set; }
    public AppCommand<object> CycleSidebarCommand { get; set; }
    public AppCommand<object> AutoplayShiftCommand { get; set; }
    public AppCommand<object> ShowAllCommand { get; set; }
    public AppCommand<object> ShowStarredCommand { get; set; }
    public AppCommand<object> ShowShiftedCommand { get; set; }

    #endregion

    #region Search Menu Commands

    public AppCommand<object> SortByDateCommand { get; set; }
    public AppCommand<object> SortByRatingCommand { get; set; }
    public AppCommand<object> SortByNameCommand { get; set; }
    public AppCommand<object> SearchCommand { get; set; }

    #endregion

    #region Help Menu Commands

    public AppCommand<object> ShowWelcomeHelpCommand { get; set; }
    public AppCommand<object> PictureDepthHelpCommand { get; set; }
    public AppCommand<object> FilterHelpCommand { get; set; }
    public AppCommand<object> CustomerSupportCommand { get; set; }
    public AppCommand<object> FeedbackCommand { get; set; }
    public AppCommand<object> SaveLogsCommand { get; set; }

    #endregion


    #region DEBUGGING ONLY - IN USE COMMANDS
    public AppCommand<object> ToggleDepthMapCommand { get; set; }
    public AppCommand<object> ShowPictureMetadataCommand { get; set; }
    public AppCommand<object> ChangeEndpointCommand { get; set; }

    public AppCommand<object> FixOldImagesCommand { get; set; }
    #endregion

    #region Keyboard Shortcut Commands

    /// <summary>
    /// Keyboard-shortcut commands, held the same way as the menu commands above.
    /// </summary>
    public AppCommand<object> SwitchWindowCommand { get; set; }

    public AppCommand<object> BrushSizeCommand { get; set; }

    public AppCommand<object> BrushTypeCommand { get; set; }

    public AppCommand<object> SKeyCommand { get; set; }

    public AppCommand<object> TildeKeyCommand { get; set; }

    public AppCommand<object> MoveCommand { get; set; }
    #endregion
    #endregion

    #region Public Properties

    /// <summary>
    /// A change of context can change whether sorting by rating or by name applies, so both sort
    /// commands are told to re-query CanExecute after listeners hear the new context.
    /// </summary>
    public object CurrentContext
    {
      get { return _currentContext; }
      set
      {
        if (_currentContext != value)
        {
          _currentContext = value;
          OnPropertyChanged("CurrentContext");

          // Without these calls, bound menu items would keep their old enabled state until
          // something else raised CanExecuteChanged.
          SortByRatingCommand.RaiseCanExecuteChanged();
          SortByNameCommand.RaiseCanExecuteChanged();
        }
      }
    }

    /// <summary>
    /// LoadLibrary runs before PropertyChanged is raised, so bindings see the new library only
    /// after loading has been started. Assigning null to a set library still calls
    /// LoadLibrary(null), while assigning the same reference again never reloads.
    /// </summary>
    public ILibrary CurrentLibrary
    {
      get { return _currentLibrary; }
      set
      {
        if (_currentLibrary != value)
        {
          _currentLibrary = value;
          LoadLibrary(_currentLibrary);
          OnPropertyChanged("CurrentLibrary");
        }
      }
    }

    public IActivityViewModel ActivityViewModel
    {
      get { return _activityViewModel; }
      set
      {
        if (_activityViewModel != value)
        {
          _activityViewModel = value;
          OnPropertyChanged("ActivityViewModel");
        }
      }
    }

    /// <summary>
    /// Strings are compared by value here, so assigning an equal profile name in a new string
    /// instance raises no notification.
    /// </summary>
    public string ColorProfile
    {
      get { return _colorProfile; }
      set
      {
        if (_colorProfile != value)
        {
          _colorProfile = value;
          OnPropertyChanged("ColorProfile");
        }
      }
    }

    public IAppView ShellAppView
    {
      get { return _shellAppView; }
      set
      {
        if (_shellAppView != value)
        {
          _shellAppView = value;
          OnPropertyChanged("ShellAppView");
        }
      }
    }

    /// <summary>
    /// Only notifies; nothing else in this class reacts to the dialog flag.
    /// </summary>
    public bool IsShowingDialog
    {
      get { return _isShowingDialog; }
      set
      {
        if (_isShowingDialog != value)
        {
          _isShowingDialog = value;
          OnPropertyChanged("IsShowingDialog");
        }
      }
    }

    /// <summary>
    /// Plain notifying flag, separate from MigratingOp, which holds the operation itself.
    /// </summary>
    public bool IsMigrating
    {
      get { return _isMigrating; }
      set
      {
        if (_isMigrating != value)
        {
          _isMigrating = value;
          OnPropertyChanged("IsMigrating");
        }
      }
    }

    /// <summary>
    /// Only raises PropertyChanged; ToggleFullscreenCommand and others are bound separately.
    /// </summary>
    public bool IsShowingFullscreen
    {
      get { return _IsShowingFullscreen; }
      set
      {
        if (_IsShowingFullscreen != value)
        {
          _IsShowingFullscreen = value;
          OnPropertyChanged("IsShowingFullscreen");
        }
      }
    }
    #endregion

    #region Binding Members

    /// <summary>
    /// Replacing the collection notifies bindings; changes inside the collection are left to the
    /// collection's own notifications.
    /// </summary>
    public IObservableNativeCollection<IPicture> Pictures
    {
      get { return _pictures; }
      set
      {
        if (_pictures != value)
        {
          _pictures = value;
          OnPropertyChanged("Pictures");
        }
      }
    }

    /// <summary>
    /// The activity and notification panels cannot both be shown. Trace: with ShowNotificationView
    /// true, setting ShowActivityView to true stores true, then sets ShowNotificationView to false;
    /// that setter sees false and does not call back, so there is no loop, and
    /// ShowNotificationView's notification fires before ShowActivityView's.
    /// </summary>
    public bool ShowActivityView
    {
      get { return _showAcitivityView; }
      set
      {
        if (_showAcitivityView != value)
        {
          _showAcitivityView = value;
          if (_showAcitivityView)
          {
            // Only a true value closes the other panel; setting this to false leaves the
            // notification panel as it is.
            ShowNotificationView = false;
          }
          OnPropertyChanged("ShowActivityView");
        }
      }
    }

    /// <summary>
    /// Mirror of ShowActivityView: turning this on turns the activity panel off, and turning it off
    /// has no side effect.
    /// </summary>
    public bool ShowNotificationView
    {
      get { return _showNotificationView; }
      set
      {
        if (_showNotificationView != value)
        {
          _showNotificationView = value;
          if (_showNotificationView)
          {
            ShowActivityView = false;
          }
          OnPropertyChanged("ShowNotificationView");
        }
      }
    }

    /// <summary>
    /// Only notifies; the other view-mode commands are not re-evaluated from here.
    /// </summary>
    public ShellViewModel.PicViewMode SelectedViewMode
    {
      get { return _selectedViewMode; }
      set
      {
        if (_selectedViewMode != value)
        {
          _selectedViewMode = value;
          OnPropertyChanged("SelectedViewMode");

        }
      }
    }

    /// <summary>
    /// SelectedAppMode reads through this object, but replacing it raises PropertyChanged only for
    /// AppVM, not for SelectedAppMode.
    /// </summary>
    public IAppViewModel AppVM
    {
      get { return _appViewModel; }
      set
      {
        if (_appViewModel != value)
        {
          _appViewModel = value;
          OnPropertyChanged("AppVM");
        }
      }
    }

    /// <summary>
    /// Has no backing field and forwards straight to the app view model, so _appViewModel must be
    /// set before use. It raises no PropertyChanged itself, so any notification comes from the app
    /// view model.
    /// </summary>
    public AppMode SelectedAppMode
    {
      get { return _appViewModel.SelectedMode; }
      set
      {
        if (_appViewModel.SelectedMode != value)
        {
          _appViewModel.SelectedMode = value;
        }
      }
    }

    /// <summary>
    /// Notify-only flag, kept only in this class.
    /// </summary>
    public bool ShowingDepthMap
    {
      get { return _showingDepthMap; }
      set
      {
        if (_showingDepthMap != value)
        {
          _showingDepthMap = value;
          OnPropertyChanged("ShowingDepthMap");
        }
      }
    }

    /// <summary>
    /// Notify-only flag; the debugging commands are not re-evaluated from this setter.
    /// </summary>
    public bool IsInternalBuild
    {
      get { return _isInternalBuild; }
      set
      {
        if (_isInternalBuild != value)
        {
          _isInternalBuild = value;
          OnPropertyChanged("IsInternalBuild");

        }
      }
    }

    /// <summary>
    /// The app model is updated after listeners are notified, so a handler reacting to
    /// ShowingRatings still sees the old value in _appModel. The write fails if the app model has
    /// not been set.
    /// </summary>
    public bool ShowingRatings
    {
      get { return _showingRatings; }
      set
      {
        if (_showingRatings != value)
        {
          _showingRatings = value;
          OnPropertyChanged("ShowingRatings");
          // Set the singleton state
          _appModel.ShowingRatings = _showingRatings;
        }
      }
    }

    /// <summary>
    /// Same write-through as ShowingRatings: the local field, then notification, then the shared
    /// model.
    /// </summary>
    public bool ShowingDepthScore
    {
      get { return _showingDepthScore; }
      set
      {
        if (_showingDepthScore != value)
        {
          _showingDepthScore = value;
          OnPropertyChanged("ShowingDepthScore");
          // Set singleton state
          _appModel.ShowingDepthScore = _showingDepthScore;
        }
      }
    }

    /// <summary>
    /// Same write-through pattern, with the shared model updated last.
    /// </summary>
    public bool ShowingPSIcons
    {
      get { return _showingPSIcons; }
      set
      {
        if (_showingPSIcons != value)
        {
          _showingPSIcons = value;
          OnPropertyChanged("ShowingPSIcons");
          _appModel.ShowingPSIcons = _showingPSIcons;
        }
      }
    }

    /// <summary>
    /// Unlike the other Showing toggles, this one stays in this class and is not copied into the
    /// app model.
    /// </summary>
    public bool ShowingRejected
    {
      get { return _showingRejected; }
      set
      {
        if (_showingRejected != value)
        {
          _showingRejected = value;
          OnPropertyChanged("ShowingRejected");
        }
      }
    }

    /// <summary>
    /// Migration is started from here only on a real change from true to false while an app model
    /// exists and reports first-time use; setting true, or false when already false, never starts
    /// it.
    /// </summary>
    public bool AppInitializing
    {
      get { return _appInitializing; }
      set
      {
        if (_appInitializing != value)
        {
          _appInitializing = value;
          OnPropertyChanged("AppInitializing");
          if (!_appInitializing && _appModel != null && _appModel.IsFTU)
          {
            // IsFTU is known to be true at this point, so OnMigrateCommand always receives true
            // from this call.
            OnMigrateCommand(_appModel.IsFTU);
          }
        }
      }
    }

    /// <summary>
    /// Notify-only text meant to accompany AppInitializing.
    /// </summary>
    public string AppInitializingMessage
    {
      get { return _appInitializingMessage; }
      set
      {
        if (_appInitializingMessage != value)
        {
          _appInitializingMessage = value;
          OnPropertyChanged("AppInitializingMessage");
        }
      }
    }

    /// <summary>
    /// Menu commands are re-evaluated on every change so that library-dependent actions can react
    /// to a failed or recovered load.
    /// </summary>
    public bool LibraryLoadFailed
    {
      get { return _LibraryLoadFailed; }
      set
      {
        if (_LibraryLoadFailed != value)
        {
          _LibraryLoadFailed = value;
          OnPropertyChanged("LibraryLoadFailed");
          UpdateMenuCanExecute();
        }
      }
    }

    /// <summary>
    /// Notify-only flag; it does not change SelectedViewMode.
    /// </summary>
    public bool ViewModesAvailable
    {
      get { return _viewModesAvailable; }
      set
      {
        if (_viewModesAvailable != value)
        {
          _viewModesAvailable = value;
          OnPropertyChanged("ViewModesAvailable");
        }
      }
    }

    /// <summary>
    /// Replacing the app model does not copy the current ShowingRatings, ShowingDepthScore or
    /// ShowingPSIcons values into the new one; they reach it only on their next change.
    /// </summary>
    public IAppModel CurrentApp
    {
      get { return _appModel; }
      set
      {
        if (_appModel != value)
        {
          _appModel = value;
          OnPropertyChanged("CurrentApp");
        }
      }
    }
    #endregion
  }
}
