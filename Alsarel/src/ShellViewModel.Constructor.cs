/*
 * Builds the Shell presentation model and wires it to the rest of the application. The constructor
 * receives its collaborators as arguments and keeps the app model, Unity container and library
 * provider. It creates one AppCommand per user action, pairing each execute handler with a
 * can-execute predicate where the action is conditional. It then subscribes handlers to many
 * aggregator events, all delivered on the UI thread, so other modules reach the shell by
 * publishing events instead of calling it. Only after the commands and subscriptions exist does it
 * attach itself to the injected view. The fields declared here hold selection, album, filter,
 * window and path state for the shell.
 */
namespace Alsarel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using Alsarel.Resources.Common;
    using Alsarel.UI.Common;
    using Alsarel.UI.Common.Events;
    using Alsarel.UI.Images.Provider.Common;
    using Alsarel.UI.Images.Provider.Common.Events;
    using Alsarel.UI.Models;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;
    using Unity;
    using Microsoft.Win32;

    /// <summary>
    /// Represents the presentation model for the Shell.
    /// </summary>
    public partial class ShellViewModel : ViewModelBase, IShellViewModel, IWindowModel
   {
        /// <summary>
        /// Starts true, so until something changes it, the shell treats the view modes as
        /// available.
        /// </summary>
        private bool _viewModesAvailable = true;

        #region Private Data Members

        // The Selected Pics Collection
        private ObservableCollection<IPicture> _selectedPics = new ObservableCollection<IPicture>();

        // Album Collection bound to the View.
        private ObservableCollection<IAlbum> _selectedAlbums = new ObservableCollection<IAlbum>();

        // List of Child Windows for Shell.
        private IList<IAlbumWindowViewModel> _childWindows = new List<IAlbumWindowViewModel>();

        // The PictureFxData Objects to the Selected Pictures Collection
        private IList<ModelBase> _SelectedFxData = new List<ModelBase>();

        /// <summary>
        /// Holds the names of the currently chosen filters. As an ObservableCollection it raises
        /// collection-changed notifications, so bound controls can follow adds and removes without
        /// the property being replaced.
        /// </summary>
        private ObservableCollection<string> _selectedFilters = new ObservableCollection<string>();

        /// <summary>
        /// Starts as the app-start loading text from the shared resources, so a loading message is
        /// present from construction on.
        /// </summary>
        private string _appInitializingMessage = Resources.Common.Properties.Resources.LoadingMessageAppStart;

        #endregion

        /// <summary>
        /// Both paths start empty rather than null, so reading either before anything assigns it
        /// yields an empty string.
        /// </summary>
        private String _colorProfile = String.Empty;
        private String _migrationPath = String.Empty;

        #region Constructors
        /// <summary>
        /// C# runs the base constructor, which receives the aggregator and region manager, before
        /// this body. The body then relies on EventAggregator for all of its subscriptions. The
        /// remaining four arguments are stored or used here: the view is attached at the end, and
        /// the rest are kept in fields.
        /// </summary>
        public ShellViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IShellView view, IUnityContainer container, ILibraryProvider libraryProvider, IAppModel appModel)
            : base(eventAggr, regMgr)
        {
            // These are stored first, so they are already in place when the view is attached at
            // the end and starts querying commands.
            this._appModel = appModel;
            _container = container;
            _libraryProvider = libraryProvider;

            // Every instance this constructor builds starts with this flag false; nothing here
            // reads build settings to change it.
            this.IsInternalBuild = false;

            // Each handler is built once and kept in a field, so other members of the class can
            // attach and detach the same delegate instances without creating new ones each time.
            _opStateChangedHandler = new PropertyChangedEventHandler(op_PropertyChanged);
            _checkopStateChangedHandler = new PropertyChangedEventHandler(checkop_PropertyChanged);

            // Initialize the commands
            LoginCommand = new AppCommand<object>(OnLoginCommand, CanLoginCommand);
            // AppCommand takes an execute handler and an optional can-execute predicate.
            // SignOutCommand, like LoginCommand, is gated by its own check, while
            // MyPicturesCommand and MyAccountCommand are built from their execute handler alone.
            SignOutCommand = new AppCommand<object>(OnSignOutCommand, CanSignOutCommand);
            MyPicturesCommand = new AppCommand<object>(OnMyPicturesCommand);
            MyAccountCommand = new AppCommand<object>(OnMyAccountCommand);

            // The About, Settings and CheckUpdates commands each have a Can method, while the
            // tutorial and support commands are built without one.
            AboutAlsarelCommand = new AppCommand<object>(OnAboutAlsarelCommand, CanAboutAlsarelCommand);
            SettingsCommand = new AppCommand<object>(OnSettingsCommand, CanSettingsCommand);
            CheckUpdatesCommand = new AppCommand<object>(OnCheckUpdatesCommand, CanCheckUpdatesCommand);
            ShowFTUTutorialCommand = new AppCommand<object>(OnShowFTUTutorialCommand);
            ShowSupportCommand = new AppCommand<object>(OnShowSupportCommand);

            // Each editing command has its own predicate, so saving, restoring, clipboard actions,
            // deletion, undo/redo and adjustment copy/paste are enabled or disabled separately by
            // the state their Can methods inspect.
            SaveCommand = new AppCommand<object>(OnSaveCommand, CanSaveCommand);
            RestoreCommand = new AppCommand<object>(OnRestoreCommand, CanRestoreCommand);
            ClearSelectionsCommand = new AppCommand<object>(OnClearSelectionsCommand, CanClearSelectionsCommand);
            CopySelectionsCommand = new AppCommand<object>(OnCopySelectionsCommand, CanCopySelectionsCommand);
            PasteCommand = new AppCommand<object>(OnPasteCommand, CanPasteCommand);
            DeleteSelectionsCommand = new AppCommand<object>(OnDeleteSelectionsCommand, CanDeleteSelectionsCommand);
            UndoCommand = new AppCommand<object>(OnUndoCommand, CanUndoCommand);
            RedoCommand = new AppCommand<object>(OnRedoCommand, CanRedoCommand);
            CopyAdjustmentsCommand = new AppCommand<object>(OnCopyAdjustmentsCommand, CanCopyAdjustmentsCommand);
            PasteAdjustmentsCommand = new AppCommand<object>(OnPasteAdjustmentsCommand, CanPasteAdjustmentsCommand);

            // ActivitiesCommand runs OnShowActivitiesCommand, whose name differs from the
            // command's. It is separate from the ShowActivitiesEvent subscription further down.
            ActivitiesCommand = new AppCommand<object>(OnShowActivitiesCommand);

            // The window lifecycle commands carry only an execute handler and no can-execute
            // check.
            WindowLoadedCommand = new AppCommand<object>(OnWindowLoadedCommand);
            WindowClosingCommand = new AppCommand<object>(OnWindowClosingCommand);

            // Opening a new browser has no predicate, while full-screen 3D, refresh, 3D and EDOF
            // each have one.
            NewBrowserCommand = new AppCommand<object>(OnNewBrowserCommand);
            ShowFullScreen3DCommand = new AppCommand<object>(OnShowFullScreen3DCommand, CanShowFullScreen3DCommand);
            RefreshViewCommand = new AppCommand<object>(OnRefreshViewCommand, CanRefreshViewCommand);
            Show3DCommand = new AppCommand<object>(OnShow3DCommand, CanShow3DCommand);
            ShowEDOFCommand = new AppCommand<object>(OnShowEDOFCommand, CanShowEDOFCommand);

            // Opening, opening a recent library, creating a library, import and migrate are built
            // without a predicate. Clearing the recent list, calibration import, every export, and
            // album creation or moves each have a Can method.
            OpenLibraryCommand = new AppCommand<object>(OnOpenLibraryCommand);
            OpenRecentLibraryCommand = new AppCommand<object>(OnOpenRecentLibraryCommand);
            ClearRecentLibraryCommand = new AppCommand<object>(OnClearRecentLibraryCommand, CanClearRecentLibraryCommand);
            NewLibraryCommand = new AppCommand<object>(OnNewLibraryCommand);
            ImportCommand = new AppCommand<object>(OnImportCommand);
            ImportCalibrationDataCommand = new AppCommand<object>(OnImportCalibrationDataCommand, CanImportCalibrationDataCommand);
            MigrateCommand = new AppCommand<object>(OnMigrateCommand);
            ExportCommand = new AppCommand<object>(OnExportCommand, CanExportCommand);
            ExportCalibrationDataCommand = new AppCommand<object>(OnExportCalibrationDataCommand, CanExportCalibrationDataCommand);
            ExportLibraryDiagnosticsCommand = new AppCommand<object>(OnExportLibraryDiagnosticsCommand, CanExportLibraryDiagnosticsCommand);
            ExportTimelapseCommand = new AppCommand<object>(OnExportTimelapseCommand, CanExportTimelapseCommand);
            AddAlbumCommand = new AppCommand<object>(OnAddAlbumCommand, CanAddAlbumCommand);
            MoveToNewAlbumCommand = new AppCommand<object>(OnMoveToNewAlbumCommand, CanMoveToNewAlbumCommand);
            ShowAllPicturesCommand = new AppCommand<object>(OnShowAllPicturesCommand);

            // The side bar, ratings, depth and viewer-rendering toggles take no predicate. From
            // the stereo baseline command onward, each command in this block is gated by its own
            // Can method, except DoRejectUnrejectCommand.
            ToggleSideBarCommand = new AppCommand<object>(OnToggleSideBarCommand);
            ToggleRatingsCommand = new AppCommand<object>(OnToggleRatingsCommand);
            ToggleDepthCommand = new AppCommand<object>(OnToggleDepthCommand);
            SetViewerRenderingCommand = new AppCommand<object>(OnSetViewerRenderingCommand);
            ChangeStereoBaselineCommand = new AppCommand<object>(OnChangeStereoBaselineCommand, CanChangeStereoBaselineCommand);
            ToggleAutoPlayCommand = new AppCommand<object>(OnToggleAutoPlayCommand, CanToggleAutoPlayCommand);
            ToggleFullscreenCommand = new AppCommand<object>(OnToggleFullscreenCommand , CanToggleFullscreenCommand);
            SetFilterCommand = new AppCommand<object>(OnSetFilterCommand, CanSetFilterCommand);
            ShareCommand = new AppCommand<object>(OnShareCommand, CanShareCommand);
            GoBackCommand = new AppCommand<object>(OnGoBackCommand, CanGoBackCommand);
            NextPictureCommand = new AppCommand<object>(OnNextPictureCommand, CanNextPictureCommand);
            PreviousPictureCommand = new AppCommand<object>(OnPreviousPictureCommand, CanPreviousPictureCommand);
            ToggleFlagCommand = new AppCommand<object>(OnToggleFlagCommand, CanToggleFlagCommand);
            SetRatingCommand = new AppCommand<object>(OnSetRatingCommand, CanSetRatingCommand);
            RejectCommand = new AppCommand<object>(OnRejectCommand, CanRejectCommand);
            UnRejectCommand = new AppCommand<object>(OnUnRejectCommand, CanUnRejectCommand);
            DoRejectUnrejectCommand = new AppCommand<object>(OnDoRejectUnrejectCommand);
            RotateCommand = new AppCommand<object>(OnRotateCommand, CanRotateCommand);
            BatchProcessCommand = new AppCommand<object>(OnBatchProcessCommand, CanBatchProcessCommand);
            CancelAllCommand = new AppCommand<object>(OnCancelAllCommand, CanCancelAllCommand);
            CancelSelectedCommand = new AppCommand<object>(OnCancelSelectedCommand, CanCancelSelectedCommand);
            ProcessCommand = new AppCommand<object>(OnProcessCommand, CanProcessCommand);
            EditInPhotoshopCommand = new AppCommand<object>(OnEditInPhotoshopCommand, CanEditInPhotoshopCommand);
            DuplicateCommand = new AppCommand<object>(OnDuplicateCommand, CanDuplicateCommand);
            UpgradeCommand = new AppCommand<object>(OnUpgradeCommand, CanUpgradeCommand);

            // The three direct view-mode commands share one predicate, CanViewModesCommand, so
            // their enabled state changes together. Cycling through modes uses its own
            // CanCycleViewModeCommand and can therefore differ from them.
            AlbumViewCommand = new AppCommand<object>(OnAlbumViewCommand, CanViewModesCommand);
            PictureViewCommand = new AppCommand<object>(OnPictureViewCommand, CanViewModesCommand);
            FilmstripViewCommand = new AppCommand<object>(OnFilmstripViewCommand, CanViewModesCommand);
            CycleViewModeCommand = new AppCommand<object>(OnCycleViewModeCommand, CanCycleViewModeCommand);

            // Each sidebar panel command, sidebar cycling and autoplay shifting get separate
            // predicates.
            ShowLibraryCommand = new AppCommand<object>(OnShowLibraryCommand, CanShowLibraryCommand);
            ShowInfoCommand = new AppCommand<object>(OnShowInfoCommand, CanShowInfoCommand);
            ShowFiltersCommand = new AppCommand<object>(OnShowFiltersCommand, CanShowFiltersCommand);
            CycleSidebarCommand = new AppCommand<object>(OnCycleSidebarCommand, CanCycleSidebarCommand);
            AutoplayShiftCommand = new AppCommand<object>(OnAutoplayShiftCommand, CanAutoplayShiftCommand);

            // SortByDateCommand is built without a predicate, unlike sorting by rating or by name,
            // which each have a Can method.
            SortByDateCommand = new AppCommand<object>(OnSortByDateCommand);
            SortByRatingCommand = new AppCommand<object>(OnSortByRatingCommand, CanSortByRatingCommand);
            SortByNameCommand = new AppCommand<object>(OnSortByNameCommand, CanSortByNameCommand);

            // Each display filter command has its own predicate, so the all, starred and shifted
            // views can be enabled independently.
            ShowAllCommand = new AppCommand<object>(OnShowAllCommand, CanShowAllCommand);
            ShowStarredCommand = new AppCommand<object>(OnShowStarredCommand, CanShowStarredCommand);
            ShowShiftedCommand = new AppCommand<object>(OnShowShiftedCommand, CanShowShiftedCommand);

            SearchCommand = new AppCommand<object>(OnSearchCommand, CanSearchCommand);

            // The help, support, feedback and log-saving commands that follow are each paired with
            // a Can method of their own.
            ShowWelcomeHelpCommand = new AppCommand<object>(OnShowWelcomeHelpCommand, CanShowWelcomeHelpCommand);
            PictureDepthHelpCommand = new AppCommand<object>(OnPictureDepthHelpCommand, CanPictureDepthHelpCommand);
            FilterHelpCommand = new AppCommand<object>(OnFilterHelpCommand, CanFilterHelpCommand);

            CustomerSupportCommand = new AppCommand<object>(OnCustomerSupportCommand, CanCustomerSupportCommand);

            FeedbackCommand = new AppCommand<object>(OnFeedbackCommand, CanFeedbackCommand);
            SaveLogsCommand = new AppCommand<object>(OnSaveLogsCommand, CanSaveLogsCommand);

            ToggleDepthMapCommand = new AppCommand<object>(OnToggleDepthMapCommand, CanToggleDepthMapCommand);

            ShowPictureMetadataCommand = new AppCommand<object>(OnShowPictureMetadataCommand, CanShowPictureMetadataCommand);

            // ChangeEndpointCommand is constructed from its execute handler only, while fixing old
            // images and switching windows are gated.
            ChangeEndpointCommand = new AppCommand<object>(OnChangeEndpointCommand);
            FixOldImagesCommand = new AppCommand<object>(OnFixOldImagesCommand, CanFixOldImagesCommand);
            SwitchWindowCommand = new AppCommand<object>(OnSwitchWindowCommand, CanSwitchWindowCommand);

            // The brush commands each have a predicate, so their state is decided by separate
            // checks.
            BrushSizeCommand = new AppCommand<object>(OnBrushSizeCommand, CanBrushSizeCommand);
            BrushTypeCommand = new AppCommand<object>(OnBrushTypeCommand, CanBrushTypeCommand);

            SKeyCommand = new AppCommand<object>(OnSKeyCommand, CanSKeyCommand);
            TildeKeyCommand = new AppCommand<object>(OnTildeKeyCommand, CanTildeKeyCommand);

            // This is the last command built. Everything after it registers event handlers, so
            // every command already exists before any subscribed handler can run.
            MoveCommand = new AppCommand<object>(OnMoveCommand, CanMoveCommand);
            
            // Subscribe to the "LibArgs Events" - process LibArgs Events from the internal logic
            EventAggregator.GetEvent<ShowEventsEvent>().Subscribe(ShowEvents, ThreadOption.UIThread);
            // ThreadOption.UIThread makes Prism dispatch each handler on the UI thread whatever
            // thread publishes the event. The handlers can therefore change bound collections and
            // view state directly.
            EventAggregator.GetEvent<ShowNoFilmstripPictureEvent>().Subscribe(ShowNoFilmstripPicture, ThreadOption.UIThread);
            EventAggregator.GetEvent<ShowFilmstripPictureEvent>().Subscribe(ShowFilmstripPicture, ThreadOption.UIThread);
            EventAggregator.GetEvent<ShowAlbumEvent>().Subscribe(ShowAlbum, ThreadOption.UIThread);
            EventAggregator.GetEvent<ShowWebAlbumEvent>().Subscribe(ShowWebAlbum, ThreadOption.UIThread);
            EventAggregator.GetEvent<ShowPlaylistEvent>().Subscribe(ShowPlaylist, ThreadOption.UIThread);
            EventAggregator.GetEvent<UpdateViewEvent>().Subscribe(OnUpdateViewEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<SharePicsEvent>().Subscribe(SharePics, ThreadOption.UIThread);
            EventAggregator.GetEvent<ShowViewModesEvent>().Subscribe(OnShowViewModes, ThreadOption.UIThread);
            EventAggregator.GetEvent<ShowAllPicturesEvent>().Subscribe(ShowAllPictures, ThreadOption.UIThread);

            // Subscribe to the library provider's events
            EventAggregator.GetEvent<LibraryCreatedEvent>().Subscribe(LibraryCreated, ThreadOption.UIThread);
            // Library creation, opening and open failure each go to a separate handler, so a
            // failed open is handled apart from a successful one.
            EventAggregator.GetEvent<LibraryOpenedEvent>().Subscribe(LibraryOpened, ThreadOption.UIThread);
            EventAggregator.GetEvent<LibraryOpenedFailureEvent>().Subscribe(LibraryOpenFailure, ThreadOption.UIThread);

            // Subscribe to Selected Pics Changed Event
            EventAggregator.GetEvent<SelectedPicsChangedEvent>().Subscribe(OnSelectedPicsChangedEvent, ThreadOption.UIThread);
            
            // Subscribe to Library Migration Events
            EventAggregator.GetEvent<LibraryMigratingEvent>().Subscribe(OnLibraryMigratingEvent, ThreadOption.UIThread);
            // Completion and failure are subscribed alongside the migrating notice, so each stage
            // of a library migration reaches its own handler.
            EventAggregator.GetEvent<LibraryMigratedEvent>().Subscribe(OnLibraryMigratedEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<LibraryMigrationFailureEvent>().Subscribe(OnLibraryMigrationFailureEvent, ThreadOption.UIThread);

            // Requests to open an album window arrive as a published event rather than a direct
            // call on the shell.
            EventAggregator.GetEvent<OpenAlbumWindowEvent>().Subscribe(OnOpenAlbumWindowEvent, ThreadOption.UIThread);

            // Alerts, camera picture selection, each export kind, depth-map import and removal,
            // camera firmware update or skip, and the activities, notifications, fullscreen 3D and
            // loading-message events each route to a dedicated handler on the UI thread.
            EventAggregator.GetEvent<ShowAlertEvent>().Subscribe(OnShowAlertEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<UpdateSelectedCameraPicturesEvent>().Subscribe(OnUpdateSelectedCameraPicturesEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<ExportPicturesEvent>().Subscribe(OnExportPicturesEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<ExportCalibrationDataEvent>().Subscribe(OnExportCalibrationDataEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<ExportTimelapseEvent>().Subscribe(OnExportTimelapseEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<ExportMoviesEvent>().Subscribe(OnExportMoviesEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<ExportLightFieldEvent>().Subscribe(OnExportLightFieldEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<ExportLenticularEvent>().Subscribe(OnExportLenticularEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<ExportDepthMapEvent>().Subscribe(OnExportDepthMapEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<ExportLivingPictureEvent>().Subscribe(OnExportLivingPictureEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<ImportDepthMapEvent>().Subscribe(OnImportDepthMapEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<RemoveCustomDepthMapEvent>().Subscribe(OnRemoveCustomDepthMapEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<UpdateCameraFirmwareEvent>().Subscribe(OnUpdateCameraFirmwareEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<UpdateCameraFirmwareSkipEvent>().Subscribe(OnUpdateCameraFirmwareSkipEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<ShowActivitiesEvent>().Subscribe(OnShowActivitiesEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<ShowNotificationsEvent>().Subscribe(OnShowNotificationsEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<Show3DPicFullscreenEvent>().Subscribe(OnShow3DPicFullscreenEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<LoadingMessageEvent>().Subscribe(OnLoadingMessageEvent, ThreadOption.UIThread);
            
            // Subscribe to editing and display events
            EventAggregator.GetEvent<CopyAdjustmentsEvent>().Subscribe(OnCopyAdjustmentsEvent, ThreadOption.UIThread);
            // These event handlers are distinct from the command handlers above, for example
            // OnPasteAdjustmentsEvent versus OnPasteAdjustmentsCommand. An action can therefore be
            // started from a UI command or by another module publishing the event.
            EventAggregator.GetEvent<PasteAdjustmentsEvent>().Subscribe(OnPasteAdjustmentsEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<IsShowingFullscreenEvent>().Subscribe(OnIsShowingFullscreenEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<ShowCalibrationHelpEvent>().Subscribe(OnShowCalibrationHelpEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<RotatePicturesEvent>().Subscribe(OnRotatePicturesEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<ShowAnimationEditorEvent>().Subscribe(OnShowAnimationEditorEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<ShowDeviceEvent>().Subscribe(OnShowDeviceEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<UpdateStrokesEvent>().Subscribe(OnUpdateStrokesEvent, ThreadOption.UIThread);
            // Modal state, duplication, external editing and the DfxClipboardChangeEvent are also
            // reached only through the aggregator.
            EventAggregator.GetEvent<SetModalStateEvent>().Subscribe(OnSetModalStateEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<DuplicatePicturesEvent>().Subscribe(OnDuplicatePicturesEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<EditInPhotoshopEvent>().Subscribe(OnEditInPhotoshopEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<DfxClipboardChangeEvent>().Subscribe(OnDfxClipboardChangeEvent, ThreadOption.UIThread);

            // This assigns through the SelectedPics property rather than the _selectedPics field,
            // so whatever that property's setter does runs here. The collection the field
            // initializer created is replaced.
            SelectedPics = new ObservableCollection<IPicture>();
            // The view is attached last, after every command and subscription exists, so any
            // binding the view evaluates once it receives its view model finds the commands
            // already set.
            View = view;
            // This depends on View having been assigned on the previous line. Setting ViewModel
            // links the view back to this instance, so the view and the model reference each
            // other.
            View.ViewModel = this;
        }
        #endregion
}
}
