/*
 * Backs one album's thumbnail view. It holds the current album, the filtered picture collection
 * shown from it, the current picture and the user's selection, and exposes commands whose handlers
 * mostly publish aggregator events carrying the selection or call the library provider. Sort state
 * runs in a loop: the SortField and SortDirection setters write the album's SortOrder, the album's
 * change notification calls UpdateSort, and UpdateSort rewrites both fields from SortOrder.
 * Selection changes arrive through UpdateSelectionCommand, which rewires per-picture listeners,
 * recomputes the shared flag and rating for the selection and re-evaluates the selection-dependent
 * commands. Two guard flags, _bClearingIcons and _bUpdatingSelections, stop the shared flag and
 * rating from feeding back into the pictures and the pictures from feeding back into them.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using Alsarel.Resources.Common.Properties;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Common.Controls;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.UI.Images.Provider.Common.Events;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;

using LFWrapper;
using System.Windows.Controls;

#endregion

namespace Alsarel.UI.Images.Module.Common.ViewModel
{
	using Resources = Alsarel.Resources.Common.Properties.Resources;

	/// <summary>
	///   Provides a View model for a picture album.
	/// </summary>
	public class AlbumViewModel : ViewModelBase, IAlbumViewModel, IDropTarget, IDragSource, IPictureContainer, IPasteContext 
	{
        #region Properties

        ///////////////////////////////////////////////////////////////////////////////
        #region Public properties

        public ObservableCollection<SortableField> SortableFields { get; set; }

		/// <summary>
		///   Gets the GoBackCommand
		/// </summary>
		public AppCommand<object> GoBackCommand { get; set; }

		/// <summary>
		///   Gets the ShowPictureCommand
		/// </summary>
		public AppCommand<object> OpenPictureCommand { get; set; }

		/// <summary>
		///   Gets the UpdateSelectionCommand
		/// </summary>
		public AppCommand<object> UpdateSelectionCommand { get; set; }

		/// <summary>
		///   Gets the ShareCommand
		/// </summary>
		public AppCommand<object> SharePicsCommand { get; set; }

		/// <summary>
		///   Gets the ShowFiltersCommand
		/// </summary>
		public AppCommand<object> ShowFiltersCommand { get; set; }

		/// <summary>
		///   Gets the RotateCommand
		/// </summary>
		public AppCommand<object> RotateCommand { get; set; }

		/// <summary>
		///   Gets the FlagCommand
		/// </summary>
		public AppCommand<object> FlagCommand { get; set; }

		/// <summary>
		///   Gets the DeleteCommand
		/// </summary>
		public AppCommand<object> DeleteCommand { get; set; }

		/// <summary>
		///   Gets the RemoveFromAlbumCommand
		/// </summary>
		public AppCommand<object> RemoveFromAlbumCommand { get; set; }

		/// <summary>
		///   Gets the RejectCommand
		/// </summary>
		public AppCommand<object> RejectCommand { get; set; }

		/// <summary>
		///   Gets the ReprocessCommand
		/// </summary>
		public AppCommand<object> ReprocessCommand { get; set; }

		/// <summary>
		///   Gets the ExportCommand
		/// </summary>
		public AppCommand<object> ExportCommand { get; set; }

		/// <summary>
		///   Gets the ExportMovieCommand
		/// </summary>
		public AppCommand<object> ExportMovieCommand { get; set; }

		/// <summary>
		///   Gets the ExportLightFieldCommand
		/// </summary>
		public AppCommand<object> ExportLightFieldCommand { get; set; }

		/// <summary>
		///   Gets the ExportDepthMapCommand
		/// </summary>
		public AppCommand<object> ExportDepthMapCommand { get; set; }

		/// <summary>
		///   Gets the ExportLivingPictureCommand
		/// </summary>
		public AppCommand<object> ExportLivingPictureCommand { get; set; }

		/// <summary>
		///   Gets the ExportCalibrationDataCommand
		/// </summary>
		public AppCommand<object> ExportCalibrationDataCommand { get; set; }
        
		/// <summary>
		///   Gets the ExportTimelapseCommand
		/// </summary>
        public AppCommand<object> ExportTimelapseCommand { get; set; }
       
        /// <summary>
        /// Publishes ExportLightFieldEvent with the XRawLfp export type as payload, and is enabled
        /// under the same read-only rule as ExportLightFieldCommand.
        /// </summary>
        public AppCommand<object> ExportXRawCommand { get; set; }

        /// <summary>
        /// Publishes the same event as ExportXRawCommand, but with the AdjustableXRawLfp export
        /// type as payload.
        /// </summary>
        public AppCommand<object> ExportAdjustableXRawCommand { get; set; }

        /// <summary>
        /// Publishes ExportLenticularEvent with the selection and needs only a non-empty selection.
        /// </summary>
        public AppCommand<object> ExportLenticularCommand { get; set; }

		/// <summary>
		///   Gets the ImportCommand
		/// </summary>
		public AppCommand<object> ImportCommand { get; set; }

		/// <summary>
		///   Gets the RemoveCustomDepthMapCommand
		/// </summary>
		public AppCommand<object> RemoveCustomDepthMapCommand { get; set; }

		/// <summary>
		///   Gets the RatingsCommand
		/// </summary>
		public AppCommand<object> RatingsCommand { get; set; }

		/// <summary>
		///   Gets the ToggleSortDirectionCommand
		/// </summary>
		public AppCommand<object> ToggleSortDirectionCommand { get; set; }

		/// <summary>
		///   Gets the ShowFullScreen3DCommand
		/// </summary>
		public AppCommand<object> ShowFullScreen3DCommand { get; set; }

		/// <summary>
		///   Gets the CopyAdjustmentsCommand
		/// </summary>
		public AppCommand<object> CopyAdjustmentsCommand { get; set; }

		/// <summary>
		///   Gets the PasteAdjustmentsCommand
		/// </summary>
		public AppCommand<object> PasteAdjustmentsCommand { get; set; }

		/// <summary>
		///   Gets the WarningCommand
		/// </summary>
		public AppCommand<object> WarningCommand { get; set; }

		/// <summary>
		///   Gets the ShowWarningCommand
		/// </summary>
		public AppCommand<object> ShowWarningCommand { get; set; }

		/// <summary>
		///   Gets the SharePickerCommand
		/// </summary>
		public AppCommand<object> SharePickerCommand { get; set; }

		/// <summary>
		///   Gets the EditInPhotoshop
		/// </summary>
		public AppCommand<object> EditInPhotoshopCommand { get; set; }

		/// <summary>
		///   Gets the DuplicateCommand
		/// </summary>
		public AppCommand<object> DuplicateCommand { get; set; }

		/// <summary>
		/// Gets the UpgradeCommand
		/// </summary>
		public AppCommand<object> UpgradeCommand { get; set; }

        /// <summary>
        /// The constructor sets this to false, and the private setter is not called anywhere else
        /// in this class.
        /// </summary>
        public bool IsReadOnly { get; private set; }

		/// <summary>
		///   Flag for overriding it app wants to allow dragging picture albums around
		/// </summary>
		public bool CanMove { get; private set; }


		public bool IsStandaloneWindow
		{
			get
			{
				return _isStandaloneWindow;
			}

			set
			{
				if(_isStandaloneWindow != value)
				{
					_isStandaloneWindow = value;
					OnPropertyChanged("IsStandaloneWindow");
				}
			}
		}

		/// <summary>
		///   Gets or sets whether or not to show rejected pictures
		/// </summary>
		public bool ShowingRejected
		{
			get
			{
				return _showingRejected;
			}

			set
			{
				if(_showingRejected != value)
				{
					_showingRejected = value;
					OnPropertyChanged("ShowingRejected");
					// Refilters CurrentPictures right away, so changing this value requires
					// CurrentAlbum to be non-null.
					UpdatePictureFilter();
				}
			}
		}

		/// <summary>
		///   Gets or sets the picture album view
		/// </summary>
		public IAlbumView View { get; set; }

		/// <summary>
		///   Gets or sets the current album
		/// </summary>
		public IAlbum CurrentAlbum
		{
			get
			{
				return _currentAlbum;
			}

			set
			{
				if(_currentAlbum != value)
				{
					if(_currentAlbum != null)
					{
						// The handler is detached from the old album first, so that album's later
						// SortOrder changes no longer drive this view model's sort fields.
						_currentAlbum.PropertyChanged -= CurrentAlbum_PropertyChanged;
					}

					// _changingAlbums makes the CurrentPicture = null below also call
					// View.ShowPicture, so the view drops the picture it was showing from the old
					// album.
					_changingAlbums = true;
					_currentAlbum = value;
					OnPropertyChanged("CurrentAlbum");

					if(_currentAlbum == null)
					{
						// With no album there is nothing to filter, and clearing CurrentPictures
						// also resets StartDate and EndDate to now through UpdateDateRange.
						CurrentPictures = null;
					}
					else
					{
						NGAnalyticsSession analytics = NGAnalyticsSession.GetInstance();
						// Records an album-open analytics event with the album's picture count
						// before the pictures are filtered.
						analytics.AddEvent(NGAnalyticsSession.EventType.OpenAlbum, true, _currentAlbum.PictureCount);
						// Filtering comes first so CurrentPictures matches ShowingRejected.
						// UpdateSort then copies the album's stored SortOrder into SortField and
						// SortDirection.
						UpdatePictureFilter(); 
						UpdateSort();
					}

					CurrentPicture = null;
					_changingAlbums = false;

					if(_currentAlbum != null)
					{
						// Attached only after the new album's pictures and sort are loaded into
						// this view model, so from now on every SortOrder change re-runs
						// UpdateSort.
						_currentAlbum.PropertyChanged += CurrentAlbum_PropertyChanged;
					}
				}
			}
		}

		private void CurrentAlbum_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only SortOrder changes matter here, and the name comparison ignores case.
			if(e.PropertyName.Equals("SortOrder", StringComparison.InvariantCultureIgnoreCase))
			{
				UpdateSort();
			}
		}

		/// <summary>
		///   Gets the current album pictures
		/// </summary>
		public IObservableNativeCollection<IPicture> CurrentPictures
		{
			get
			{
				return _currentPictures;
			}

			set
			{
				if(_currentPictures != value)
				{
					if(_currentPictures != null)
					{
						// The same delegate stored in _activityAddedHandler is used both to detach
						// and to attach, so the old collection stops reporting to this view model.
						_currentPictures.CollectionChanged -= _activityAddedHandler;
					}

					_currentPictures = value;
					if(_currentPictures != null)
					{
						_currentPictures.CollectionChanged += _activityAddedHandler;
					}
					OnPropertyChanged("CurrentPictures");
					// Replacing the collection recomputes the album date range. Later adds and
					// removes reach UpdateDateRange through Pictures_CollectionChanged.
					UpdateDateRange();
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
				if(_currentPicture != value)
				{
					_currentPicture = value;
					OnPropertyChanged("CurrentPicture");

					// The view is told to show the picture only during an album change or a
					// ShowCurrentPicture call, the two places that set _changingAlbums. Any other
					// assignment only raises the property change.
					if(_changingAlbums)
					{
						View.ShowPicture(_currentPicture);
					}
				}

			}
		}

		/// <summary>
		///   Gets or sets the flag for if this control should show the action buttons like delete, etc for the selected
		///   thumbnails
		/// </summary>
		public bool ShowingActions
		{
			get
			{
				return _showingActions;
			}

			set
			{
				// False is always accepted, while true is accepted only when thumbnails are not
				// being selected. Example: with IsSelectingThumbs true, assigning true leaves the
				// value false and raises no notification.
				if((_showingActions != value) && ((!IsSelectingThumbs && value) || !value))
				{
					_showingActions = value;
					OnPropertyChanged("ShowingActions");
				}
			}
		}

		/// <summary>
		///   Gets or sets the flag status of the selected pics
		/// </summary>
		public bool FlagStatus
		{
			get
			{
				return _flagStatus;
			}

			set
			{
				if(_flagStatus != value)
				{
					_flagStatus = value;
					OnPropertyChanged("FlagStatus");

					// When ClearIcons or SetIcons set this value from the selection, it must not
					// be written back to the pictures, or the shared value would overwrite each
					// picture's own flag.
					if(!_bClearingIcons)
					{
						UpdateSelectedFlags();
                        UpdateCommands();
					}
				}
			}
		}

		/// <summary>
		///   Gets or sets the rating of the selected pics
		/// </summary>
		public sbyte Rating
		{
			get
			{
				return _rating;
			}

			set
			{
				if(_rating != value)
				{
					_rating = value;
					OnPropertyChanged("Rating");

					if(!_bClearingIcons)
					{
						// Pushes the new rating to every selected picture, then re-evaluates the
						// command states.
						UpdateSelectedRatings();
                        UpdateCommands();
					}
				}
			}
		}

		/// <summary>
		///   Gets or sets the start date of the current album
		/// </summary>
		public DateTime StartDate
		{
			get
			{
				return _startDate;
			}

			set
			{
				if(_startDate != value)
				{
					_startDate = value;
					OnPropertyChanged("StartDate");
				}
			}
		}

		/// <summary>
		///   Gets or sets the end date of the current album
		/// </summary>
		public DateTime EndDate
		{
			get
			{
				return _endDate;
			}

			set
			{
				if(_endDate != value)
				{
					_endDate = value;
					OnPropertyChanged("EndDate");
				}
			}
		}

		/// <summary>
		///   Gets or sets the zoom height of the current album
		/// </summary>
		public int ZoomHeight
		{
			get
			{
				return _zoomHeight;
			}

			set
			{
				if(_zoomHeight != value)
				{
					_zoomHeight = value;
					OnPropertyChanged("ZoomHeight");
				}
			}
		}

		/// <summary>
		///   Gets or sets the app model
		/// </summary>
		public IAppModel AppModel
		{
			get
			{
				return _appModel;
			}

			set
			{
				if(_appModel != value)
				{
					_appModel = value;
					OnPropertyChanged("AppModel");
				}
			}
		}

		/// <summary>
		///   Gets or sets the selected pics
		/// </summary>
		public ObservableCollection<IPicture> SelectedPics
		{
			get
			{
				return _selections;
			}

			set
			{
				if(_selections != value)
				{
					_selections = value;
					OnPropertyChanged("SelectedPics");
				}
			}
		}

		public DateTime SelectedStartDate
		{
			get
			{
				return _selectedStartDate;
			}

			set
			{
				if(_selectedStartDate != value)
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
				if(_selectedEndDate != value)
				{
					_selectedEndDate = value;
					OnPropertyChanged("SelectedEndDate");
				}
			}
		}

		public string SortField
		{
			get
			{
				return _sortField;
			}
			set
			{
				if(_sortField != value)
				{
					_sortField = value;
					OnPropertyChanged("SortField");
					// Writing SortOrder fires the album's PropertyChanged, which calls UpdateSort
					// and rewrites the fields from SortOrder. This setter therefore requires
					// CurrentAlbum to be set.
					_currentAlbum.SortOrder = ModelUtilities.GetSortOrder(_sortField, _sortDirection);
				}
			}
		}

		public ListSortDirection SortDirection
		{
			get
			{
				return _sortDirection;
			}
			set
			{
				if(_sortDirection != value)
				{
					_sortDirection = value;
					OnPropertyChanged("SortDirection");
					// Takes the same round trip as SortField: the album's new SortOrder comes back
					// through UpdateSort.
					_currentAlbum.SortOrder = ModelUtilities.GetSortOrder(_sortField, _sortDirection);
				}
			}
		}

		public IPicture MenuContext
		{
			get
			{
				return _menuContext;
			}

			set
			{
				if(_menuContext != value)
				{
					_menuContext = value;
					OnPropertyChanged("MenuContext");
					// Import availability depends on the picture under the context menu, so its
					// can-execute state is re-evaluated on every change.
					ImportCommand.RaiseCanExecuteChanged(); 
				}
			}
		}

		/// <summary>
		///   Flag for is album name is being changed
		/// </summary>
		public bool AlbumNameChanging
		{
			get
			{
				return _albumNameChanging;
			}
			set
			{
				if(_albumNameChanging != value)
				{
					_albumNameChanging = value;
					OnPropertyChanged("AlbumNameChanging");

                    // When name editing ends, the window's current library is asked to make the
                    // album's name unique. MyContext must be an IWindowModel at that point.
                    if (!_albumNameChanging)
                    {
                        var win = MyContext as IWindowModel;

                        win.CurrentLibrary.GetUniqueName(_currentAlbum);
                    }
                    
				}
			}
		}

		/// <summary>
		///   Flag to select images for operations
		/// </summary>
		public bool IsSelectingThumbs
		{
			get
			{
				return _isSelectingThumbs;
			}

			set
			{
				if(_isSelectingThumbs != value)
				{
					_isSelectingThumbs = value;
					OnPropertyChanged("IsSelectingThumbs");

					// The field is updated before ShowingActions is set because the ShowingActions
					// setter accepts true only while IsSelectingThumbs is false. Leaving selection
					// mode with pictures selected shows the actions, and every other change hides
					// them.
					if(!_isSelectingThumbs && SelectedPics.Count > 0)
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

		public string WarningLink
		{
			get
			{
				return _WarningLink;
			}
			set
			{
				if(_WarningLink != value)
				{
					_WarningLink = value;
					OnPropertyChanged("WarningLink");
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
				if(_WarningText != value)
				{
					_WarningText = value;
					OnPropertyChanged("WarningText");
				}
			}
		}

		public bool ShowWarningView
		{
			get
			{
				return _ShowWarningView;
			}
			set
			{
				if(_ShowWarningView != value)
				{
					_ShowWarningView = value;
					OnPropertyChanged("ShowWarningView");
				}
			}
		}

		public bool ShowSharePicker
		{
			get
			{
				return _ShowSharePicker;
			}
			set
			{
				if(_ShowSharePicker != value)
				{
					_ShowSharePicker = value;
					OnPropertyChanged("ShowSharePicker");
				}
			}
		}

		#endregion // Public properties

		///////////////////////////////////////////////////////////////////////////////
		#region Member variables

		private int _zoomHeight = 250;
		/// <summary>
		/// The album date range defaults to now, and UpdateDateRange resets both dates to now again
		/// whenever there are no pictures.
		/// </summary>
		private DateTime _endDate = DateTime.Now;
		/// <summary>
		/// MinValue marks an empty selection, matching what UpdateSelectedDateRange writes when
		/// nothing is selected.
		/// </summary>
		private DateTime _selectedEndDate = DateTime.MinValue;
		private DateTime _selectedStartDate = DateTime.MinValue;
		private DateTime _startDate = DateTime.Now;
		/// <summary>
		/// Starts as an empty collection so selection checks work before the first
		/// UpdateSelectionCommand. That command replaces the collection instead of editing it.
		/// </summary>
		private ObservableCollection<IPicture> _selections = new ObservableCollection<IPicture>();
		/// <summary>
		/// The default sort is CaptureDate ascending, and UpdateSort overwrites both fields once an
		/// album is assigned.
		/// </summary>
		private string _sortField = "CaptureDate";
		private string _WarningLink = string.Empty;
		private string _WarningText = string.Empty;

		private IUnityContainer _container;
		private ILibraryProvider _libraryProvider;
		private IAlbum _currentAlbum;
		private IPicture _currentPicture;
		private bool _showingActions;
		private bool _flagStatus;
		private sbyte _rating;
		/// <summary>
		/// Set while ClearIcons or SetIcons write FlagStatus and Rating, so those setters do not
		/// push the values out to the pictures.
		/// </summary>
		private bool _bClearingIcons;
		private bool _isStandaloneWindow;
		private bool _changingAlbums;
		/// <summary>
		/// Held so the identical handler is attached to and detached from each CurrentPictures
		/// collection.
		/// </summary>
		private NotifyCollectionChangedEventHandler _activityAddedHandler;
		private IObservableNativeCollection<IPicture> _currentPictures;
		private bool _showingRejected;
		private ListSortDirection _sortDirection = ListSortDirection.Ascending;
		private IPicture _menuContext;
		private bool _albumNameChanging;
		private bool _isSelectingThumbs;
		private IAppModel _appModel;
		/// <summary>
		/// Set while UpdateSelectedFlags or UpdateSelectedRatings write to the pictures, so
		/// pic_PropertyChanged skips its refresh for each of those writes.
		/// </summary>
		private bool _bUpdatingSelections;
		/// <summary>
		/// The picture remembered by OnShowWarningCommand for the reprocess action in
		/// OnWarningCommand.
		/// </summary>
		private IPicture _WarningTarget;
		private bool _ShowWarningView;
		private bool _ShowSharePicker;

		#endregion // Member variables

		#endregion

		/// 
		/// Constructor
		/// 
		/// <param name="eventAggr">ALB Event aggregator</param>
		/// <param name="regMgr">ALB Region manager</param>
		/// <param name="container">ALB Unity container</param>
		/// <param name="view">ALB Album view</param>
		/// <param name="libraryProvider">ALB Library provider</param>
		/// <param name="appModel">ALB App model</param>
		public AlbumViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IUnityContainer container, IAlbumView view, ILibraryProvider libraryProvider, IAppModel appModel) : base(eventAggr, regMgr)
		{
			_appModel = appModel;

            // UpdateSort only ever writes one of these three Value strings into SortField, so the
            // current sort field always matches one of these entries.
            SortableFields = new ObservableCollection<SortableField>();
            SortableFields.Add(new SortableField { Name = Resources.ByDateSort, Value = "CaptureDate" });
            SortableFields.Add(new SortableField { Name = Resources.ByRatingSort, Value = "Rating" });
            SortableFields.Add(new SortableField { Name = Resources.ByManualSort, Value = "Manual" });

            IsReadOnly = false;
			CanMove = true;
			_container = container;
			_libraryProvider = libraryProvider;
			View = view;
			// The view keeps a back-reference to this view model. SelectAll, UnSelectAll,
			// ShowPicture and UpdateThumbs call into the view.
			View.ViewModel = this;
			GoBackCommand = new AppCommand<object>(OnGoBackCommand);
			OpenPictureCommand = new AppCommand<object>(OnShowPictureCommand);
			UpdateSelectionCommand = new AppCommand<object>(OnUpdateSelectionCommand);
			SharePicsCommand = new AppCommand<object>(OnSharePicCommand);
			ShowFiltersCommand = new AppCommand<object>(OnShowFiltersCommand);
			// Commands built with a second delegate get can-execute checks, and UpdateCommands
			// re-raises most of them when the selection or the selected pictures change.
			FlagCommand = new AppCommand<object>(OnFlagCommand, CanFlagCommand);
			DeleteCommand = new AppCommand<object>(OnDeleteCommand, CanDeleteCommand);
			RemoveFromAlbumCommand = new AppCommand<object>(OnRemoveFromAlbumCommand, CanRemoveFromAlbumCommand);
			RotateCommand = new AppCommand<object>(OnRotateCommand, CanRotateCommand);
			RejectCommand = new AppCommand<object>(OnRejectCommand, CanRejectCommand);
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

			// Register event handlers
			EventAggregator.GetEvent<AlbumLoadedEvent>().Subscribe(AlbumLoaded, ThreadOption.UIThread, false);
			// Subscriptions are delivered on the UI thread. Passing false for
			// keepSubscriberReferenceAlive makes the aggregator hold them weakly, so it does not
			// keep this instance alive on its own.
			EventAggregator.GetEvent<AlbumLoadFailureEvent>().Subscribe(AlbumLoadFailure, ThreadOption.UIThread, false);

			// Subscribe to app context change
			EventAggregator.GetEvent<ChangeContextEvent>().Subscribe(UpdateAlbumContext, ThreadOption.UIThread, false);

			// Handle the show picture event that get sent from web view or desktop list view
			EventAggregator.GetEvent<ShowPictureViewEvent>().Subscribe(OnShowPictureViewEvent, ThreadOption.UIThread, false);

			// Each handler subscribed from here on first passes the event's Context to
			// IsValidContext and does nothing when that returns false.
			EventAggregator.GetEvent<MoveToAlbumEvent>().Subscribe(OnMoveToAlbumEvent, ThreadOption.UIThread, false);
			EventAggregator.GetEvent<RejectPicturesEvent>().Subscribe(OnRejectPicturesEvent, ThreadOption.UIThread, false);
			EventAggregator.GetEvent<UnRejectPicturesEvent>().Subscribe(OnUnRejectPicturesEvent, ThreadOption.UIThread, false);
			EventAggregator.GetEvent<RemovePicturesFromAlbumEvent>().Subscribe(OnRemovePicturesEvent, ThreadOption.UIThread, false);

            EventAggregator.GetEvent<SortByRatingEvent>().Subscribe(OnSortByRatingEvent, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<SortByDateEvent>().Subscribe(OnSortByDateEvent, ThreadOption.UIThread, false);

			EventAggregator.GetEvent<RefreshViewEvent>().Subscribe(OnRefreshViewEvent, ThreadOption.UIThread, false);

			// Assigned at the end of construction. It must be set before any collection is
			// assigned to CurrentPictures, or the setter would attach nothing.
			_activityAddedHandler = Pictures_CollectionChanged;
		}

		public void UpdateMenuContext(IPicture menuContext)
		{
			MenuContext = menuContext;
		}

		public void ShowCurrentPicture(IPicture currPic)
		{
			// Raising _changingAlbums around the assignment makes the CurrentPicture setter
			// forward the picture to View.ShowPicture.
			_changingAlbums = true;
			CurrentPicture = currPic;
			_changingAlbums = false; 
		}

		private void OnShowFullScreen3DCommand(object arg)
		{
			EventAggregator.GetEvent<Show3DPicFullscreenEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = arg });
		}

		private bool CanShowFullScreen3DCommand(object arg)
		{
            // Enabled only when exactly one picture is selected.
            return SelectedPics != null && SelectedPics.Count == 1;
		}

		private void OnToggleSortDirectionCommand(object arg)
		{
			// Goes through the SortDirection setter, so the album's SortOrder is rewritten; this
			// requires a current album.
			SortDirection = SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending; 
		}

		private void OnRatingsCommand(object arg)
		{
			int iRating = 0;
			// arg must be non-null, and its text is parsed as an integer. Example: "4" sets each
			// selected picture's rating to 4. Values outside sbyte range wrap in the unchecked
			// cast, so 200 becomes -56.
			if(int.TryParse(arg.ToString(), out iRating) && _selections.HasPicturesSelected())
			{
				foreach(IPicture pic in _selections)
				{
					pic.Rating = (sbyte)iRating;
				}
			}
		}

		private bool CanRatingsCommand(object arg)
		{
			return _selections.HasPicturesSelected();
		}

		private void OnRemoveCustomDepthMapCommand(object arg)
		{
			if(_selections.HasPicturesSelected())
			{
				EventAggregator.GetEvent<RemoveCustomDepthMapEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = _selections });
			}
		}

		private bool CanRemoveCustomDepthMapCommand(object arg)
		{
			// Needs at least one selected picture that has a custom depth map.
			var count = _selections.Where(x => x.HasCustomDepthMap).ToList().Count;
			return _selections.HasPicturesSelected() && (count > 0);
		}

		private void OnWarningCommand(object param)
		{
			// The link text set by OnShowWarningCommand chooses the action. The filter case starts
			// a process on a fixed help address, the pairing case publishes
			// ShowCalibrationHelpEvent, and the reprocessing case reprocesses one picture. Any
			// other text does nothing.
			if(WarningLink == Resources.WarningFilterButton)
			{
				var psi = new ProcessStartInfo("https://support.example/hc/en-us/articles/202209014");
				Process.Start(psi);
			}

			else if(WarningLink == Resources.WarningReprocessingPairingButton)
			{
				EventAggregator.GetEvent<ShowCalibrationHelpEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = _selections });
			}

			else if(WarningLink == Resources.WarningReprocessingRequiredButton)
			{
				// Only the picture recorded when the warning was shown is reprocessed, not the
				// selection.
				var picsToRepro = new ObservableCollection<IPicture>() { _WarningTarget };
				_libraryProvider.ReprocessPictures(picsToRepro);
			}
		}

		private bool CanWarningCommand(object param)
		{
			return true;
		}

		private void OnSharePickerCommand(object param)
		{
			// Toggles the picker. OnSharePicCommand also closes it once a valid share type is
			// chosen.
			ShowSharePicker = !ShowSharePicker;
		}

		private bool CanSharePickerCommand(object param)
		{
			return true;
		}

		private void OnShowWarningCommand(object param)
		{
			if(param != null && (param is IPicture))
			{
				var warningTarget = param as IPicture;
				// A post-filter name takes precedence over the pairing check. If neither case
				// applies, WarningText and WarningLink keep their previous values while the view
				// is still shown.
				if(!string.IsNullOrWhiteSpace(warningTarget.PostFilterName))
				{
					WarningText = Resources.WarningFilterHelp;
					WarningLink = Resources.WarningFilterButton;
				}
				else if(warningTarget.DemodMode == NGPictureDemodMode.NGPictureDemodModeExternalPairingPassthrough)
				{
					// For a paired camera the picture only needs reprocessing, so it is remembered
					// as the target. For an unpaired camera the user is pointed to pairing help
					// instead.
					if(Alsarel.UI.Common.Behaviors.Utilities.IsCameraPaired(warningTarget.CameraSerialNumber))
					{
						WarningText = Resources.WarningReprocessingRequiredHelp;
						WarningLink = Resources.WarningReprocessingRequiredButton;
						_WarningTarget = warningTarget;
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
			if(_menuContext != null && _menuContext != null)
			{
				// Publishes the picture under the context menu, not the selection.
				EventAggregator.GetEvent<ImportDepthMapEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = _menuContext });
			}
		}

		private bool CanImportCommand(object arg)
		{
			// Disabled when there is no context-menu picture or when that picture is read-only.
			return (_menuContext != null && _menuContext != null && !_menuContext.IsReadOnly);
		}

		private void OnExportCommand(object arg)
		{
			if(_selections.HasPicturesSelected())
			{
				// The payload is the live selection collection itself.
				EventAggregator.GetEvent<ExportPicturesEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = _selections });
			}

		}

		private bool CanExportCommand(object arg)
		{
			return _selections.HasPicturesSelected();
		}

		private void OnExportMovieCommand(object arg)
		{
			if(_selections.HasPicturesSelected())
			{
				EventAggregator.GetEvent<ExportMoviesEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = _selections });
			}
		}

		private bool CanExportMovieCommand(object arg)
		{
			return _selections.HasPicturesSelected();
		}

		private void OnExportLightFieldCommand(object param)
		{
			if(_selections.HasPicturesSelected())
			{
				// The payload is the export type, not the pictures. The two XRaw commands below
				// publish this same event with other types.
				EventAggregator.GetEvent<ExportLightFieldEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = NGExportType.RawLfp });
			}
		}

		private bool CanExportLightFieldCommand(object param)
		{
			bool readOnly = false;

			if(_selections != null && _selections.Count > 0)
			{
				// Disabled only when every selected picture is read-only. Example: with 3 selected
				// and 2 read-only, the count is 2 and not 3, so the command stays enabled.
				var count = _selections.Where(p => p.IsReadOnly).ToList().Count;
				readOnly = count == _selections.Count;
			}

			return _selections.HasPicturesSelected() && !readOnly;
		}

        private void OnExportXRawCommand(object param)
        {
            if (_selections.HasPicturesSelected())
            {
                EventAggregator.GetEvent<ExportLightFieldEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = NGExportType.XRawLfp});
            }
        }

        private bool CanExportXRawCommand(object param)
        {
            bool readOnly = false;

            if (_selections != null && _selections.Count > 0)
            {
                var count = _selections.Where(p => p.IsReadOnly).ToList().Count;
                readOnly = count == _selections.Count;
            }

            return _selections.HasPicturesSelected() && !readOnly;
        }

        private void OnExportAdjustableXRawCommand(object param)
        {
            if (_selections.HasPicturesSelected())
            {
                EventAggregator.GetEvent<ExportLightFieldEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = NGExportType.AdjustableXRawLfp});
            }
        }

        private bool CanExportAdjustableXRawCommand(object param)
        {
            bool readOnly = false;

            if (_selections != null && _selections.Count > 0)
            {
                var count = _selections.Where(p => p.IsReadOnly).ToList().Count;
                readOnly = count == _selections.Count;
            }

            return _selections.HasPicturesSelected() && !readOnly;
        }

        private void OnExportLenticularCommand(object param)
        {
            if (_selections.HasPicturesSelected())
            {
                EventAggregator.GetEvent<ExportLenticularEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = _selections });
            }
        }

        private bool CanExportLenticularCommand(object param)
        {
            return _selections.HasPicturesSelected();
   
        }

		private void OnExportDepthMapCommand(object param)
		{
			if(_selections.HasPicturesSelected())
			{
				EventAggregator.GetEvent<ExportDepthMapEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = _selections });
			}
		}

		private bool CanExportDepthMapCommand(object param)
		{
			// Needs at least one selected picture that is not read-only.
			return _selections.HasPicturesSelected() && _selections.HasNonReadOnly();
		}

		private void OnExportLivingPictureCommand(object param)
		{
			if(_selections.HasPicturesSelected())
			{
				EventAggregator.GetEvent<ExportLivingPictureEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = _selections });
			}
		}

		private bool CanExportLivingPictureCommand(object param)
		{
			return _selections.HasPicturesSelected();
		}

		private void OnExportCalibrationDataCommand(object param)
		{
			if(_selections.HasPicturesSelected())
			{
				EventAggregator.GetEvent<ExportCalibrationDataEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = _selections });
			}
		}

		private bool CanExportCalibrationDataCommand(object param)
		{
			// Always enabled, but the handler publishes only when pictures are selected.
			return true;
		}

        private void OnExportTimelapseCommand(object obj)
        {
            if (_selections.HasPicturesSelected())
            {
                EventAggregator.GetEvent<ExportTimelapseEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = _selections });
            }
        }

        private bool CanExportTimelapseCommand(object arg)
        {
            return _selections.HasPicturesSelected();
        }

		/// <summary>
		/// Uses reflection to read a property named View on the runtime type of MyContext, and
		/// returns its value when that value is a Window. In every other case it returns null.
		/// </summary>
		private Window GetViewWindow()
		{
			Window win = null;
			PropertyInfo info = MyContext.GetType().GetProperty("View");

			if(info != null)
			{
				object obj = info.GetValue(MyContext, null);

				if(obj is Window)
				{
					win = obj as Window;
				}
			}

			return win;
		}

		private void OnCopyAdjustmentsCommand(object arg)
		{
            // Uses the command argument as the source picture and does nothing if it is not an
            // IPicture. The can-execute check only requires exactly one selected picture.
            var pic = arg as IPicture; 
            if (pic != null)
            {
                EventAggregator.GetEvent<CopyAdjustmentsEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = pic });
            }
		}

		private bool CanCopyAdjustmentsCommand(object arg)
		{
            return (_selections != null && _selections.Count == 1);
		}

		private void OnPasteAdjustmentsCommand(object arg)
		{
			EventAggregator.GetEvent<PasteAdjustmentsEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext });
		}

		private bool CanPasteAdjustmentsCommand(object arg)
		{
            // Needs a selection, a copied preset in the app model, and a preset whose version
            // matches the selected pictures.
            return _selections.HasPicturesSelected() && _appModel.CopiedPreset != null && _appModel.CopiedPreset.VersionsMatchPreset(_selections);
		}

		private void OnEditInPhotoshopCommand(object param)
		{
			EventAggregator.GetEvent<EditInPhotoshopEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = _selections });
		}

		private bool CanEditInPhotoshopCommand(object param)
		{
            // Besides needing a selection, asks the library provider whether the selection can be
            // sent.
            return _selections.HasPicturesSelected() && _libraryProvider.CanSendToPhotoshop(_selections);
		}

		private void OnDuplicateCommand(object param)
		{
			// The payload is the current album, not the selection, yet the can-execute check still
			// requires a selection.
			EventAggregator.GetEvent<DuplicatePicturesEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = _currentAlbum });
		}

		private bool CanDuplicateCommand(object param)
		{
			return _selections.HasPicturesSelected();
		}

		private void OnUpgradeCommand(object param)
		{
            if (_selections != null)
            {
                IList<IPicture> upgradePictures = new List<IPicture>();
                foreach(IPicture p in _selections)
                {
                    // Upgrades only pictures that are not of the excluded camera model, are not
                    // read-only and whose view parameters are not the current version. If none
                    // qualify, the provider is not called.
                    if (p.CameraModel != NGPictureCameraModel.Firefly && !p.IsReadOnly && !ModelUtilities.IsCurrentVersion(p.ViewParameters.version))
                        upgradePictures.Add(p);
                }

                if (upgradePictures.Count > 0)
                {
                    _libraryProvider.UpgradePictures(upgradePictures);
                }
            }
		}

		private bool CanUpgradeCommand(object param)
		{
			// The four checks are made over the selection separately, so different pictures can
			// satisfy different conditions. The handler's per-picture filter decides what is
			// actually upgraded.
			return _selections.HasPicturesSelected() && _selections.HasNonReadOnly() && _selections.HasNonFirefly() && _selections.HasOldVersions();
		}

		private void OnReprocessCommand(object arg)
		{
			if(_selections != null)
			{
				IList<IPicture> pics = new List<IPicture>();
				foreach(IPicture p in _selections)
				{
					// Read-only pictures are skipped, and the provider is called only if at least
					// one picture remains.
					if(!p.IsReadOnly)
					{
						pics.Add(p);
					}
				}

				if(pics.Count > 0)
				{
					_libraryProvider.ReprocessPictures(pics);
				}
			}
		}

		private bool CanReprocessCommand(object arg)
		{
            return _selections.HasPicturesSelected() && _selections.HasNonReadOnly();
		}

		private void OnShowFiltersCommand(object arg)
		{
			EventAggregator.GetEvent<AppShowFiltersEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext });
		}

		/// <summary>
		///   Handler for FlagCommand
		/// </summary>
		/// <param name="arg">Optional arg</param>
		private void OnFlagCommand(object arg)
		{
			if(_selections != null)
			{
				bool bFlagStatus = false;
				bool bFlagFirst = true;

				foreach(IPicture pic in _selections)
				{
					if(bFlagFirst)
					{
						bFlagFirst = false;
						// The first picture decides the new state for all of them by inverting its
						// own flag. Example: if the first is flagged and the second is not, both
						// end up unflagged.
						bFlagStatus = !pic.FlagStatus;
					}

					// These writes fire pic_PropertyChanged for each selected picture.
					// _bUpdatingSelections is false here, so icons and commands refresh after each
					// write.
					pic.FlagStatus = bFlagStatus;
				}
			}
		}

		/// <summary>
		///   Determines if the flag command can be executed
		/// </summary>
		/// <param name="arg">Optional arg</param>
		private bool CanFlagCommand(object arg)
		{
            return _selections.HasPicturesSelected();
		}

		/// <summary>
		///   Handler for RemoveFromAlbumCommand
		/// </summary>
		/// <param name="arg">Optional arg</param>
		private void OnRemoveFromAlbumCommand(object arg)
		{
			if(_selections != null)
			{
				// Removes the pictures from this album only, then recalculates the date range.
				// CurrentAlbum must be set.
				CurrentAlbum.RemovePictures(_selections);
				UpdateDateRange();
			}
		}

		/// <summary>
		///   Determines if the remove from album command can be executed
		/// </summary>
		/// <param name="arg">Optional arg</param>
		private bool CanRemoveFromAlbumCommand(object arg)
		{
            return _selections.HasPicturesSelected();
		}

		/// <summary>
		///   Handler for DeleteCommand
		/// </summary>
		/// <param name="arg">Optional arg</param>
		private void OnDeleteCommand(object arg)
		{
			if(_selections != null)
			{
				// Confirmation is always asked because bConfirmOption is fixed to true. The alert
				// view model is resolved from the container on each delete.
				bool bConfirmOption = true;
				bool bIsConfirmed = true;

				if(bConfirmOption)
				{
					bIsConfirmed = true;

					IAlertViewModel alert = _container.Resolve<IAlertViewModel>();
					alert.MyContext = MyContext;
					alert.AlertButtons = AlertButton.YesNo;
					alert.Caption = Resources.DeleteCaption;
					alert.Message = string.Format(Resources.DeletePictureMessage, _selections.Count > 1 ? Resources.MultiplePictures : Resources.SinglePicture);
					alert.ShowAlert();
					// The answer is read right after ShowAlert returns, and a No answer leaves
					// everything unchanged.
					bIsConfirmed = alert.SelectResult;
				}

				if(bIsConfirmed)
				{
					// A copy of the selection is passed, so later changes to the selection
					// collection do not alter the list being deleted.
					_libraryProvider.DeletePictures(MyContext, _selections.ToList());
				}
			}
		}

		/// <summary>
		///   Determines if the delete command can be executed
		/// </summary>
		/// <param name="arg">Optional arg</param>
		private bool CanDeleteCommand(object arg)
		{
            // Disabled while any selected picture has pending operations; see IsBeingProcessed.
            return _selections.HasPicturesSelected() && !IsBeingProcessed();
		}

		/// <summary>
		///   Handler for RejectCommand
		/// </summary>
		/// <param name="arg">Optional arg - a negative value approves instead of rejecting</param>
		private void OnRejectCommand(object arg)
		{
			if(_selections != null)
			{
				// Can reject or approve
				sbyte newRating = -1;

				// arg, when present, must be a boxed sbyte. A negative value approves (rating 0),
				// and anything else rejects (rating -1). Example: OnRejectPicturesEvent passes 0,
				// giving -1; OnUnRejectPicturesEvent passes -1, giving 0.
				if(arg != null && ((sbyte)arg) < 0)
				{
					newRating = 0;
				}

				foreach(IPicture pic in _selections)
				{
					pic.Rating = newRating;
				}

				if(newRating == -1)
				{
					// Only a rejection is announced. An approval just changes the ratings.
					EventAggregator.GetEvent<PicturesRejectedEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = _selections });
				}

				UpdateDateRange();
			}
		}

		/// <summary>
		///   Determines if the reject command can be executed
		/// </summary>
		/// <param name="arg">Optional arg</param>
		private bool CanRejectCommand(object arg)
		{
            return _selections.HasPicturesSelected();
		}

		/// <summary>
		///   Handler for RotateCommand
		/// </summary>
		/// <param name="arg">Optional arg</param>
		private void OnRotateCommand(object arg)
		{
			if(_selections != null)
			{
				EventAggregator.GetEvent<RotatePicturesEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = _selections });
			}
		}

		/// <summary>
		///   Determines if the rotate command can be executed
		/// </summary>
		/// <param name="arg">Optional arg</param>
		private bool CanRotateCommand(object arg)
		{
            return _selections.HasPicturesSelected();
		}

		/// <summary>
		///   Handler for GoBackCommand
		/// </summary>
		/// <param name="arg">Optional arg</param>
		private void OnGoBackCommand(object arg)
		{
			EventAggregator.GetEvent<GoBackEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext });
		}

		/// <summary>
		///   Handler for UpdateSelectionCommand
		/// </summary>
		/// <param name="selections">Optional arg</param>
		private void OnUpdateSelectionCommand(object selections)
		{
			if(selections != null)
			{
				// Listeners must be removed while SelectedPics still holds the old selection.
				// ClearIcons then resets the shared flag and rating without touching the pictures.
				ClearListeners(); 
                ClearIcons();

				// selections must be an IEnumerable of reference-type items, each an IPicture, or
				// the cast in the foreach below throws.
				IEnumerable<object> selectedItems = selections as IEnumerable<object>;
				// Requesting true has no effect while IsSelectingThumbs is true.
				ShowingActions = selectedItems.Count() > 0;

				ObservableCollection<IPicture> selectedObjs = new ObservableCollection<IPicture>();
				foreach(IPicture pic in selectedItems)
				{
					selectedObjs.Add(pic);
				}

				// A new collection replaces the old one instead of editing it, so anyone still
				// holding the previous collection keeps the old selection.
				SelectedPics = selectedObjs;

				// SetIcons derives the shared flag and rating. Listeners are then attached to the
				// new pictures so later edits refresh icons and commands.
				SetIcons();
				SetupListeners();
				UpdateSelectedDateRange();
				UpdateCommands(); 

				// Raising event on shared selection
				object context = null;
                
                if (MyContext is IWindowModel)
                {
                    context = ((IWindowModel)MyContext).CurrentContext;
                }

				// The selection is published only when this view model is the window's current
				// context. If MyContext is not an IWindowModel, context stays null and nothing is
				// sent.
				if(context != null && context == this)
				{
					EventAggregator.GetEvent<SelectedPicsChangedEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = _selections });
				}
			}
		}

		/// <summary>
		///   Handler for ShowPictureCommand
		/// </summary>
		/// <param name="arg">Optional arg</param>
		private void OnShowPictureCommand(object arg)
		{
			// Broken pictures are not opened.
			if(_currentPicture != null && !_currentPicture.IsBroken)
			{
				EventAggregator.GetEvent<ShowPictureEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = _currentPicture });
			}
		}

		/// <summary>
		///   Determines if the remove picture command can be executed
		/// </summary>
		/// <param name="arg">Optional arg</param>
		private bool CanRemovePictureCommand(object arg)
		{
            return _selections.HasPicturesSelected();
		}

		/// <summary>
		///   Handler for SharePicCommand
		/// </summary>
		/// <param name="postType">Optional arg</param>
		private void OnSharePicCommand(object postType)
		{
			ShareType shareType = ShareType.Unknown;

			// postType must be a string naming a ShareType member. Anything else leaves the picker
			// open and shares nothing.
			if(postType != null && Enum.TryParse<ShareType>((string)postType, out shareType))
			{
				ShowSharePicker = false;
				// With a selection, a copied list of those pictures is shared. Without one, the
				// whole current album is shared.
				if(_selections.HasPicturesSelected())
				{
					EventAggregator.GetEvent<SharePicsEvent>().Publish(new AlsarelUIShareEventArgs { Context = MyContext, Payload = _selections.ToList(), ShareMethod = shareType });
				}
				else
				{
					EventAggregator.GetEvent<SharePicsEvent>().Publish(new AlsarelUIShareEventArgs { Context = MyContext, Payload = _currentAlbum, ShareMethod = shareType });
				}
			}
		}

		/// <summary>
		/// Attached to CurrentPictures, so any change to that collection recomputes the album date
		/// range.
		/// </summary>
		public void Pictures_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			UpdateDateRange();
		}

		private void OnRemovePicturesEvent(AlsarelUIEventArgs eventArgs)
		{
			if(IsValidContext(eventArgs.Context))
			{
				// A null payload means the current selection, and an IList<IPicture> payload names
				// the pictures to remove. Any other payload is ignored.
				if(eventArgs.Payload == null)
				{
					OnRemoveFromAlbumCommand(null);
				}
				else
				{
					IList<IPicture> pics = eventArgs.Payload as IList<IPicture>;

					if(pics != null)
					{
						CurrentAlbum.RemovePictures(pics);
						UpdateDateRange();
					}
				}
			}
		}

		private void OnRejectPicturesEvent(AlsarelUIEventArgs eventArgs)
		{
			if(IsValidContext(eventArgs.Context) && eventArgs.Payload == this)
			{
				// Acts only when the payload is this view model instance. It passes 0, which
				// OnRejectCommand treats as a rejection (rating -1).
				OnRejectCommand((sbyte)0);
			}
		}

		private void OnUnRejectPicturesEvent(AlsarelUIEventArgs eventArgs)
		{
			if(IsValidContext(eventArgs.Context) && eventArgs.Payload == this)
			{
				// Passes -1, which OnRejectCommand treats as an approval (rating 0).
				OnRejectCommand((sbyte)-1);
			}
		}

		private void OnPictureRejectedEvent(AlsarelUIEventArgs eventArgs)
		{
			if(IsValidContext(eventArgs.Context))
			{
				IPicture pic = eventArgs.Payload as IPicture;
				if(pic != null)
				{
					// Removes the picture only if the current album contains it, then raises a
					// change notification for the nested path name.
					if(_currentAlbum.ContainsPicture(pic))
					{
						_currentAlbum.RemovePicture(pic);
						OnPropertyChanged("CurrentAlbum.Pictures");
					}
				}
			}
		}

		private void OnMoveToAlbumEvent(AlsarelUIEventArgs eventArgs)
		{
			if(IsValidContext(eventArgs.Context))
			{
				IAlbum targetAlbum = eventArgs.Payload as IAlbum;

				if(targetAlbum != null)
				{
					// ToArray takes a snapshot of the selection before the view is told to
					// unselect everything.
					AddPicsToAlbum(_selections.ToArray(), targetAlbum);
					UnSelectAll();
				}
			}
		}

		private void OnShowPictureViewEvent(AlsarelUIEventArgs eventArgs)
		{
			if(IsValidContext(eventArgs.Context))
			{
				IPicture pic = GetPictureToView();

				if(pic != null)
				{
					// The payload must be a boxed bool: true shows the picture with a filmstrip,
					// false without.
					bool showFilmstrip = (bool)eventArgs.Payload;

					if(showFilmstrip)
					{
						EventAggregator.GetEvent<ShowFilmstripPictureEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = pic });
					}
					else
					{
						EventAggregator.GetEvent<ShowNoFilmstripPictureEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = pic });
					}
				}
			}
		}

		private IPicture GetPictureToView()
		{
			// Falls back to the first picture of CurrentPictures when no picture is current, and
			// returns null when that collection is empty. CurrentPictures must be non-null.
			IPicture pic = _currentPicture;

			if(pic == null)
			{
				foreach(IPicture item in _currentPictures)
				{
					pic = item;
					break;
				}
			}

			return pic;
		}

		private void UpdateAlbumContext(AlsarelUIEventArgs eventArgs)
		{
			if(IsValidContext(eventArgs.Context))
			{
				if(eventArgs.Payload is IAlbum)
				{
					// Only IAlbum payloads switch albums. The CurrentAlbum setter does the
					// refiltering and resorting.
					CurrentAlbum = eventArgs.Payload as IAlbum;
				}
			}
		}

		private void AlbumLoadFailure(Exception ex)
		{ }

		private void AlbumLoaded(AlsarelUIEventArgs eventArgs)
		{
			if(IsValidContext(eventArgs.Context))
			{
				IAlbum loadedAlbum = eventArgs.Payload as IAlbum;
				// Refills the current album's picture collection in place with the loaded album's
				// pictures, keeping the same collection object. This requires CurrentAlbum and an
				// IAlbum payload.
				CurrentAlbum.Pictures.Clear();

				foreach(IPicture pic in loadedAlbum.Pictures)
				{
					CurrentAlbum.Pictures.Add(pic);
				}
			}
		}

        private void OnSortByRatingEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context) && eventArgs.Payload is IAlbumViewModel)
            {
                // Repeating the same sort flips the direction, and switching to rating starts
                // descending. Example: Rating/Ascending becomes Rating/Descending, and
                // CaptureDate/Ascending becomes Rating/Descending.
                if (_sortField.Equals("Rating"))
                    _sortDirection = (_sortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending);
                else
                {
                    _sortField = "Rating";
                    _sortDirection = ListSortDirection.Descending;
                }
                OnPropertyChanged("SortField");
                OnPropertyChanged("SortDirection");
                // The fields are set directly and SortOrder is written once. Going through the
                // SortField and SortDirection setters would write SortOrder twice, the first time
                // with the old direction.
                _currentAlbum.SortOrder = ModelUtilities.GetSortOrder(_sortField, _sortDirection);  
            }
        }

        private void OnSortByDateEvent(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context) && eventArgs.Payload is IAlbumViewModel)
            {
                // Switching to date starts ascending, unlike rating, which starts descending.
                if (_sortField.Equals("CaptureDate"))
                    _sortDirection = (_sortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending);
                else
                {
                    _sortField = "CaptureDate";
                    _sortDirection = ListSortDirection.Ascending;
                }
                OnPropertyChanged("SortField");
                OnPropertyChanged("SortDirection");
                _currentAlbum.SortOrder = ModelUtilities.GetSortOrder(_sortField, _sortDirection);  
            }
        }

		private void OnRefreshViewEvent(AlsarelUIEventArgs eventArgs)
		{
			if(IsValidContext(eventArgs.Context) && eventArgs.Payload != null )
			{
				((String)eventArgs.Payload).Equals(SortField, StringComparison.InvariantCultureIgnoreCase);
			}
		}

		/// <summary>
		/// Methods to support behaviors
		/// </summary>

		public void RemoveItems(object dataToMove)
		{
			// Handles only an object[] payload. Its pictures, including those of any dropped
			// albums, are removed from the current album.
			if(dataToMove is object[])
			{
				object[] pics = dataToMove as object[];
				RemovePicsFromAlbum(pics, CurrentAlbum);
			}
		}

		public bool IsSameContext(object targetContext)
		{
			// True only when the target is the very album instance shown here.
			if(targetContext is IAlbum)
			{
				IAlbum album = targetContext as IAlbum;
				return album == CurrentAlbum;
			}

			return false;
		}

		public void AddNew(object parentContext, object source, object dataToDrop, bool isMove, IDragSource ds)
		{
			if(dataToDrop is object[])
			{
				object[] pics = dataToDrop as object[];
				IList<IPicture> picList = ToPicList(pics);

				// A drop from this same view moves the pictures to the end of the album. Example:
				// 10 pictures with 3 dragged gives startIndex 7, the first of the last three
				// slots. A negative index, meaning more pictures dropped than shown, skips the
				// move.
				if(source == this)
				{
					var startIndex = CurrentPictures.Count - picList.Count;
					if(startIndex >= 0)
						_libraryProvider.MovePictures(CurrentAlbum, picList, startIndex);
				}
				else
				{
					// A drop from elsewhere adds the pictures to the album through the library
					// provider.
					AddPicsToAlbum(pics, CurrentAlbum);
				}
			}
		}

		public void Insert(object parentContext, object target, object dataToDrop, bool isMove, IDragSource ds)
		{
			if(dataToDrop is object[]
				&& target is IPicture
				&& parentContext is IAlbumViewModel)
			{
				IAlbumViewModel parent = parentContext as IAlbumViewModel;
				IPicture nextPicture = target as IPicture;
				object[] pics = dataToDrop as object[];

				// Within the same album the drop reorders. origInd starts as the target's index
				// and is reduced by the dragged pictures at or before it, so the index counts the
				// list without them. Example: target at 5 and dragged pictures at 1, 3 and 8 give
				// beforeCount 2 and index 3.
				if(CurrentAlbum == parent.CurrentAlbum)
				{
					var origInd = CurrentPictures.GetIndexOf(nextPicture);

					var items = (from x in pics
								 select new
								 {
									 item = x,
									 itemPos = CurrentPictures.GetIndexOf(x as IPicture)
								 });

					// Ordering by current position lets the loop below stop at the first dragged
					// picture after the target.
					var itemList = items.OrderBy(x => x.itemPos).ToList();

					// If the target is not in CurrentPictures, -1 is passed to MovePictures
					// unchanged.
					if(origInd != -1)
					{
						int beforeCount = 0;
						foreach(var item in itemList)
						{
							// A dragged picture at the target's own index is still counted.
							// Pictures that are not found (index -1) sort first and are counted
							// too.
							if(item.itemPos > origInd) break;
							++beforeCount;
						}

						origInd -= beforeCount;
					}

					var picList = ToPicList(pics);
					_libraryProvider.MovePictures(CurrentAlbum, picList, origInd);
				}
				else
                {
                    // For a different album, the pictures are inserted into this album before the
                    // drop target.
                    InsertPicsInAlbum(pics, nextPicture, CurrentAlbum);
				}
			}
		}

		public bool IsInsertInto(object parentContext, object dataToDrop)
		{
			// Drops coming from this same view model are not treated as insert-into, while any
			// other source is.
			if(parentContext == this)
				return false;

			return true;
		}

		/// <summary>
		/// These members give constant answers to the drop-target interface: always insert before,
		/// never a same-container drop, and no importing.
		/// </summary>
		public bool IsInsertBefore
		{
			get
			{
				return true;
			}
		}

		public bool IsSameContainerDrop()
		{
			return false;
		}

		public bool CanImportInto
		{
			get
			{
				return false;
			}
		}

		public bool IsImportInto(IDragSource ds)
		{
			return false;
		}

		public void SelectAll()
		{
			this.View.SelectAll();
		}

		public void UnSelectAll()
		{
			this.View.UnSelectAll();
		}

        /// <summary>
        /// Explicit interface implementation that forwards to the base class's MyContext.
        /// </summary>
        object IAlbumViewModel.MyContext
        {
            get { return base.MyContext; }
            set { base.MyContext = value; }
        }

		private bool IsBeingProcessed()
		{
			bool beingProcessed = false;
			
			if(_selections != null)
			{
				foreach(IPicture pic in _selections)
				{
					// Any selected picture with at least one operation status counts as being
					// processed, and the loop stops at the first one found.
					if(pic.Operations.OperationStatuses.Count > 0)
					{
						beingProcessed = true;
						break;
					}
				}
			}

			return beingProcessed;
		}

		private void SetupListeners()
		{
			// Only selected pictures are observed. ClearListeners must run on this same collection
			// before SelectedPics is replaced.
			foreach(IPicture pic in SelectedPics)
			{
				pic.PropertyChanged += pic_PropertyChanged;
			}
		}

		private void ClearListeners()
		{
			foreach(IPicture pic in SelectedPics)
			{
				pic.PropertyChanged -= pic_PropertyChanged;
			}
		}

		private void pic_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if(e.PropertyName.Equals("HasPerspectiveStack", StringComparison.InvariantCultureIgnoreCase)
				|| e.PropertyName.Equals("FlagStatus", StringComparison.InvariantCultureIgnoreCase)
				|| e.PropertyName.Equals("Rating", StringComparison.InvariantCultureIgnoreCase)
			  )
			{
				// Skipped while the shared FlagStatus or Rating is being copied to the pictures.
				// The shared value already holds the result, and the setter refreshes the commands
				// itself.
				if(!_bUpdatingSelections)
				{
                    UpdateCommands();
					SetIcons();
				}
			}
            else if (e.PropertyName.Equals("ThumbName", StringComparison.InvariantCultureIgnoreCase))
			{
                // A thumbnail name change refreshes the staging image for that picture and asks
                // the view to redraw its thumbnails.
                var picThumb = sender as IPicture;
                StagingImage.UpdateThumb(picThumb);
				View.UpdateThumbs();                
			}
		}

		/// <summary>
		///   Updates the sortable field to reflect the album sort order value
		/// </summary>
		private void UpdateSort()
		{
			// Maps the album's stored order back to field and direction. Example: RatingDescending
			// gives "Rating" and Descending. Manual keeps the previous direction, and any other
			// value leaves both fields unchanged. The notifications are raised in every case.
			switch(_currentAlbum.SortOrder)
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

				case NGPictureListSortOrder.Manual:
					_sortField = "Manual";
					break;
			}

			OnPropertyChanged("SortField");
			OnPropertyChanged("SortDirection");
		}

		/// <summary>
		///   Updates the filtered pics for the current album
		/// </summary>
		private void UpdatePictureFilter()
		{
			// Handle showing rejected
			if(ShowingRejected)
				this.CurrentPictures = _currentAlbum.Pictures;
			else
				this.CurrentPictures = _currentAlbum.FilterBy(NGPictureListFilter.Approved).Pictures;
		}

		/// <summary>
		///   Updates our selected pics date range
		/// </summary>
		private void UpdateSelectedDateRange()
		{
			if(SelectedPics != null && SelectedPics.Count > 0)
			{
				// Example: the earliest and latest CaptureDate among the selected pictures become
				// the selected start and end.
				var dateRange = from p in SelectedPics
								select p.CaptureDate;

				SelectedStartDate = dateRange.Min();
				SelectedEndDate = dateRange.Max();
			}
			else
			{
				// An empty or null selection resets both to MinValue.
				SelectedStartDate = DateTime.MinValue;
				SelectedEndDate = DateTime.MinValue;
			}
		}

		/// <summary>
		///   Updates our date range
		/// </summary>
		private void UpdateDateRange()
		{
			if(_currentPictures != null && _currentPictures.Count > 0)
			{
				var dateRange = from p in _currentPictures
								select p.CaptureDate;

				StartDate = dateRange.Min();
				EndDate = dateRange.Max();
			}
			else
			{
				// With no pictures, both become the current time, the same as the field defaults.
				StartDate = DateTime.Now;
				EndDate = DateTime.Now;
			}
		}

        private void UpdateCommands()
        {
            // Re-evaluates the can-execute state of the selection-dependent commands.
            // ImportCommand, WarningCommand and SharePickerCommand are not part of this list.
            ShowFullScreen3DCommand.RaiseCanExecuteChanged();
			CopyAdjustmentsCommand.RaiseCanExecuteChanged();
			PasteAdjustmentsCommand.RaiseCanExecuteChanged();
			FlagCommand.RaiseCanExecuteChanged();
			DeleteCommand.RaiseCanExecuteChanged();
			RemoveFromAlbumCommand.RaiseCanExecuteChanged();

			RotateCommand.RaiseCanExecuteChanged();
			RejectCommand.RaiseCanExecuteChanged();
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

			RemoveCustomDepthMapCommand.RaiseCanExecuteChanged();
			RatingsCommand.RaiseCanExecuteChanged();
			EditInPhotoshopCommand.RaiseCanExecuteChanged();
			DuplicateCommand.RaiseCanExecuteChanged();
			UpgradeCommand.RaiseCanExecuteChanged(); 
        }

		/// <summary>
		///   Handler for ApplyFilterCommand
		/// </summary>
		/// <param name="filterName">The filter name</param>
		public void ApplyFilter(string filterName)
		{
			// Applies only when pictures are selected, and passes the filter name to the library
			// provider as given.
			if(_selections.HasPicturesSelected())
			{
				_libraryProvider.ApplyFilter(filterName, _selections);
			}
		}

		private void ClearIcons()
		{
			// The previous guard value is restored instead of cleared, so a call nested inside
			// another guarded section leaves the guard on.
			bool bOld = _bClearingIcons;
			_bClearingIcons = true;
			// Resets the shared icons without writing to the pictures, because the guard is on.
			FlagStatus = false;
			Rating = 0;
			_bClearingIcons = bOld;
		}

		private void SetIcons()
		{
			bool bOld = _bClearingIcons;
			_bClearingIcons = true;

			// Rating shows the common value only if all selected pictures agree. Example: ratings
			// 3 and 3 give 3, while 3 and 5 give 0. An empty selection gives a count of 0, so
			// index 0 is never read.
			int count = SelectedPics.Select(pic => pic.Rating).Distinct().ToList().Count;

			Rating = count == 1 ? _selections[0].Rating : (sbyte)0;

			count = SelectedPics.Select(pic => pic.FlagStatus).Distinct().ToList().Count;
			// Flags follow the same rule: all flagged gives true, while all unflagged or mixed
			// gives false.
			FlagStatus = count == 1 ? _selections[0].FlagStatus : false;

			_bClearingIcons = bOld;
		}

		private void UpdateSelectedFlags()
		{
			// The guard suppresses pic_PropertyChanged's refresh while the shared flag is copied
			// to each picture.
			_bUpdatingSelections = true;

			foreach(IPicture pic in _selections)
			{
				pic.FlagStatus = _flagStatus;
			}

			_bUpdatingSelections = false;
		}

		private void UpdateSelectedRatings()
		{
			// Works the same way as UpdateSelectedFlags, but for ratings.
			_bUpdatingSelections = true;

			foreach(IPicture pic in _selections)
			{
				pic.Rating = _rating;
			}

			_bUpdatingSelections = false;
		}

		private void RemovePicsFromAlbum(object[] pics, IAlbum currentAlbum)
		{
			IList<IPicture> picList = ToPicList(pics);
			currentAlbum.RemovePictures(picList);
		}

		private void InsertPicsInAlbum(object[] pics, IPicture targetPicture, IAlbum currentAlbum)
		{
			// The dropped pictures go in before the picture they were dropped on.
			IList<IPicture> picList = ToPicList(pics);
			// The index comes from the album's full Pictures collection, not from the possibly
			// filtered CurrentPictures.
			currentAlbum.InsertPictures(currentAlbum.Pictures.GetIndexOf(targetPicture), picList);
		}

		private void AddPicsToAlbum(object[] pics, IAlbum currentAlbum)
		{
			IList<IPicture> picList = ToPicList(pics);
			// Additions go through the library provider rather than straight to the album.
			_libraryProvider.AddPictures(currentAlbum, picList);
		}

		private IList<IPicture> ToPicList(object[] pics)
		{
			IList<IPicture> picList = new List<IPicture>();

			// Flattens the dropped items: pictures are kept, albums contribute all their pictures,
			// and anything else is skipped. Example: picture A, an album with B and C, and a
			// string give A, B, C. Duplicates are not removed.
			foreach(object dataDrop in pics)
			{
				if(dataDrop is IPicture)
				{
					picList.Add(dataDrop as IPicture);
				}
				else if(dataDrop is IAlbum)
				{
					foreach(IPicture pic in (dataDrop as IAlbum).Pictures)
					{
						picList.Add(pic);
					}
				}
			}

			return picList;
		}

        public void Paste(IList<IPicture> clipPics, IAlbum sourceAlbum)
        {
            // A null or empty list does nothing.
            if (clipPics != null && clipPics.Count > 0)
            {
                // From another album or an unknown source the pictures are added, while pasting
                // into the same album duplicates each one instead.
                if (sourceAlbum == null || (sourceAlbum != _currentAlbum))
                {
                    _libraryProvider.AddPictures(CurrentAlbum, clipPics);
                }
                else
                {
                    foreach (IPicture pic in clipPics)
                    {
                        CurrentAlbum.DuplicatePicture(pic);
                    }
                }
            }
        }
	}
}
