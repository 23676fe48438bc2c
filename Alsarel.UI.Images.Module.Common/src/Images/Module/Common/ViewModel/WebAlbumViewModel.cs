#region Namespaces

using Alsarel.UI.Common;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Data;

#endregion //Namespaces

namespace Alsarel.UI.Images.Module.Common.ViewModel
{   
    using Alsarel.Resources.Common.Properties;
    /// <summary>
    /// Displays picture or album's details.
    /// </summary>
    public class WebAlbumViewModel : ViewModelBase, IWebAlbumViewModel
    {
        #region member vars

        /// <summary>
        /// Both injected fields are kept but never read in this class.
        /// </summary>
        private ILibraryProvider _libraryProvider;
        private IUnityContainer _container;

        // properties
        private IWebAlbum _currentWebAlbum;
        /// <summary>
        /// Starts empty rather than null so the first title assignment always raises a change
        /// notification.
        /// </summary>
        private string _albumName = string.Empty;
        private bool _albumNameChanging;
        private IWebPicture _currentPicture;
        /// <summary>
        /// Holds the picture whose overlay menu was opened; it is set only through
        /// UpdateMenuContext and is independent of CurrentPicture.
        /// </summary>
        private IWebPicture _menuContext;
        private ObservableCollection<IWebPicture> _selections;
        private IAppModel _appModel;

        /// <summary>
        /// Must be a property name on IWebPicture, because the collection view sorts by reflection
        /// on this string; an unknown name leaves the items unsorted.
        /// </summary>
        private string _sortField = "UploadedDate";
        private ICollectionView _sortedPictures;
        private ListSortDirection _sortDirection;

        #endregion //member vars

        #region Constructor(s)

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="eventAggr"></param>
        /// <param name="regMgr"></param>
        /// <param name="container"></param>
        /// <param name="view"></param>
        /// <param name="libraryProvider"></param>
        /// <param name="appModel"></param>
        public WebAlbumViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IUnityContainer container, IWebAlbumView view, ILibraryProvider libraryProvider, IAppModel appModel)
            : base(eventAggr, regMgr)
        {
            _container = container;
            _libraryProvider = libraryProvider;
            _appModel = appModel;

            // The Value strings must match the property names used by SortDescription, and
            // SortField must hold one of them for the drop down to show a selection.
            SortableFields = new ObservableCollection<SortableField>();
            SortableFields.Add(new SortableField() { Name = Resources.ByUploadedDateSort, Value = "UploadedDate" });
            SortableFields.Add(new SortableField() { Name = Resources.ByViewsCountSort, Value = "ViewsCount" });
            SortableFields.Add(new SortableField() { Name = Resources.ByLikesCountSort, Value = "LikesCount" });

            // Restoring the saved sort runs SetSort before any album is loaded, so only the app
            // model is written back; the view is sorted later when CurrentWebAlbum is set.
            bool sortAscending = _appModel.WebAlbumsSortAscending;
            SortField = _appModel.WebAlbumsSortField;
            // The field's default value is Ascending, so restoring an ascending preference leaves
            // it unchanged and skips SetSort.
            SortDirection = sortAscending ? ListSortDirection.Ascending : ListSortDirection.Descending;

            // wire up the view
            this.View = view;
            // The view keeps a reference back to this view model, so the two objects share a
            // lifetime.
            this.View.ViewModel = this; // wire up the view's viewmodel back to this viewmodel

            // create navigation commands
            GoBackCommand = new AppCommand<object>(OnGoBackCommand);
            // The command parameter is expected to be the grid's selected items as an IEnumerable
            // of pictures.
            UpdateSelectionCommand = new AppCommand<object>(OnUpdateSelectionCommand);
            RemoveFromAlbumCommand = new AppCommand<object>(OnRemoveFromAlbumCommand);
            OpenPictureCommand = new AppCommand<object>(OnShowPictureCommand);
            ToggleSortDirectionCommand = new AppCommand<object>(OnToggleSortDirectionCommand);
        }

        #endregion //Constructor(s)

        #region Properties

        /// <summary>
        /// The view attached to this view model.
        /// </summary>
        public IWebAlbumView View { get; set; }

        /// <summary>
        /// Fields available in the sort drop down.
        /// </summary>
        public ObservableCollection<SortableField> SortableFields { get; set; }

        /// <summary>
        /// Gets or sets the Chosen Web Album.
        /// </summary>
        public IWebAlbum CurrentWebAlbum
        {
            get { return _currentWebAlbum; }
            set
            {
                // Setting the same album again does nothing, so its sort is not reapplied.
                if (_currentWebAlbum != value)
                {
                    _currentWebAlbum = value;
                    OnPropertyChanged("CurrentWebAlbum");

                    // Setting null clears the album but keeps the previous name and sorted view.
                    if (_currentWebAlbum != null)
                    {
                        AlbumName = _currentWebAlbum.Title;
                        // GetDefaultView returns the shared default view for that collection, so
                        // the sort applied here also affects other bindings that use the same
                        // collection's default view.
                        SortedPictures = CollectionViewSource.GetDefaultView(_currentWebAlbum.WebPictures);
                        // Runs after SortedPictures is replaced, because SetSort only touches the
                        // view when it is present.
                        SetSort();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the Current Picture.
        /// </summary>
        public IWebPicture CurrentPicture
        {
            get { return _currentPicture; }
            set
            {
                if (_currentPicture != value)
                {
                    _currentPicture = value;
                    OnPropertyChanged("CurrentPicture");
                }
            }
        }

        /// <summary>
        /// current album selections
        /// </summary>
        public ObservableCollection<IWebPicture> SelectedPics
        {
            get { return _selections; }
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
        /// The observable collection used by Picture Gridlist
        /// </summary>
        public ICollectionView SortedPictures
        {
            get { return _sortedPictures; }
            set
            {
                if (_sortedPictures != value)
                {
                    _sortedPictures = value;
                    OnPropertyChanged("SortedPictures");
                }
            }
        }


        /// <summary>
        /// Property for sort field drop down
        /// </summary>
        public string SortField
        {
            get { return _sortField; }
            set
            {
                if (_sortField != value)
                {
                    _sortField = value;
                    OnPropertyChanged("SortField");
                    // Reapplies the sort at once and saves the new field as the preference.
                    SetSort();
                }
            }
        }

        /// <summary>
        /// Property for sort direction radio buttons
        /// </summary>
        public ListSortDirection SortDirection
        {
            get { return _sortDirection; }
            set
            {
                if (_sortDirection != value)
                {
                    _sortDirection = value;
                    OnPropertyChanged("SortDirection");
                    // Toggling the direction both re-sorts the pictures and saves the direction.
                    SetSort();
                }
            }
        }

        /// <summary>
        /// AlbumName property.
        /// </summary>
        public string AlbumName
        {
            get { return _albumName; }
            set
            {
          
                // AlbumName changes only the displayed name; CurrentWebAlbum.Title is written when
                // renaming ends.
                if (_albumName != value)
                {
                    _albumName = value;
                    OnPropertyChanged("AlbumName");
                }
            }
        }

        /// <summary>
        /// Flag to alert us that renaming is changing.
        /// </summary>
        public bool AlbumNameChanging
        {
            get { return _albumNameChanging; }
            set
            {
                if (_albumNameChanging != value)
                {
                    _albumNameChanging = value;
                    OnPropertyChanged("AlbumNameChanging");

                    // when we are finished changing, set the AlbumName for the database to use
                    if (!_albumNameChanging)
                    {
                        // Assumes an album is loaded when renaming ends; with none, this throws.
                        CurrentWebAlbum.Title = _albumName;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the MenuContext, which is the Picture that was selected to open the overlay menu.
        /// </summary>
        public IWebPicture MenuContext
        {
            get { return _menuContext; }
            set
            {
                if (_menuContext != value)
                {
                    _menuContext = value;
                    OnPropertyChanged("MenuContext");
                }
            }
        }

        #endregion //Properties

        #region Exposed Commands

        public AppCommand<object> GoBackCommand { get; set; }
        public AppCommand<object> UpdateSelectionCommand { get; set; }
        public AppCommand<object> RemoveFromAlbumCommand { get; set; }
        public AppCommand<object> OpenPictureCommand { get; set; }
        public AppCommand<object> ToggleSortDirectionCommand { get; set; }

        #endregion //Exposed Commands

        #region Exposed Methods

        /// <summary>
        /// Update the MenuContext, which is the Picture that was selected to open the overlay menu.
        /// </summary>
        /// <param name="menuContext"></param>
        public void UpdateMenuContext(IWebPicture menuContext)
        {
            MenuContext = menuContext;
        }

        #endregion //Exposed Methods

        #region Helpers

        /// <summary>
        /// Applies the current sort to the live view and stores it in the app model.
        /// </summary>
        private void SetSort()
        {
            // The view is null until an album is set, so only the preference is stored in that
            // case.
            if (SortedPictures != null)
            {
                // Clearing first keeps exactly one sort description, so switching fields never
                // stacks keys.
                SortedPictures.SortDescriptions.Clear();
                SortedPictures.SortDescriptions.Add(new SortDescription(SortField, SortDirection));
            }

            // Saving happens even without an album, so the constructor writes the loaded
            // preference straight back.
            _appModel.WebAlbumsSortField = SortField;
            _appModel.WebAlbumsSortAscending = SortDirection == ListSortDirection.Ascending;
        }

        #endregion //Helpers

        #region EventHandlers

        /// <summary>
        /// Handler for going back to previous location in app
        /// </summary>
        private void OnGoBackCommand(object arg)
        {
            // MyContext lets the receiver of the event tell which window's navigation to reverse.
            this.EventAggregator.GetEvent<GoBackEvent>().Publish(new AlsarelUIEventArgs() { Context = this.MyContext });
        }

        /// <summary>
        /// Handler for updating selections when gridlist changes
        /// </summary>
        private void OnUpdateSelectionCommand(object selections)
        {
            // A null argument keeps the previous selection; an empty list clears it.
            if (selections != null)
            {
                // If the argument is not an IEnumerable of objects, the cast gives null and the
                // loop throws; an item that is not an IWebPicture throws an invalid cast.
                IEnumerable<object> toBeSelected = selections as System.Collections.Generic.IEnumerable<object>;
                ObservableCollection<IWebPicture> newSelect = new ObservableCollection<IWebPicture>();
                foreach (IWebPicture currSel in toBeSelected)
                {
                    newSelect.Add(currSel);
                }
                // A new collection is assigned, so bindings to SelectedPics get a change
                // notification instead of watching item changes.
                SelectedPics = newSelect;
            }
        }

        /// <summary>
        /// Handler for removing selected web pictures from web album
        /// </summary>
        private void OnRemoveFromAlbumCommand(object arg)
        {
            // Removing with no selection does nothing; with a selection it assumes an album is
            // loaded.
            if (SelectedPics != null && SelectedPics.Count > 0)
            {
                CurrentWebAlbum.RemoveWebPictures(SelectedPics);
            }
        }

        /// <summary>
        /// Handler for opening web picture URL in the browser 
        /// </summary>
        /// <param name="arg"></param>
        private void OnShowPictureCommand(object arg)
        {
            if (this.CurrentPicture != null)
            {
                // Hands the URL to the shell, which opens it in the default browser; an empty or
                // invalid URL makes Process.Start throw.
                Process.Start(new ProcessStartInfo(CurrentPicture.WebPictureUrl));
            }
        }

        /// <summary>
        /// Handler for toggling Sort Direction 
        /// </summary>
        /// <param name="arg"></param>
        private void OnToggleSortDirectionCommand(object arg)
        {
            // Goes through the setter, so toggling also re-sorts and saves the preference.
            SortDirection = SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
        }


        #endregion //EventHandlers

        #region IWebAlbumViewModel implementation

        /// <summary>
        /// Explicit implementation exposes the base class's context through the interface.
        /// </summary>
        object IWebAlbumViewModel.MyContext
        {
            get { return MyContext; }
            set { MyContext = value; }
        }

        #endregion //IWebAlbumViewModel implementation
    }

}
