/*
 * A view model for a picture grid: it takes picture lists delivered through Prism events, narrows
 * them with a rejected-picture filter and a sort order, tracks the user's selection, and exposes
 * commands that act on that selection. Most commands either publish an event whose payload is the
 * selection or call the library provider directly. Setting CurrentPicList picks the visible
 * collection through UpdatePictureFilter, and that collection's change handler keeps StartDate and
 * EndDate current. Selection changes arrive through OnUpdateSelectionCommand, which rewires
 * per-picture listeners, recomputes the flag and rating icons and refreshes every command's
 * CanExecute. The flags _bClearingIcons, _bUpdatingSelections and _changingPictureList stop bound
 * properties and per-picture change notifications from feeding back into each other. As a drag
 * source and drop target, dropping pictures here creates a new album in the current library.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Common.Controls;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.UI.Images.Provider.Common.Events;
using LFWrapper;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;

namespace Alsarel.UI.Images.Module.Common.ViewModel
{
    using Alsarel.Resources.Common.Properties;

    /// <summary>
    /// Implements the drag-and-drop interfaces as well as IPicturesViewModel. IsReadOnly and
    /// CanMove are fixed in the constructor and have private setters, so no outside code can change
    /// them after that.
    /// </summary>
    public class PicturesViewModel : ViewModelBase, IPicturesViewModel, IDragSource, IPictureContainer, IDropTarget
    {
        #region Fields

        /// <summary>
        /// Starts at the current time, which is the same value the code falls back to whenever the
        /// visible collection is null or empty.
        /// </summary>
        private DateTime _startDate = DateTime.Now;
        private DateTime _endDate = DateTime.Now;
        /// <summary>
        /// Backing field for Pictures. It is separate from _currentPictures, which is the
        /// collection the grid actually shows.
        /// </summary>
        private IObservableNativeCollection<IPicture> _pictures;
        private long _pictureCount;
        /// <summary>
        /// Starts as an empty collection rather than null. OnUpdateSelectionCommand replaces it
        /// through the SelectedPics setter and then fills the new instance.
        /// </summary>
        private ObservableCollection<IPicture> _selections = new ObservableCollection<IPicture>();
        private bool _showingActions;
        /// <summary>
        /// Initial thumbnail height bound by the view; changing it raises ZoomHeight so bindings
        /// resize.
        /// </summary>
        private int _zoomHeight = 250;
        private ILibraryProvider _libraryProvider;
        private IPicture _currentPicture;
        private IPictureList _currentPicList;
        /// <summary>
        /// DateTime.MinValue here means "no selection"; UpdateSelectedDateRange writes MinValue
        /// back whenever the selection is empty.
        /// </summary>
        private DateTime _selectedStartDate = DateTime.MinValue;
        private DateTime _selectedEndDate = DateTime.MinValue;
        /// <summary>
        /// Starts as an empty string rather than null, because CurrentPicList, UpdatePictureFilter
        /// and IsImportInto call Equals on it before any filter has been loaded.
        /// </summary>
        private string _currentFilter = string.Empty;
        private bool _flagStatus;
        private sbyte _rating;
        /// <summary>
        /// While true, the FlagStatus and Rating setters only update the bound value and raise
        /// PropertyChanged. They do not push the value onto the selected pictures. ClearIcons and
        /// SetIcons set it around their assignments.
        /// </summary>
        private bool _bClearingIcons;
        /// <summary>
        /// While true, assigning CurrentPicture also calls View.ShowPicture. It is set only for the
        /// duration of a CurrentPicList switch or a ShowCurrentPicture call.
        /// </summary>
        private bool _changingPictureList;
        /// <summary>
        /// Created once in the constructor and used for both the attach and the detach in the
        /// CurrentPictures setter. That way the old collection stops calling
        /// Pictures_CollectionChanged once it is replaced.
        /// </summary>
        private NotifyCollectionChangedEventHandler _activityAddedHandler;
        private IObservableNativeCollection<IPicture> _currentPictures;
        /// <summary>
        /// True when rejected pictures are included in the visible collection. It only has an
        /// effect while _canFilterRejected is true, because switching lists or turning filtering
        /// off resets it.
        /// </summary>
        private bool _showingRejected;
        private bool _canFilterRejected;
        /// <summary>
        /// Default sort field. The string must match the literals tested in UpdateSort and the sort
        /// event handlers ("CaptureDate" or "Rating").
        /// </summary>
        private string _sortField = "CaptureDate";
        /// <summary>
        /// Left at the enum default, which for ListSortDirection is Ascending.
        /// </summary>
        private ListSortDirection _sortDirection;
        private IAppModel _appModel;
        /// <summary>
        /// Picture set through UpdateMenuContext. It is the payload and the enablement test for the
        /// import command.
        /// </summary>
        private IPicture _menuContext;
        private IUnityContainer _container;
        private bool _isSelectingThumbs = false;
        /// <summary>
        /// True while UpdateSelectedFlags or UpdateSelectedRatings write to every selected picture.
        /// While it is set, pic_PropertyChanged skips the command and icon refresh that each of
        /// those writes would otherwise trigger.
        /// </summary>
        private bool _bUpdatingSelections = false;
        private string _WarningLink = string.Empty;
        private string _WarningText = string.Empty;
        /// <summary>
        /// Picture that a reprocessing-required warning refers to. Only the paired-camera branch of
        /// OnShowWarningCommand assigns it, and OnWarningCommand reads it.
        /// </summary>
        private IPicture _WarningTarget = null;
        private bool _ShowWarningView = false;
        private bool _ShowSharePicker = false;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// eventProvider is kept as the library provider used for loading, filtering, deleting and
        /// reprocessing pictures. The view is linked both ways, so the view can reach this model
        /// through View.ViewModel.
        /// </summary>
        public PicturesViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IUnityContainer container, IPicturesView view, ILibraryProvider eventProvider, IAppModel appModel)
            : base(eventAggr, regMgr)
        {
            SortableFields = new ObservableCollection<SortableField>();
            SortableFields.Add(new SortableField() { Name = Resources.ByDateSort, Value = "CaptureDate" });
            SortableFields.Add(new SortableField() { Name = Resources.ByRatingSort, Value = "Rating" });

            IsReadOnly = true;
            CanMove = false;
            _container = container;
            _libraryProvider = eventProvider;
            _appModel = appModel;
            View = view;
            // Hands this instance to the view so its bindings and callbacks reach this view model.
            View.ViewModel = this;
            // These three commands have no can-execute delegate, so they stay enabled regardless
            // of selection.
            OpenPictureCommand = new AppCommand<object>(OnShowPictureCommand);
            UpdateSelectionCommand = new AppCommand<object>(OnUpdateSelectionCommand);
            ShowFiltersCommand = new AppCommand<object>(OnShowFiltersCommand);

            // Each of these commands has a can-execute delegate that reads the current selection.
            // UpdateCommands re-queries them all whenever the selection or a selected picture's
            // flag or rating changes.
            SharePicsCommand = new AppCommand<object>(OnSharePicsCommand, CanSharePicsCommand);
            FlagCommand = new AppCommand<object>(OnFlagCommand, CanFlagCommand);
            DeleteCommand = new AppCommand<object>(OnDeleteCommand, CanDeleteCommand);
            RotateCommand = new AppCommand<object>(OnRotateCommand, CanRotateCommand);
            RejectCommand = new AppCommand<object>(OnRejectCommand, CanRejectCommand);
            ProcessPicsCommand = new AppCommand<object>(OnProcessPicsCommand, CanProcessPicsCommand);
            ReprocessCommand = new AppCommand<object>(OnReprocessCommand, CanReprocessCommand);
            ExportCommand = new AppCommand<object>(OnExportCommand, CanExportCommand);
            ExportMovieCommand = new AppCommand<object>(OnExportMovieCommand, CanExportMovieCommand);
            ExportLightFieldCommand = new AppCommand<object>(OnExportLightFieldCommand, CanExportLightFieldCommand);
            ExportDepthMapCommand = new AppCommand<object>(OnExportDepthMapCommand, CanExportDepthMapCommand);
            ExportLivingPictureCommand = new AppCommand<object>(OnExportLivingPictureCommand, CanExportLivingPictureCommand);
            ExportCalibrationDataCommand = new AppCommand<object>(OnExportCalibrationDataCommand, CanExportCalibrationDataCommand);
            ExportTimelapseCommand = new AppCommand<object>(OnExportTimelapseCommand, CanExportTimelapseCommand);
            ExportXRawCommand = new AppCommand<object>(OnExportXRawCommand, CanExportXRawCommand);
            ExportAdjustableXRawCommand = new AppCommand<object>(OnExportAdjustableXRawCommand, CanExportAdjustableXRawCommand);
            ExportLenticularCommand = new AppCommand<object>(OnExportLenticularCommand, CanExportLenticularCommand);
            ImportCommand = new AppCommand<object>(OnImportCommand, CanImportCommand);
            RemoveCustomDepthMapCommand = new AppCommand<object>(OnRemoveCustomDepthMapCommand, CanRemoveCustomDepthMapCommand);
            RatingsCommand = new AppCommand<object>(OnRatingsCommand, CanRatingsCommand);
            ToggleSortDirectionCommand = new AppCommand<object>(OnToggleSortDirectionCommand);
            ShowFullScreen3DCommand = new AppCommand<object>(OnShowFullScreen3DCommand, CanShowFullScreen3DCommand);
            CopyAdjustmentsCommand = new AppCommand<object>(OnCopyAdjustmentsCommand, CanCopyAdjustmentsCommand);
            PasteAdjustmentsCommand = new AppCommand<object>(OnPasteAdjustmentsCommand, CanPasteAdjustmentsCommand);
            WarningCommand = new AppCommand<object>(OnWarningCommand, CanWarningCommand);
            ShowWarningCommand = new AppCommand<object>(OnShowWarningCommand);
            SharePickerCommand = new AppCommand<object>(OnSharePickerCommand, CanSharePickerCommand);
            EditInPhotoshopCommand = new AppCommand<object>(OnEditInPhotoshopCommand, CanEditInPhotoshopCommand);
            DuplicateCommand = new AppCommand<object>(OnDuplicateCommand, CanDuplicateCommand);
            UpgradeCommand = new AppCommand<object>(OnUpgradeCommand, CanUpgradeCommand);

            // Each subscription asks Prism to run the handler on the UI thread. The final false
            // makes Prism hold only a weak reference, so the subscription alone does not keep this
            // view model alive.
            EventAggregator.GetEvent<PicturesLoadedEvent>().Subscribe(PicturesLoaded, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<PicturesLoadFailureEvent>().Subscribe(PicturesLoadFailure, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ShowFilteredAlbumPictureViewEvent>().Subscribe(OnShowPictureViewEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<RejectPicturesEvent>().Subscribe(OnRejectPicturesEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<UnRejectPicturesEvent>().Subscribe(OnUnRejectPicturesEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<LibraryMigratingEvent>().Subscribe(OnLibraryMigratingEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<UpdateAlbumThumbsEvent>().Subscribe(OnUpdateThumbs, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<SortByRatingEvent>().Subscribe(OnSortByRatingEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<SortByDateEvent>().Subscribe(OnSortByDateEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<RefreshViewEvent>().Subscribe(OnRefreshViewEvent, ThreadOption.UIThread, false);

            // Wraps Pictures_CollectionChanged once, so the CurrentPictures setter can later
            // detach exactly what it attached.
            _activityAddedHandler = new NotifyCollectionChangedEventHandler(Pictures_CollectionChanged);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Choices offered by the sort picker. Each Value is a sort field string that GetSortOrder
        /// combines with the direction.
        /// </summary>
        public ObservableCollection<SortableField> SortableFields { get; set; }

        public AppCommand<object> OpenPictureCommand { get; set; }
        public AppCommand<object> UpdateSelectionCommand { get; set; }
        public AppCommand<object> ShowFiltersCommand { get; set; }
        public AppCommand<object> SharePicsCommand { get; set; }
        public AppCommand<object> RotateCommand { get; set; }
        public AppCommand<object> FlagCommand { get; set; }
        public AppCommand<object> DeleteCommand { get; set; }
        public AppCommand<object> RejectCommand { get; set; }

        public AppCommand<object> ProcessPicsCommand { get; set; }
        public AppCommand<object> ReprocessCommand { get; set; }

        public AppCommand<object> ExportCommand { get; set; }
        public AppCommand<object> ExportMovieCommand { get; set; }
        public AppCommand<object> ExportLightFieldCommand { get; set; }
        public AppCommand<object> ExportDepthMapCommand { get; set; }
        public AppCommand<object> ExportLivingPictureCommand { get; set; }
        public AppCommand<object> ExportCalibrationDataCommand { get; set; }
        public AppCommand<object> ExportTimelapseCommand { get; set; }
        public AppCommand<object> ExportXRawCommand { get; set; }
        public AppCommand<object> ExportAdjustableXRawCommand { get; set; }
        public AppCommand<object> ExportLenticularCommand { get; set; }
        public AppCommand<object> ImportCommand { get; set; }

        public AppCommand<object> RemoveCustomDepthMapCommand { get; set; }

        public AppCommand<object> RatingsCommand { get; set; }
        public AppCommand<object> ToggleSortDirectionCommand { get; set; }
        public AppCommand<object> ShowFullScreen3DCommand { get; set; }
        public AppCommand<object> CopyAdjustmentsCommand { get; set; }
        public AppCommand<object> PasteAdjustmentsCommand { get; set; }
        public AppCommand<object> WarningCommand { get; set; }
        public AppCommand<object> ShowWarningCommand { get; set; }
        public AppCommand<object> SharePickerCommand { get; set; }
        public AppCommand<object> EditInPhotoshopCommand { get; set; }
        public AppCommand<object> DuplicateCommand { get; set; }
        public AppCommand<object> UpgradeCommand { get; set; }
        public bool IsReadOnly { get; private set; }
        public bool CanMove { get; private set; }
        public IPicturesView View { get; set; }

        /// <summary>
        /// Count of pictures in the whole loaded list. PicturesLoaded sets it from
        /// CurrentPicList.Pictures, so rejected pictures are counted even when they are filtered
        /// out of the view.
        /// </summary>
        public long PictureCount
        {
            get
            {
                return _pictureCount;
            }

            set
            {
                if (_pictureCount != value)
                {
                    _pictureCount = value;
                    OnPropertyChanged("PictureCount");
                }
            }
        }

        public IObservableNativeCollection<IPicture> Pictures
        {
            get
            {
                return _pictures;
            }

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
        /// The view's current item. Changing it raises CurrentPicture, but it only scrolls the view
        /// to the picture while _changingPictureList is true. Ordinary binding updates from the
        /// view therefore do not call back into the view.
        /// </summary>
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
                    _currentPicture = value;
                    OnPropertyChanged("CurrentPicture");
                    if (_changingPictureList)
                    {
                        View.ShowPicture(_currentPicture);
                    }
                }
            }
        }

        public IPictureList CurrentPicList
        {
            get
            {
                return _currentPicList;
            }

            // Switching lists recomputes the whole derived state: the visible collection, whether
            // rejected filtering is possible, the sort fields, the current picture and the command
            // states.
            set
            {
                if (_currentPicList != value)
                {
                    // Set before the assignments below, so that clearing CurrentPicture later in
                    // this setter also tells the view through View.ShowPicture.
                    _changingPictureList = true;
                    _currentPicList = value;
                    OnPropertyChanged("CurrentPicList");

                    // With no list, the visible collection is cleared, which also resets StartDate
                    // and EndDate to now, and rejected filtering is turned off.
                    if (_currentPicList == null)
                    {
                        CurrentPictures = null;
                        _canFilterRejected = false;
                        _showingRejected = false;
                    }
                    else
                    {
                        // The Rejected and All filters already decide on their own whether
                        // rejected pictures appear, so the "show rejected" toggle is disabled for
                        // them. For any other filter the toggle becomes available and keeps its
                        // previous value.
                        if (_currentFilter.Equals("Rejected", StringComparison.InvariantCultureIgnoreCase) ||
                            _currentFilter.Equals("All", StringComparison.InvariantCultureIgnoreCase))
                        {
                            _canFilterRejected = false;
                            _showingRejected = false;
                        }
                        else
                        {
                            _canFilterRejected = true;
                        }
                        // UpdatePictureFilter chooses the visible collection first. UpdateSort
                        // then only reads the list's existing SortOrder back into _sortField and
                        // _sortDirection; it does not re-sort.
                        UpdatePictureFilter();
                        UpdateSort();
                    }

                    // Runs while _changingPictureList is still true. If a picture was current, the
                    // view is therefore told to show null, and no picture from the old list stays
                    // current.
                    CurrentPicture = null;

                    _changingPictureList = false;

                    // _canFilterRejected and _showingRejected were written directly above,
                    // bypassing their setters, so their notifications are raised here.
                    OnPropertyChanged("CanFilterRejected");
                    OnPropertyChanged("ShowingRejected");

                    UpdateCommands();
                }
            }
        }

        /// <summary>
        /// The collection bound to the grid. Replacing it moves the CollectionChanged subscription
        /// to the new collection, then recomputes the capture-date range.
        /// </summary>
        public IObservableNativeCollection<IPicture> CurrentPictures
        {
            get
            {
                return _currentPictures;
            }
            set
            {
                if (_currentPictures != value)
                {
                    if (_currentPictures != null)
                    {
                        _currentPictures.CollectionChanged -= _activityAddedHandler;
                    }
                    _currentPictures = value;
                    if (_currentPictures != null)
                    {
                        _currentPictures.CollectionChanged += _activityAddedHandler;
                    }
                    OnPropertyChanged("CurrentPictures");

                    // StartDate and EndDate become the earliest and latest CaptureDate among the
                    // visible pictures. With a single picture both equal its capture date; with
                    // none, both fall back to the current time.
                    if (_currentPictures != null && _currentPictures.Count > 0)
                    {
                        IEnumerable<DateTime> dateData = from p in _currentPictures
                                                         select p.CaptureDate;

                        StartDate = dateData.Min();
                        EndDate = dateData.Max();
                    }
                    else
                    {
                        StartDate = DateTime.Now;
                        EndDate = DateTime.Now;
                    }
                }
            }
        }

        /// <summary>
        /// Toggling this re-runs UpdatePictureFilter, so the visible collection switches between
        /// the full list and the approved-only list.
        /// </summary>
        public bool ShowingRejected
        {
            get
            {
                return _showingRejected;
            }
            set
            {
                if (_showingRejected != value)
                {
                    _showingRejected = value;
                    OnPropertyChanged("ShowingRejected");
                    UpdatePictureFilter();
                }
            }
        }

        /// <summary>
        /// Turning filtering off also forces ShowingRejected to false through its setter, which
        /// refilters the visible collection before CanFilterRejected is announced.
        /// </summary>
        public bool CanFilterRejected
        {
            get
            {
                return _canFilterRejected;
            }
            set
            {
                if ( _canFilterRejected != value)
                {
                    _canFilterRejected = value;
                    if (!_canFilterRejected)
                    {
                        ShowingRejected = false;
                    }

                    OnPropertyChanged("CanFilterRejected");
                }
            }
        }

        /// <summary>
        /// Name of the library filter last passed to LoadPictures. It is compared
        /// case-insensitively with "Rejected" and "All" in CurrentPicList and UpdatePictureFilter,
        /// but exactly with "All" in IsImportInto.
        /// </summary>
        public string CurrentFilter
        {
            get
            {
                return _currentFilter;
            }
            set
            {
                if (_currentFilter != value)
                {
                    _currentFilter = value;
                    OnPropertyChanged("CurrentFilter");
                }
            }
        }

        public DateTime StartDate
        {
            get
            {
                return _startDate;
            }
            set
            {
                if (_startDate != value)
                {
                    _startDate = value;
                    OnPropertyChanged("StartDate");
                }
            }
        }

        public DateTime EndDate
        {
            get
            {
                return _endDate;
            }
            set
            {
                if (_endDate != value)
                {
                    _endDate = value;
                    OnPropertyChanged("EndDate");
                }
            }
        }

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

        public IAppModel AppModel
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
                    OnPropertyChanged("AppModel");
                }
            }
        }

        /// <summary>
        /// The action panel can always be hidden, but it can only be shown while the user is not in
        /// the middle of selecting thumbnails. A request to show it during selection is dropped,
        /// and IsSelectingThumbs turns it on afterwards.
        /// </summary>
        public bool ShowingActions
        {
            get
            {
                return _showingActions;
            }
            set
            {
                if (_showingActions != value)
                {
                    if ((value && !IsSelectingThumbs) || !value)
                    {
                        _showingActions = value;
                        OnPropertyChanged("ShowingActions");
                    }
                }
            }
        }

        /// <summary>
        /// Bound to the flag toggle. A user change is written to every selected picture and the
        /// commands are re-queried. Writes made by ClearIcons and SetIcons (_bClearingIcons true)
        /// only update the displayed value.
        /// </summary>
        public bool FlagStatus
        {
            get
            {
                return _flagStatus;
            }
            set
            {
                if (_flagStatus != value)
                {
                    _flagStatus = value;
                    OnPropertyChanged("FlagStatus");
                    if (!_bClearingIcons)
                    {
                        UpdateSelectedFlags();
                        UpdateCommands();
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as FlagStatus. A user change sets this rating on every selected picture;
        /// icon refreshes only change the displayed value.
        /// </summary>
        public sbyte Rating
        {
            get
            {
                return _rating;
            }
            set
            {
                if (_rating != value)
                {
                    _rating = value;
                    OnPropertyChanged("Rating");
                    if (!_bClearingIcons)
                    {
                        UpdateSelectedRatings();
                        UpdateCommands();
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the selection collection and raises SelectedPics. Listener attachment is left
        /// to the caller: OnUpdateSelectionCommand detaches from the old pictures before calling
        /// this and attaches to the new ones afterwards.
        /// </summary>
        public ObservableCollection<IPicture> SelectedPics
        {
            get
            {
                return _selections;
            }
            set
            {
                if (_selections != value)
                {
                    _selections = value;
                    OnPropertyChanged("SelectedPics");
                }
            }
        }

        /// <summary>
        /// Earliest capture date in the selection, or DateTime.MinValue when nothing is selected.
        /// </summary>
        public DateTime SelectedStartDate
        {
            get
            {
                return _selectedStartDate;
            }
            set
            {
                if (_selectedStartDate != value)
                {
                    _selectedStartDate = value;
                    OnPropertyChanged("SelectedStartDate");
                }
            }
        }

        public DateTime SelectedEndDate
        {
            get
            {
                return _selectedEndDate;
            }
            set
            {
                if (_selectedEndDate != value)
                {
                    _selectedEndDate = value;
                    OnPropertyChanged("SelectedEndDate");
                }
            }
        }

        /// <summary>
        /// Writing the field also writes the combined order back to _currentPicList.SortOrder. A
        /// list must therefore be loaded before this is assigned, since the setter dereferences it.
        /// </summary>
        public string SortField
        {
            get
            {
                return _sortField;
            }
            set
            {
                if (_sortField != value)
                {
                    _sortField = value;
                    OnPropertyChanged("SortField");
                    _currentPicList.SortOrder = ModelUtilities.GetSortOrder(_sortField, _sortDirection);
                }
            }
        }

        /// <summary>
        /// Same write-back as SortField. For example, with SortField "Rating" and Descending,
        /// GetSortOrder produces the rating-descending order that UpdateSort later maps back to the
        /// same pair.
        /// </summary>
        public ListSortDirection SortDirection
        {
            get
            {
                return _sortDirection;
            }
            set
            {
                if (_sortDirection != value)
                {
                    _sortDirection = value;
                    OnPropertyChanged("SortDirection");
                    _currentPicList.SortOrder = ModelUtilities.GetSortOrder(_sortField, _sortDirection);

                }
            }
        }

        /// <summary>
        /// Only the import command depends on this picture, so only its CanExecute is re-queried.
        /// </summary>
        public IPicture MenuContext
        {
            get
            {
                return _menuContext;
            }
            set
            {
                if (_menuContext != value)
                {
                    _menuContext = value;
                    OnPropertyChanged("MenuContext");
                    ImportCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Ending a thumbnail selection shows the actions panel when at least one picture is
        /// selected. Starting a selection, or ending one with nothing selected, hides it.
        /// </summary>
        public bool IsSelectingThumbs
        {
            get { return _isSelectingThumbs; }
            set
            {
                if (_isSelectingThumbs != value)
                {
                    _isSelectingThumbs = value;
                    OnPropertyChanged("IsSelectingThumbs");
                    if (!_isSelectingThumbs && SelectedPics.Count > 0)
                    {
                        ShowingActions = true;
                    }
                    else
                    {
                        ShowingActions = false;
                    }
                }
            }
        }

        /// <summary>
        /// Always true. UpdateCommands still raises its change notification, so bindings that read
        /// it are refreshed together with the commands.
        /// </summary>
        public bool CanReject
        {
            get { return true; }
        }

        public string WarningLink
        {
            get { return _WarningLink; }
            set {
                if (_WarningLink != value)
                {
                    _WarningLink = value;
                    OnPropertyChanged("WarningLink");
                }
            }
        }

        public string WarningText
        {
            get { return _WarningText; }
            set {
                if (_WarningText != value)
                {
                    _WarningText = value;
                    OnPropertyChanged("WarningText");
                }
            }
        }

        /// <summary>
        /// Bound to the visibility of the warning panel. OnShowWarningCommand sets it after
        /// choosing the text and link.
        /// </summary>
        public bool ShowWarningView
        {
            get { return _ShowWarningView; }
            set
            {
                if (_ShowWarningView != value)
                {
                    _ShowWarningView = value;
                    OnPropertyChanged("ShowWarningView");
                }
            }
        }

        /// <summary>
        /// Toggled by SharePickerCommand and cleared once a share type has been chosen in
        /// OnSharePicsCommand.
        /// </summary>
        public bool ShowSharePicker
        {
            get { return _ShowSharePicker; }
            set
            {
                if (_ShowSharePicker != value)
                {
                    _ShowSharePicker = value;
                    OnPropertyChanged("ShowSharePicker");
                }
            }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Goes through the MenuContext setter, so the import command's enablement follows the new
        /// picture.
        /// </summary>
        public void UpdateMenuContext(IPicture menuContext)
        {
            MenuContext = menuContext;
        }

        /// <summary>
        /// Sets the flag around the assignment so the view is told to show the picture. If currPic
        /// is already current, the setter does nothing and the view is not called.
        /// </summary>
        public void ShowCurrentPicture(IPicture currPic)
        {
            _changingPictureList = true;
            CurrentPicture = currPic;
            _changingPictureList = false;
        }

        /// <summary>
        /// True as soon as any selected picture has at least one entry in its operation status
        /// list. CanDeleteCommand uses it to block deleting pictures that are still being
        /// processed.
        /// </summary>
        private bool IsBeingProcessed()
        {
            bool bBeingProcessed = false;
            if (_selections != null)
            {
                foreach (IPicture pic in _selections)
                {
                    if (pic.Operations.OperationStatuses.Count > 0)
                    {
                        bBeingProcessed = true;
                        break;
                    }
                }
            }
            return bBeingProcessed;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Attaches pic_PropertyChanged to each picture in the current SelectedPics. It must be
        /// paired with ClearListeners on the same collection, or replaced selections keep reporting
        /// changes.
        /// </summary>
        private void SetupListeners()
        {
            foreach(IPicture pic in SelectedPics)
            {
                pic.PropertyChanged += pic_PropertyChanged;
            }
        }

        /// <summary>
        /// Must run before SelectedPics is replaced, because it walks the collection that is
        /// current at the time of the call.
        /// </summary>
        private void ClearListeners()
        {
            foreach (IPicture pic in SelectedPics)
            {
                pic.PropertyChanged -= pic_PropertyChanged;
            }
        }

        /// <summary>
        /// Reacts to changes made on any selected picture. Flag, rating and perspective-stack
        /// changes refresh the commands and recompute the shared icons, unless they come from this
        /// model's own loop over the selection. A thumbnail name change refreshes that picture's
        /// staging image and redraws the thumbnails.
        /// </summary>
        void pic_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("HasPerspectiveStack", StringComparison.InvariantCultureIgnoreCase) ||
                e.PropertyName.Equals("FlagStatus", StringComparison.InvariantCultureIgnoreCase) ||
                e.PropertyName.Equals("Rating", StringComparison.InvariantCultureIgnoreCase))
            {
                // Skipped while UpdateSelectedFlags or UpdateSelectedRatings run. Those loops
                // already hold the new value, and the setter that called them refreshes the
                // commands once afterwards.
                if(!_bUpdatingSelections)
                {
                    UpdateCommands();
                    SetIcons();
                }                
            }
            else if (e.PropertyName.Equals("ThumbName", StringComparison.InvariantCultureIgnoreCase))
            {
                StagingImage.UpdateThumb(sender as IPicture);
                View.UpdateThumbs();
            }
        }

        /// <summary>
        /// Asks each selection-dependent command to re-evaluate its can-execute delegate, so bound
        /// buttons and menu items enable or disable to match the current selection.
        /// </summary>
        private void UpdateCommands()
        {
            RejectCommand.RaiseCanExecuteChanged();
            ShowFullScreen3DCommand.RaiseCanExecuteChanged();
            PasteAdjustmentsCommand.RaiseCanExecuteChanged();
            FlagCommand.RaiseCanExecuteChanged();
            DeleteCommand.RaiseCanExecuteChanged();
            RotateCommand.RaiseCanExecuteChanged();
            RejectCommand.RaiseCanExecuteChanged();
            ProcessPicsCommand.RaiseCanExecuteChanged();
            ReprocessCommand.RaiseCanExecuteChanged();
            ExportCommand.RaiseCanExecuteChanged();
            ExportMovieCommand.RaiseCanExecuteChanged();
            ExportLightFieldCommand.RaiseCanExecuteChanged();
            ExportDepthMapCommand.RaiseCanExecuteChanged();
            ExportLivingPictureCommand.RaiseCanExecuteChanged();
            ExportCalibrationDataCommand.RaiseCanExecuteChanged();
            ExportXRawCommand.RaiseCanExecuteChanged();
            ExportAdjustableXRawCommand.RaiseCanExecuteChanged();
            ExportTimelapseCommand.RaiseCanExecuteChanged();
            ExportLenticularCommand.RaiseCanExecuteChanged();
            CopyAdjustmentsCommand.RaiseCanExecuteChanged();
            RemoveCustomDepthMapCommand.RaiseCanExecuteChanged();
            RatingsCommand.RaiseCanExecuteChanged();
            SharePicsCommand.RaiseCanExecuteChanged();
            EditInPhotoshopCommand.RaiseCanExecuteChanged();
            DuplicateCommand.RaiseCanExecuteChanged();
            UpgradeCommand.RaiseCanExecuteChanged();

            OnPropertyChanged("CanReject");
        }

        /// <summary>
        /// Reverse of GetSortOrder: it maps the list's SortOrder onto the field and direction pair
        /// used by the sort picker. For any order not handled by a case, the previous values stay
        /// in place, but both notifications are still raised.
        /// </summary>
        private void UpdateSort()
        {
            switch (_currentPicList.SortOrder)
            {
                case NGPictureListSortOrder.CaptureDateAscending:
                    _sortField = "CaptureDate";
                    _sortDirection = ListSortDirection.Ascending;
                    break;
                case NGPictureListSortOrder.CaptureDateDescending:
                    _sortField = "CaptureDate";
                    _sortDirection = ListSortDirection.Descending;
                    break;
                case NGPictureListSortOrder.RatingAscending:
                    _sortField = "Rating";
                    _sortDirection = ListSortDirection.Ascending;
                    break;
                case NGPictureListSortOrder.RatingDescending:
                    _sortField = "Rating";
                    _sortDirection = ListSortDirection.Descending;
                    break;
            }

            OnPropertyChanged("SortField");
            OnPropertyChanged("SortDirection");
        }

        private void UpdatePictureFilter()
        {
            // Rejected pictures stay visible only when the user asks for them or the filter is
            // Rejected. Otherwise the list is narrowed with Approved.
            if (ShowingRejected || _currentFilter.Equals("Rejected", StringComparison.InvariantCultureIgnoreCase))
            {
                CurrentPictures = _currentPicList.Pictures;
            }
            else
            {
                CurrentPictures = _currentPicList.FilterBy(NGPictureListFilter.Approved).Pictures;
            }
        }

        /// <summary>
        /// The selection counterpart of UpdateDateRange. With nothing selected it uses
        /// DateTime.MinValue rather than the current time.
        /// </summary>
        private void UpdateSelectedDateRange()
        {
            if (SelectedPics != null && SelectedPics.Count > 0)
            {
                IEnumerable<DateTime> dateData = from p in SelectedPics
                                                 select p.CaptureDate;

                SelectedStartDate = dateData.Min();
                SelectedEndDate = dateData.Max();
            }
            else
            {
                SelectedStartDate = DateTime.MinValue;
                SelectedEndDate = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Same computation as the CurrentPictures setter. It runs on every CollectionChanged of
        /// the visible collection, so adding or removing pictures keeps StartDate and EndDate
        /// current.
        /// </summary>
        private void UpdateDateRange()
        {
            if (_currentPictures != null && _currentPictures.Count > 0)
            {
                IEnumerable<DateTime> dateData = from p in _currentPictures
                                                 select p.CaptureDate;

                StartDate = dateData.Min();
                EndDate = dateData.Max();
            }
            else
            {
                StartDate = DateTime.Now;
                EndDate = DateTime.Now;
            }
        }

        /// <summary>
        /// Resets the displayed flag and rating without touching any picture. The previous guard
        /// value is saved and restored rather than set to false, so a call made while the guard is
        /// already set leaves it set.
        /// </summary>
        private void ClearIcons()
        {
            bool bIsClearingIcons = _bClearingIcons;
            _bClearingIcons = true;
            FlagStatus = false;
            Rating = 0;
            _bClearingIcons = bIsClearingIcons;
        }

        /// <summary>
        /// Shows a shared value only when every selected picture agrees. For example, ratings 3 and
        /// 3 give one distinct value and show 3, while 3 and 5 give two and show 0. An empty
        /// selection gives zero distinct values, so the fallback is used and _selections[0] is
        /// never read.
        /// </summary>
        private void SetIcons()
        {
            bool bIsClearingIcons = _bClearingIcons;
            _bClearingIcons = true;

            int numRatings = (from pic in SelectedPics select pic.Rating).Distinct().ToList().Count;
            Rating = numRatings == 1 ? _selections[0].Rating : (sbyte)0;

            int numFlags = (from pic in SelectedPics select pic.FlagStatus).Distinct().ToList().Count;
            FlagStatus = numFlags == 1 ? _selections[0].FlagStatus : false;

            _bClearingIcons = bIsClearingIcons;
        }

        /// <summary>
        /// Writes the displayed flag to every selected picture. _bUpdatingSelections stops each
        /// picture's change event from triggering a refresh while the loop runs.
        /// </summary>
        private void UpdateSelectedFlags()
        {
            _bUpdatingSelections = true;
            foreach (IPicture pic in _selections)
            {
                pic.FlagStatus = _flagStatus;
            }
            _bUpdatingSelections = false;
        }

        /// <summary>
        /// Rating counterpart of UpdateSelectedFlags, under the same guard.
        /// </summary>
        private void UpdateSelectedRatings()
        {
            _bUpdatingSelections = true;
            foreach (IPicture pic in _selections)
            {
                pic.Rating = _rating;
            }
            _bUpdatingSelections = false;
        }

        /// <summary>
        /// A null or empty filter is ignored and keeps the current filter. This method does not set
        /// a list: CurrentPicList is replaced only in PicturesLoaded (or cleared in
        /// OnLibraryMigratingEvent).
        /// </summary>
        public void LoadPictures(string filterParam)
        {
            if (!string.IsNullOrEmpty(filterParam))
            {
                CurrentFilter = filterParam;
                _libraryProvider.GetPictures(MyContext, (MyContext as IShellViewModel).CurrentLibrary, filterParam);
            }
        }

        /// <summary>
        /// Passes the filter name and the selection to the library provider, but only when the
        /// helper reports that pictures are selected.
        /// </summary>
        public void ApplyFilter(string filterName)
        {
            if (ModelUtilities.HasPicturesSelected(_selections))
            {
                _libraryProvider.ApplyFilter(filterName, _selections);
            }
        }

        /// <summary>
        /// Prefers the current picture and otherwise takes the first picture of the visible
        /// collection. If neither exists it returns null, and the caller then publishes nothing.
        /// </summary>
        private IPicture GetPictureToView()
        {
            IPicture picToShow = _currentPicture;
            if (picToShow == null)
            {
                foreach (IPicture pic in _currentPictures)
                {
                    picToShow = pic;
                    break;
                }
            }

            return picToShow;
        }

        #endregion Private Methods

        #region Command Handlers

        /// <summary>
        /// The payload is the picture passed as the argument, not the selection. The can-execute
        /// check only requires that exactly one picture is selected.
        /// </summary>
        private void OnCopyAdjustmentsCommand(object arg)
        {
            IPicture pic = arg as IPicture;
            if (pic != null)
            {
                EventAggregator.GetEvent<CopyAdjustmentsEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = pic });
            }
        }

        private bool CanCopyAdjustmentsCommand(object arg)
        {
            return _selections != null && _selections.Count == 1;
        }

        private void OnPasteAdjustmentsCommand(object arg)
        {
            EventAggregator.GetEvent<PasteAdjustmentsEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext });
        }

        /// <summary>
        /// Enabled only when pictures are selected, some adjustments have been copied, and the
        /// copied preset reports a version match with the selection.
        /// </summary>
        private bool CanPasteAdjustmentsCommand(object arg)
        {
            return ModelUtilities.HasPicturesSelected(_selections) && _appModel.CopiedPreset != null && _appModel.CopiedPreset.VersionsMatchPreset(_selections);
        }

        private void OnShowFullScreen3DCommand(object arg)
        {            
            EventAggregator.GetEvent<Show3DPicFullscreenEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = arg });
        }

        private bool CanShowFullScreen3DCommand(object arg)
        {
            return SelectedPics != null && SelectedPics.Count == 1;
        }

        /// <summary>
        /// Goes through the SortDirection setter, so the flipped order is also written to the
        /// loaded list.
        /// </summary>
        private void OnToggleSortDirectionCommand(object arg)
        {
            SortDirection = SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
        }

        /// <summary>
        /// The argument's string form is parsed, so both the string "4" and the number 4 give
        /// rating 4. Each write raises the picture's change event outside the _bUpdatingSelections
        /// guard, so pic_PropertyChanged refreshes the commands and the shared rating icon for each
        /// picture.
        /// </summary>
        private void OnRatingsCommand(object arg)
        {
            int ratingNum = 0;
            if (int.TryParse(arg.ToString(), out ratingNum) && ModelUtilities.HasPicturesSelected(_selections))
            {
                foreach (IPicture pic in _selections)
                {
                    pic.Rating = (sbyte)ratingNum;
                }
            }
        }

        private bool CanRatingsCommand(object arg)
        {
            return ModelUtilities.HasPicturesSelected(_selections);            
        }

        private void OnRemoveCustomDepthMapCommand(object arg)
        {
            if (ModelUtilities.HasPicturesSelected(_selections))
            {
                EventAggregator.GetEvent<RemoveCustomDepthMapEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = _selections });
            }
        }

        /// <summary>
        /// Enabled only when at least one selected picture has a custom depth map.
        /// </summary>
        private bool CanRemoveCustomDepthMapCommand(object arg)
        {
            int hasDepthMap = (from pic in _selections where pic.HasCustomDepthMap == true select pic).ToList().Count;
            return ModelUtilities.HasPicturesSelected(_selections) && hasDepthMap > 0; 
        }

        /// <summary>
        /// The action depends on which link text OnShowWarningCommand last chose. The filter
        /// warning opens a help page through Process.Start. The pairing warning publishes the
        /// calibration help event for the selection. The reprocessing warning reprocesses only the
        /// picture that warning was raised for.
        /// </summary>
        private void OnWarningCommand(object param)
        {
            if (WarningLink == Resources.WarningFilterButton)
            {
                System.Diagnostics.Process.Start(new ProcessStartInfo("https://support.camera-vendor.example/hc/en-us/articles/202209014"));
            }
            else if (WarningLink == Resources.WarningReprocessingPairingButton)
            {
                EventAggregator.GetEvent<ShowCalibrationHelpEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = _selections });
            }
            else if (WarningLink == Resources.WarningReprocessingRequiredButton)
            {
                // do the reprocessing
                ObservableCollection<IPicture> pics = new ObservableCollection<IPicture>();
                // _WarningTarget is the picture recorded when the reprocessing-required warning
                // was shown, so the selected pictures are not reprocessed here.
                pics.Add(_WarningTarget);
                _libraryProvider.ReprocessPictures(pics);
            }
        }

        private bool CanWarningCommand(object param)
        {
            return true;
        }

        private void OnSharePickerCommand(object param)
        {
            ShowSharePicker = !ShowSharePicker;
        }

        private bool CanSharePickerCommand(object param)
        {
            return true;
        }

        /// <summary>
        /// Chooses the warning for one picture. A post filter name takes precedence. For external
        /// pairing passthrough pictures, a paired camera gets the reprocess warning and an unpaired
        /// one the pairing help. If neither case applies, the previous text and link are kept, but
        /// the panel is still shown.
        /// </summary>
        private void OnShowWarningCommand(object param)
        {
            if (param != null && param is IPicture)
            {
                IPicture pic = param as IPicture;

                if (!string.IsNullOrWhiteSpace(pic.PostFilterName))
                {
                    WarningText = Resources.WarningFilterHelp;
                    WarningLink = Resources.WarningFilterButton;
                }
                else if (pic.DemodMode == NGPictureDemodMode.NGPictureDemodModeExternalPairingPassthrough)
                {
                    if (Alsarel.UI.Common.Behaviors.Utilities.IsCameraPaired(pic.CameraSerialNumber))
                    {
                        WarningText = Resources.WarningReprocessingRequiredHelp;
                        WarningLink = Resources.WarningReprocessingRequiredButton;
                        _WarningTarget = pic;
                    }
                    else 
                    {
                        WarningText = Resources.WarningReprocessingPairingHelp;
                        WarningLink = Resources.WarningReprocessingPairingButton;
                    }                    
                }

                ShowWarningView = true;
            }
        }

        private void OnImportCommand(object arg)
        {
            if (_menuContext != null && _menuContext != null)
            {
                EventAggregator.GetEvent<ImportDepthMapEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = _menuContext });
            }
        }

        /// <summary>
        /// Requires a menu picture that is not read-only; MenuContext re-queries this whenever the
        /// picture changes.
        /// </summary>
        private bool CanImportCommand(object arg)
        {
            return _menuContext != null && _menuContext != null && !_menuContext.IsReadOnly;
        }

        private void OnExportCommand(object arg)
        {
            if (ModelUtilities.HasPicturesSelected(_selections))
            {
                EventAggregator.GetEvent<ExportPicturesEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = _selections });
            }
        }

        private bool CanExportCommand(object arg)
        {
            return ModelUtilities.HasPicturesSelected(_selections);
        }

        private void OnExportMovieCommand(object arg)
        {
            if (ModelUtilities.HasPicturesSelected(_selections))
            {
                EventAggregator.GetEvent<ExportMoviesEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = _selections });
            }
        }

        private bool CanExportMovieCommand(object arg)
        {
            return ModelUtilities.HasPicturesSelected(_selections);
        }

        private void OnExportLightFieldCommand(object param)
        {
            if (ModelUtilities.HasPicturesSelected(_selections))
            {
                // Unlike most exports, the payload is only the export type and does not include
                // the selection.
                EventAggregator.GetEvent<ExportLightFieldEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = NGExportType.RawLfp });
            }
        }

        /// <summary>
        /// Disabled only when every selected picture is read-only. For example, three selected with
        /// two read-only gives 2 != 3, so the command stays enabled.
        /// </summary>
        private bool CanExportLightFieldCommand(object param)
        {
            bool readOnlyFound = false;

            if (_selections != null && _selections.Count > 0)
            {
                int numReadOnly = (from IPicture p in _selections where p.IsReadOnly == true select p).ToList().Count;
                readOnlyFound = numReadOnly == _selections.Count;
            }

            return ModelUtilities.HasPicturesSelected(_selections) && !readOnlyFound;
        }

        private void OnExportXRawCommand(object param)
        {
            if (ModelUtilities.HasPicturesSelected(_selections))
            {
                EventAggregator.GetEvent<ExportLightFieldEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = NGExportType.XRawLfp });
            }
        }

        /// <summary>
        /// Same read-only rule as the light field export: the command is disabled only when the
        /// whole selection is read-only.
        /// </summary>
        private bool CanExportXRawCommand(object param)
        {
            bool readOnlyFound = false;

            if (_selections != null && _selections.Count > 0)
            {
                int numReadOnly = (from IPicture p in _selections where p.IsReadOnly == true select p).ToList().Count;
                readOnlyFound = numReadOnly == _selections.Count;
            }

            return ModelUtilities.HasPicturesSelected(_selections) && !readOnlyFound;
        }

        private void OnExportAdjustableXRawCommand(object param)
        {
            if (ModelUtilities.HasPicturesSelected(_selections))
            {
                EventAggregator.GetEvent<ExportLightFieldEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = NGExportType.AdjustableXRawLfp });
            }
        }

        /// <summary>
        /// Same all-read-only test as the other raw light field exports.
        /// </summary>
        private bool CanExportAdjustableXRawCommand(object param)
        {
            bool readOnlyFound = false;

            if (_selections != null && _selections.Count > 0)
            {
                int numReadOnly = (from IPicture p in _selections where p.IsReadOnly == true select p).ToList().Count;
                readOnlyFound = numReadOnly == _selections.Count;
            }

            return ModelUtilities.HasPicturesSelected(_selections) && !readOnlyFound;
        }

        private void OnExportLenticularCommand(object param)
        {
            if (ModelUtilities.HasPicturesSelected(_selections))
            {
                EventAggregator.GetEvent<ExportLenticularEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = _selections });
            }
        }

        private bool CanExportLenticularCommand(object param)
        {
            return ModelUtilities.HasPicturesSelected(_selections);
        }

        private void OnExportDepthMapCommand(object param)
        {
            if (ModelUtilities.HasPicturesSelected(_selections))
            {
                EventAggregator.GetEvent<ExportDepthMapEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = _selections });
            }
        }

        /// <summary>
        /// Requires at least one selected picture that is not read-only, as reported by the helper.
        /// </summary>
        private bool CanExportDepthMapCommand(object param)
        {
            return ModelUtilities.HasPicturesSelected(_selections) && ModelUtilities.HasNonReadOnly(_selections);
        }

        private void OnExportLivingPictureCommand(object param)
        {
            if (ModelUtilities.HasPicturesSelected(_selections))
            {
                EventAggregator.GetEvent<ExportLivingPictureEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = _selections });
            }
        }

        private bool CanExportLivingPictureCommand(object param)
        {
            return ModelUtilities.HasPicturesSelected(_selections);
        }

        private void OnExportCalibrationDataCommand(object param)
        {
            if (ModelUtilities.HasPicturesSelected(_selections))
            {
                EventAggregator.GetEvent<ExportCalibrationDataEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = _selections });
            }
        }

        private bool CanExportCalibrationDataCommand(object param)
        {
            return ModelUtilities.HasPicturesSelected(_selections);
        }

        private void OnExportTimelapseCommand(object obj)
        {
            if (ModelUtilities.HasPicturesSelected(_selections))
            {
                EventAggregator.GetEvent<ExportTimelapseEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = _selections });
            }
        }

        private bool CanExportTimelapseCommand(object arg)
        {
            return ModelUtilities.HasPicturesSelected(_selections);
        }

        private void OnEditInPhotoshopCommand(object param)
        {
            EventAggregator.GetEvent<EditInPhotoshopEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = _selections });
        }

        /// <summary>
        /// Besides a selection, the library provider must also accept the selected pictures.
        /// </summary>
        private bool CanEditInPhotoshopCommand(object param)
        {
            return ModelUtilities.HasPicturesSelected(_selections) && _libraryProvider.CanSendToPhotoshop(_selections);
        }

        /// <summary>
        /// The payload is the whole current picture list, not the selection, although enablement
        /// depends on a selection.
        /// </summary>
        private void OnDuplicateCommand(object param)
        {
            EventAggregator.GetEvent<DuplicatePicturesEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = _currentPicList });
        }

        private bool CanDuplicateCommand(object param)
        {
            return ModelUtilities.HasPicturesSelected(_selections);
        }

        /// <summary>
        /// Only pictures that pass all three tests are sent, and the provider is not called when
        /// none qualify.
        /// </summary>
        private void OnUpgradeCommand(object param)
        {
            if (_selections != null)
            {
                IList<IPicture> pics = new List<IPicture>();

                // filter out illegal cases like RAW or liba where the demosaic version is not valid
                foreach (IPicture pic in _selections)
                {
                    if (pic.CameraModel != NGPictureCameraModel.NGPictureCameraModelOther && !pic.IsReadOnly && !ModelUtilities.IsCurrentVersion(pic.ViewParameters.version))
                    {
                        pics.Add(pic);
                    }
                }

                if (pics.Count > 0)
                {
                    _libraryProvider.UpgradePictures(pics);
                }
            }
        }

        /// <summary>
        /// Enablement uses the helper checks that mirror the per-picture tests in OnUpgradeCommand.
        /// </summary>
        private bool CanUpgradeCommand(object param)
        {
            return ModelUtilities.HasPicturesSelected(_selections) && ModelUtilities.HasNonReadOnly(_selections) && 
                ModelUtilities.HasNonFirefly(_selections) && ModelUtilities.HasOldVersions(_selections);
        }

        /// <summary>
        /// Read-only pictures are left out, and the provider is not called when every selected
        /// picture is read-only.
        /// </summary>
        private void OnReprocessCommand(object arg)
        {
            if (_selections != null)
            {
                IList<IPicture> pics = new List<IPicture>();
                foreach (IPicture pic in _selections)
                {
                    if (!pic.IsReadOnly)
                    {
                        pics.Add(pic);
                    }
                }

                if (pics.Count > 0)
                {
                    _libraryProvider.ReprocessPictures(pics);
                }
            }
        }

        private bool CanReprocessCommand(object arg)
        {
            return ModelUtilities.HasPicturesSelected(_selections) && ModelUtilities.HasNonReadOnly(_selections);
        }

        /// <summary>
        /// Reprocesses the selection when there is one, otherwise every picture in the loaded list,
        /// including rejected ones. It does nothing when the list is empty.
        /// </summary>
        private void OnProcessPicsCommand(object param)
        {
            if (_currentPicList.PictureCount > 0)
            {
                if (ModelUtilities.HasPicturesSelected(_selections))
                {
                    _libraryProvider.ReprocessPictures(_selections);
                }
                else
                {
                    _libraryProvider.ReprocessPictures(_currentPicList.Pictures);
                }
            }
        }

        private bool CanProcessPicsCommand(object param)
        {
            // Enabled when a list is loaded and it either has pictures or something is selected.
            return _currentPicList != null && (_currentPicList.PictureCount > 0 || ModelUtilities.HasPicturesSelected(_selections));
        }

        private void OnShowFiltersCommand(object arg)
        {
            EventAggregator.GetEvent<AppShowFiltersEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext });
        }

        /// <summary>
        /// The first picture's flag, inverted, is applied to all selected pictures, so a mixed
        /// selection becomes uniform. For example, if the first is flagged and the second is not,
        /// both end up unflagged.
        /// </summary>
        private void OnFlagCommand(object arg)
        {
            if (_selections != null)
            {
                bool bFlag = false;
                bool bFirst = true;
                foreach (IPicture pic in _selections)
                {
                    if (bFirst)
                    {
                        bFirst = false;
                        bFlag = !pic.FlagStatus;
                    }

                    pic.FlagStatus = bFlag;
                }
            }
        }

        private bool CanFlagCommand(object arg)
        {
            return ModelUtilities.HasPicturesSelected(_selections);
        }

        /// <summary>
        /// Asks for confirmation through an alert view model resolved from the container, and reads
        /// SelectResult right after ShowAlert returns. The message uses the singular or plural
        /// wording depending on how many pictures are selected.
        /// </summary>
        private void OnDeleteCommand(object arg)
        {
            if (_selections != null)
            {
                bool bOkToDelete = true;
                bool bConfirm = true;
                if (bConfirm)
                {
                    bOkToDelete = true;
                    IAlertViewModel alert = _container.Resolve<IAlertViewModel>();
                    alert.MyContext = MyContext;
                    alert.AlertButtons = AlertButton.OKCancel;
                    alert.Caption = Resources.DeleteCaption;
                    alert.Message = string.Format(Resources.DeletePictureMessage, (_selections.Count > 1 ? Resources.MultiplePictures : Resources.SinglePicture));
                    alert.ShowAlert();
                    bOkToDelete = alert.SelectResult;
                }

                if (bOkToDelete)
                {
                    // ToList hands the provider a separate list, so replacing the selection
                    // afterwards does not change what is deleted.
                    _libraryProvider.DeletePictures(MyContext, _selections.ToList());
                }
            }
        }

        private bool CanDeleteCommand(object arg)
        {
            return ModelUtilities.HasPicturesSelected(_selections) && !IsBeingProcessed();
        }

        /// <summary>
        /// A rating of -1 marks a picture as rejected, and 0 clears that. A null argument or a
        /// value of 0 or more rejects the pictures and publishes PicturesRejectedEvent. A negative
        /// argument, such as -1 from OnUnRejectPicturesEvent, sets the rating to 0 and publishes
        /// nothing. A string that is not a valid sbyte makes sbyte.Parse throw.
        /// </summary>
        private void OnRejectCommand(object arg)
        {
            if (_selections != null)
            {
                sbyte newRating = -1;
                sbyte rejectedNumber = 0;
                if (arg is string)
                {
                    rejectedNumber = sbyte.Parse(arg as string);
                }
                else if (arg is sbyte)
                {
                    rejectedNumber = (sbyte)arg;
                }

                if (arg != null && rejectedNumber < 0)
                {
                    newRating = 0;
                }

                foreach (IPicture pic in _selections)
                {
                    pic.Rating = newRating;
                }

                if (newRating == -1)
                {
                    EventAggregator.GetEvent<PicturesRejectedEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = _selections });
                }
            }
        }

        private bool CanRejectCommand(object arg)
        {
            return ModelUtilities.HasPicturesSelected(_selections);
        }

        private void OnRotateCommand(object arg)
        {
            if (_selections != null)
            {
                EventAggregator.GetEvent<RotatePicturesEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = _selections });
            }
        }

        private bool CanRotateCommand(object arg)
        {
            return ModelUtilities.HasPicturesSelected(_selections);
        }

        /// <summary>
        /// The argument must be the name of a ShareType value. A valid name closes the picker and
        /// publishes a copy of the selection; a name that does not parse leaves the picker open and
        /// publishes nothing.
        /// </summary>
        private void OnSharePicsCommand(object postType)
        {
            ShareType type = ShareType.Unknown;
            if (postType != null && Enum.TryParse<ShareType>((string)postType, out type))
            {
                ShowSharePicker = false;
                if (ModelUtilities.HasPicturesSelected(_selections))
                {
                    EventAggregator.GetEvent<SharePicsEvent>().Publish(new AlsarelUIShareEventArgs() { Context = MyContext, Payload = _selections.ToList(), ShareMethod = type });
                }
            }
        }

        private bool CanSharePicsCommand(object arg)
        {          
            return ModelUtilities.HasPicturesSelected(_selections);
        }

        /// <summary>
        /// The order of steps matters. Listeners are removed from the old pictures while
        /// SelectedPics still refers to them. The icons are reset under the guard, so the reset is
        /// not written to the pictures. The new collection is filled before the icons, listeners,
        /// date range and commands are rebuilt from it.
        /// </summary>
        private void OnUpdateSelectionCommand(object selections)
        {
            if (selections != null)
            {
                ClearListeners();
                ClearIcons();
                IEnumerable<object> newSelection = selections as IEnumerable<object>;
                // ShowingActions ignores a true value while thumbnails are being selected;
                // IsSelectingThumbs re-evaluates it when selection ends.
                ShowingActions = newSelection.Count() > 0;
                SelectedPics = new ObservableCollection<IPicture>();
                foreach (IPicture pic in newSelection)
                {
                    _selections.Add(pic);
                }

                SetIcons();
                SetupListeners();

                UpdateSelectedDateRange();
                UpdateCommands();

                // The change is announced only when the window's current context is this view
                // model, so a selection in an inactive view does not reach other listeners.
                object windowContext = null;
                IWindowModel window = MyContext as IWindowModel;
                if (window != null)
                {
                    windowContext = window.CurrentContext;
                }
                if (windowContext != null && windowContext == this)
                {
                    EventAggregator.GetEvent<SelectedPicsChangedEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = _selections });
                }
            }
        }

        /// <summary>
        /// Opens the current picture only when there is one and it is not marked broken.
        /// </summary>
        private void OnShowPictureCommand(object arg)
        {
            if ( _currentPicture != null && !_currentPicture.IsBroken)
            {
                EventAggregator.GetEvent<ShowPictureEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = _currentPicture });
            }
        }

        private void OnRefreshViewEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context) && eventArgs.Payload != null && ((string)eventArgs.Payload).Equals(SortField, StringComparison.InvariantCultureIgnoreCase))
            {
            }
        }

        /// <summary>
        /// Attached to whichever collection CurrentPictures holds, so the date range follows
        /// additions and removals.
        /// </summary>
        public void Pictures_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateDateRange();
        }

        /// <summary>
        /// Asking again for the active field only reverses the direction; switching to rating
        /// starts in Descending order. The fields are written directly, so both notifications are
        /// raised by hand and the list order is written once at the end.
        /// </summary>
        private void OnSortByRatingEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context) && eventArgs.Payload is IPicturesViewModel)
            {
                // If already set to sort by rating, only flip sort order.
                if (_sortField.Equals("Rating"))
                {
                    _sortDirection = _sortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
                }
                else
                {
                    _sortField = "Rating";
                    _sortDirection = ListSortDirection.Descending;
                }

                OnPropertyChanged("SortField");
                OnPropertyChanged("SortDirection");
                _currentPicList.SortOrder = ModelUtilities.GetSortOrder(_sortField, _sortDirection);
            }
        }

        /// <summary>
        /// Mirrors OnSortByRatingEvent, except that switching to capture date starts in Ascending
        /// order.
        /// </summary>
        private void OnSortByDateEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context) && eventArgs.Payload is IPicturesViewModel)
            {
                // If already set to sort by date, only flip sort order.
                if (_sortField.Equals("CaptureDate"))
                {
                    _sortDirection = _sortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
                }
                else
                {
                    _sortField = "CaptureDate";
                    _sortDirection = ListSortDirection.Ascending;
                }

                OnPropertyChanged("SortField");
                OnPropertyChanged("SortDirection");
                _currentPicList.SortOrder = ModelUtilities.GetSortOrder(_sortField, _sortDirection);
            }
        }

        /// <summary>
        /// Reloads with the same filter when the event concerns the library that the shell
        /// currently shows.
        /// </summary>
        private void OnUpdateThumbs(AlsarelUIEventArgs eventArgs)
        {
            ILibrary lib = eventArgs.Payload as ILibrary;
            if ((MyContext as IShellViewModel).CurrentLibrary == lib)
            {
                LoadPictures(CurrentFilter);
            }
        }

        /// <summary>
        /// Clears the list for the library being migrated. This goes through the CurrentPicList
        /// setter, which empties the view and disables rejected filtering.
        /// </summary>
        private void OnLibraryMigratingEvent(AlsarelUIEventArgs eventArgs)
        {
            ILibrary lib = eventArgs.Payload as ILibrary;
            if ((MyContext as IShellViewModel).CurrentLibrary == lib)
            {
                CurrentPicList = null;
            }
        }

        /// <summary>
        /// Passing 0 makes OnRejectCommand give every selected picture the rejected rating of -1
        /// and publish PicturesRejectedEvent.
        /// </summary>
        private void OnRejectPicturesEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context) && eventArgs.Payload == this )
            {
                OnRejectCommand((sbyte)0);
            }
        }

        /// <summary>
        /// Passing -1 makes OnRejectCommand reset every selected picture's rating to 0, with no
        /// event published.
        /// </summary>
        private void OnUnRejectPicturesEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context) && eventArgs.Payload == this )
            {
                OnRejectCommand((sbyte)-1);
            }
        }

        private void PicturesLoadFailure(Exception ex)
        {
        }

        private void PicturesLoaded(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                // The list is applied first, so CurrentPictures already holds the filtered
                // collection when it is handed to the window on the next line.
                CurrentPicList = eventArgs.Payload as IPictureList;
                (MyContext as IWindowModel).Pictures = CurrentPictures;
                // Counts the full list, not the filtered CurrentPictures, and gives 0 when the
                // payload was not a picture list.
                PictureCount = CurrentPicList != null ? CurrentPicList.Pictures.Count : 0;
            }
        }

        /// <summary>
        /// The boolean payload decides whether the picture opens with a filmstrip. Nothing is
        /// published when the visible collection has no picture to show.
        /// </summary>
        private void OnShowPictureViewEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                IPicture picToShow = GetPictureToView();
                if (picToShow != null)
                {
                    bool searchEngineBlock = (bool)eventArgs.Payload;
                    if (searchEngineBlock)
                    {
                        EventAggregator.GetEvent<ShowFilmstripPictureEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = picToShow });
                    }
                    else
                    {
                        EventAggregator.GetEvent<ShowNoFilmstripPictureEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = picToShow });
                    }
                }
            }
        }       

        #endregion Command Handlers

        public void RemoveItems(object dataToMove)
        {            
        }

        /// <summary>
        /// True for this view model itself, and for any pictures or album view model whose window
        /// shows the same library as this shell. For example, an album view on the same library
        /// counts as local; a pictures view on a different library does not.
        /// </summary>
        public bool IsSameContext(object targetContext)
        {
            bool bLocalTarget = false;

            bLocalTarget = (targetContext == this);
            // See if a PictureList or Album is a local target
            if (!bLocalTarget)
            {
                if (targetContext is IPicturesViewModel ||
                    targetContext is IAlbumViewModel)
                {
                    ILibrary ownerLibrary = (targetContext is IPicturesViewModel ) ?
                                            ((targetContext as IPicturesViewModel).MyContext as IWindowModel).CurrentLibrary :
                                            ((targetContext as IAlbumViewModel).MyContext as IWindowModel).CurrentLibrary;

                    if ((MyContext as IShellViewModel).CurrentLibrary != ownerLibrary)
                    {
                        bLocalTarget = false; // Another library
                    }
                    else
                    {
                        bLocalTarget = true; // Is from same library                        
                    }
                }
            }
            return bLocalTarget;
        }

        /// <summary>
        /// Flattens dropped items into pictures: albums are expanded into their pictures, and items
        /// of any other type are dropped.
        /// </summary>
        private IList<IPicture> ToPicList(object[] pics)
        {
            IList<IPicture> pictureList = new List<IPicture>();
            foreach (object o in pics)
            {
                if (o is IPicture)
                {
                    pictureList.Add(o as IPicture);
                }
                else if (o is IAlbum)
                {
                    foreach (IPicture pic in (o as IAlbum).Pictures)
                    {
                        pictureList.Add(pic);
                    }
                }
            }

            return pictureList;
        }

        /// <summary>
        /// A drop of an object array puts its pictures into a newly created album whose name is
        /// made unique within the current library. After a two-second delay it publishes the switch
        /// to that album with name editing on. Data that is not an object array is ignored.
        /// </summary>
        public async void AddNew(object parentContext, object source, object dataToDrop, bool isMove, IDragSource ds)
        {
            object[] dropObjects = null;
            if (dataToDrop is object[])
            {
                dropObjects = dataToDrop as object[];
                IList<IPicture> dataToAdd = ToPicList(dropObjects);

                // Move selected pictures to new album
                string albumName = (MyContext as IShellViewModel).CurrentLibrary.GetUniqueAlbumName(Resources.DefaultNewAlbumName);
                IAlbum newAlbum = (MyContext as IShellViewModel).CurrentLibrary.CreateAlbum(albumName);
                _libraryProvider.AddPictures(newAlbum, dataToAdd);

                //wait a tiny bit, then ask the new album to be sent to shell
                await Task.Delay(2000);
                EventAggregator.GetEvent<SwitchToAlbumEvent>().Publish(new AlsarelUINewAlbumEventArgs() { Context = MyContext, Payload = newAlbum, ShouldEditName = true });
            }
        }

        public void Insert(object parentContext, object target, object dataToDrop, bool isMove, IDragSource ds)
        {
        }

        /// <summary>
        /// Drops are never treated as insertions into an existing item here.
        /// </summary>
        public bool IsInsertInto(object parentContext, object dataToDrop)
        {
            return false;
        }

        public bool IsInsertBefore
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Always reports a same-container drop.
        /// </summary>
        public bool IsSameContainerDrop()
        {
            return true;
        }

        public bool CanImportInto
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Only the All filter accepts imports; the comparison here is exact, not case-insensitive.
        /// Within it, drags from pictures or album views are accepted only when they come from a
        /// different library than the one this shell shows.
        /// </summary>
        public bool IsImportInto(IDragSource ds)
        {
            // If we are in Rejected or Flagged, ignore for now
            if (!CurrentFilter.Equals("All"))
            {
                return false;
            }
            if (ds is IPicturesViewModel || ds is IAlbumViewModel)            
            {
                ILibrary sourceLibrary = (ds is IPicturesViewModel) ?
                                        ((ds as IPicturesViewModel).MyContext as IWindowModel).CurrentLibrary :
                                        ((ds as IAlbumViewModel).MyContext as IWindowModel).CurrentLibrary;

                return sourceLibrary != (MyContext as IShellViewModel).CurrentLibrary;
            }
            return false;
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the base class MyContext, so callers
        /// holding IPicturesViewModel read and write the same context.
        /// </summary>
        object IPicturesViewModel.MyContext
        {
            get { return MyContext; }
            set { MyContext = value; }
        }

        /// <summary>
        /// Selection is done by the view; the resulting selection comes back through
        /// UpdateSelectionCommand.
        /// </summary>
        public void SelectAll()
        {
            View.SelectAll();
        }

        public void UnSelectAll()
        {
            View.UnSelectAll();
        }
    }
}
