/*
 * Keeps the library panel's single selection across albums, web albums, camera devices and three
 * library lists, and announces each user pick through the Prism event aggregator so other modules
 * can show it. Each selection setter stores the value, raises change notification, then calls
 * ClearSelections to null the other five, so after a pick only one selection is non-null. Handlers
 * for incoming events, filtered by IsValidContext, write the backing fields directly and only
 * raise notification, so they never republish what they received. View commands route album
 * creation, deletion, renaming, sharing and device ejection to the library provider resolved from
 * the Unity container, the shell's current library or the application model. As a drop target it
 * flattens dropped arrays of pictures and albums into picture lists added to an existing or newly
 * created album.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Images.Module.Common;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.UI.Images.Provider.Common.Events;
using Alsarel.UI.ModePanel.Module.Common.View;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;

namespace Alsarel.UI.ModePanel.Module.Common.ViewModel
{
    using Alsarel.Resources.Common.Properties;
    public class LibraryViewModel : ViewModelBase, ILibraryViewModel, IDropTarget
    {
        private ObservableCollection<IAlbum> _albums = new ObservableCollection<IAlbum>();
        /// <summary>
        /// Backing field for CurrentAlbum; event handlers write it directly to change the selection
        /// without publishing ShowAlbumEvent again.
        /// </summary>
        private IAlbum _currentAlbum;
        private IWebAlbum _currentWebAlbum;
        ///Reference to container
        private IUnityContainer _container;
        /// <summary>
        /// Backing field for CurrentDevice; like the album field, it is written directly by
        /// UpdateSelections so the bound view updates without a new ShowDeviceEvent.
        /// </summary>
        private IUsbCamera _currentDevice;
        /// <summary>
        /// Backing field for CurrentNonFilteredLibrary; holds whatever the view binds, usually a
        /// ListBoxItem whose Tag names the library.
        /// </summary>
        private object _currentLibrary;
        private object _currentFilteredLibrary;
        private IAppModel _appModel;
        /// <summary>
        /// Holds either a ListBoxItem from the view or a plain library name string, such as the
        /// first entry of Libraries set at construction and after an eject.
        /// </summary>
        private object _currentAlbumLibrary;
        private bool _albumNameChanging;
        private bool _webAlbumNameChanging;
        private ObservableCollection<string> _libraries = new ObservableCollection<string>();
        #region ILibraryViewModel Members

        /// <summary>
        /// All command properties are assigned once in the constructor, each wrapping one private
        /// handler below.
        /// </summary>
        public AppCommand<object> EjectCommand { get; set; }
        public AppCommand<object> AddNewAlbumCommand { get; set; }
        public AppCommand<object> DeleteAlbumCommand { get; set; }
        public AppCommand<object> RenameAlbumCommand { get; set; }
        public AppCommand<object> DuplicateAlbumCommand { get; set; }
        public AppCommand<object> OpenAlbumWindowCommand { get; set; }
        public AppCommand<object> PostAlbumCommand { get; set; }
        public AppCommand<object> ControlLoadedCommand { get; set; }
        public AppCommand<object> DeleteWebAlbumCommand { get; set; }
        public AppCommand<object> RenameWebAlbumCommand { get; set; }
        public AppCommand<object> OpenWebAlbumCommand { get; set; }
        
        /// <summary>
        /// View reference
        /// </summary>
        public ILibraryView View { get; set;}
        /// <summary>
        /// Gets or sets the current album.
        /// </summary>
        /// <value>The current album.</value>
        public IAlbum CurrentAlbum
        {
            get
            {
                return _currentAlbum;
            }
            set
            {
                // Reference comparison: assigning the album that is already selected does nothing,
                // so it neither republishes nor clears other selections.
                if (_currentAlbum != value)
                {
                    _currentAlbum = value;
                    OnPropertyChanged("CurrentAlbum");
                    
                    // Assigning null, as ClearSelections does, only notifies; skipping the rest
                    // here is what keeps ClearSelections from recursing through the other setters.
                    if (_currentAlbum != null)
                    {
                        // Runs after the field is stored so the kept property is excluded; then
                        // the view shows the album and ShowAlbumEvent goes out with the shell
                        // context as sender.
                        ClearSelections("CurrentAlbum");                    
                        View.ShowAlbum(_currentAlbum);
                        EventAggregator.GetEvent<ShowAlbumEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = _currentAlbum });
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the current web album.
        /// </summary>
        /// <value>The current web album.</value>
        public IWebAlbum CurrentWebAlbum
        {
            get
            {
                return _currentWebAlbum;
            }
            set
            {
                if (_currentWebAlbum != value)
                {
                    _currentWebAlbum = value;
                    OnPropertyChanged("CurrentWebAlbum");

                    // Same pattern as CurrentAlbum: a non-null web album clears the other
                    // selections and is published, while null only notifies.
                    if (_currentWebAlbum != null)
                    {
                        ClearSelections("CurrentWebAlbum");                    
                        EventAggregator.GetEvent<ShowWebAlbumEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = _currentWebAlbum });
                    }                    
                }
            }
        }
        /// <summary>
        /// Gets or sets the current device.
        /// </summary>
        /// <value>The current device.</value>
        public IUsbCamera CurrentDevice
        {
            get
            {
                return _currentDevice;
            }
            set
            {
                if (_currentDevice != value)
                {
                    _currentDevice = value;
                    OnPropertyChanged("CurrentDevice");
                    // A non-null device clears the other five selections and publishes
                    // ShowDeviceEvent carrying the device.
                    if (_currentDevice != null)
                    {
                        ClearSelections("CurrentDevice");                    
                        EventAggregator.GetEvent<ShowDeviceEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = _currentDevice });
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the current library.
        /// </summary>
        /// <value>The current library.</value>
        public object CurrentNonFilteredLibrary
        {
            get
            {
                return _currentLibrary;
            }
            set
            {
                // Selections are compared by reference, so reselecting the same ListBoxItem
                // instance does nothing.
                if (_currentLibrary != value)
                {
                    _currentLibrary = value;
                    OnPropertyChanged("CurrentNonFilteredLibrary");
                    if (_currentLibrary != null)
                    {
                        ClearSelections("CurrentNonFilteredLibrary");
                        // The Tag of the selected ListBoxItem, turned into text, is the library
                        // key published; any other non-null object still clears the other
                        // selections but publishes nothing.
                        ListBoxItem item = _currentLibrary as ListBoxItem;

                        if (item != null)
                        {
                            EventAggregator.GetEvent<ShowPictureLibraryEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = item.Tag.ToString() });
                        }                        
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the current album library.
        /// </summary>
        /// <value>The current album library.</value>
        public object CurrentAlbumFilteredLibrary
        {
            get
            {
                return _currentAlbumLibrary;
            }
            set
            {
                if (_currentAlbumLibrary != value)
                {
                    _currentAlbumLibrary = value;
                    OnPropertyChanged("CurrentAlbumFilteredLibrary");
                    if (_currentAlbumLibrary != null)
                    {
                        ClearSelections("CurrentAlbumFilteredLibrary");
                        // Two kinds of value are accepted: a ListBoxItem from the view publishes
                        // its Tag text, and a bare string is published as is; other objects only
                        // clear the others.
                        ListBoxItem item = _currentAlbumLibrary as ListBoxItem;

                        if (item != null)
                        {
                            EventAggregator.GetEvent<ShowPictureLibraryEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = item.Tag.ToString() });
                        }
                        else if (_currentAlbumLibrary is string)
                        {
                            // A fixed library name, as set after an eject, is itself the key.
                            EventAggregator.GetEvent<ShowPictureLibraryEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = _currentAlbumLibrary });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Also set directly through _appModel by the constructor, which bypasses this setter's
        /// notification.
        /// </summary>
        public IAppModel ApplicationModel { get{return _appModel;}
            set
            {
                if (_appModel != value)
                {
                    _appModel = value;
                    OnPropertyChanged("ApplicationModel");
                }
            }
        }

        /// <summary>
        /// Static list of libraries
        /// </summary>
        public ObservableCollection<string> Libraries
        {
            get
            {
                return _libraries;
            }
            set
            {
                if (_libraries != value)
                {
                    _libraries = value;
                    OnPropertyChanged("Libraries");
                }
            }
        }

        /// <summary>
        /// Must run before the constructor reads _libraries[0]; the order of names matters because
        /// index 0 is the default album-filtered selection at startup and after an eject.
        /// </summary>
        private void Init()
        {
            _libraries.Add("Events");
            _libraries.Add("Pictures");
            _libraries.Add("Last Import");
            _libraries.Add("Flagged");
            _libraries.Add("Rejected");
            
            // _filteredLibraries is declared further down with an initializer, but field
            // initializers run before any constructor body, so it is already a collection here.
            _filteredLibraries.Add("All Shared");
            _filteredLibraries.Add("Facebook");
            _filteredLibraries.Add("Twitter");
        }

        
        public object CurrentFilteredLibrary
        {
            get
            {
                return _currentFilteredLibrary;
            }
            set
            {
                if (_currentFilteredLibrary != value)
                {
                    _currentFilteredLibrary = value;
                    OnPropertyChanged("CurrentFilteredLibrary");
                    if (_currentFilteredLibrary != null)
                    {
                        ClearSelections("CurrentFilteredLibrary");
                        // Same rule as the non-filtered list: only a ListBoxItem publishes its Tag
                        // text as the library key.
                        ListBoxItem item = _currentFilteredLibrary as ListBoxItem;

                        if (item != null)
                        {
                            EventAggregator.GetEvent<ShowPictureLibraryEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = item.Tag.ToString() });
                        }                        
                    }
                }
            }
        }
        private ObservableCollection<string> _filteredLibraries = new ObservableCollection<string>();

        public ObservableCollection<string> FilteredLibraries
        {
            get{ return _filteredLibraries;}
            set
            {
                if (_filteredLibraries != value)
                {
                    _filteredLibraries = value;
                    OnPropertyChanged("FilteredLibraries");
                }
            }
        }

        /// <summary>
        /// Bound to the album name editor; only the change back to false, when an edit ends, does
        /// extra work.
        /// </summary>
        public bool AlbumNameChanging
        {
            get
            {
                return _albumNameChanging;
            }
            set
            {
                if (_albumNameChanging != value)
                {
                    _albumNameChanging = value;
                    OnPropertyChanged("AlbumNameChanging");
                    // On leaving edit mode, MyContext is taken as the window model and its current
                    // library plus the current album are passed to ModelExtensions.GetUniqueName.
                    if (!_albumNameChanging)
                    {
                        IWindowModel window = MyContext as IWindowModel;
                        ModelExtensions.GetUniqueName(window.CurrentLibrary, _currentAlbum);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike AlbumNameChanging, ending a web album edit only raises notification.
        /// </summary>
        public bool WebAlbumNameChanging
        {
            get
            {
                return _webAlbumNameChanging;
            }
            set
            {
                if (_webAlbumNameChanging != value)
                {
                    _webAlbumNameChanging = value;
                    OnPropertyChanged("WebAlbumNameChanging");
                }
            }
        }
        #endregion

        /// <summary>
        /// Names are matched case-insensitively against the six selection property names. Each
        /// other property is set to null through its setter, so bindings are told, and the null
        /// branch in every setter publishes nothing and does not call back here. Example:
        /// ClearSelections("CurrentDevice") nulls the album, web album and all three library
        /// selections and leaves the device. A name matching none of the six clears all of them.
        /// </summary>
        private void ClearSelections(string selectionNotToClear)
        {
            if (!(selectionNotToClear.Equals("CurrentAlbum", StringComparison.InvariantCultureIgnoreCase)))
            {
                CurrentAlbum = null;
            }
            if (!(selectionNotToClear.Equals("CurrentWebAlbum", StringComparison.InvariantCultureIgnoreCase)))
            {
                CurrentWebAlbum = null;
            }
            if (!(selectionNotToClear.Equals("CurrentDevice", StringComparison.InvariantCultureIgnoreCase)))
            {
                CurrentDevice = null;
            }
            if (!(selectionNotToClear.Equals("CurrentNonFilteredLibrary", StringComparison.InvariantCultureIgnoreCase)))
            {
                CurrentNonFilteredLibrary = null;
            }
            if (!(selectionNotToClear.Equals("CurrentFilteredLibrary", StringComparison.InvariantCultureIgnoreCase)))
            {
                CurrentFilteredLibrary = null;
            }
            if (!(selectionNotToClear.Equals("CurrentAlbumFilteredLibrary", StringComparison.InvariantCultureIgnoreCase)))
            {
                CurrentAlbumFilteredLibrary = null;
            }
            
        }

        
        /// <summary>
        /// Initializes a new instance of the <see cref="LibraryViewModel" /> class.
        /// </summary>
        /// <param name="eventAggr">The event aggregator.</param>
        /// <param name="regMgr">The reg MGR.</param>
        public LibraryViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IUnityContainer container, ILibraryView view, IAppModel appModel)
            : base(eventAggr,regMgr)
        {
            // Init fills the name lists first because the selection below indexes _libraries.
            Init();            
            _appModel = appModel;
            _container = container;                        
            View = view;
            // The view receives this instance as its view model before any selection is made,
            // since the selection setters call into the view.
            View.ViewModel = this;            
            //hardcoded, there is no All
            CurrentAlbumFilteredLibrary = _libraries[0];                     
            // Commands are built after the default selection is made, so that setter runs before
            // any command exists.
            EjectCommand = new AppCommand<object>(OnEjectCommand);            
            AddNewAlbumCommand = new AppCommand<object>(OnNewAlbumCommand);
            DeleteAlbumCommand = new AppCommand<object>(OnDeleteAlbumCommand);
            RenameAlbumCommand = new AppCommand<object>(OnRenameAlbumCommand);
            DuplicateAlbumCommand = new AppCommand<object>(OnDuplicateAlbumCommand);
            OpenAlbumWindowCommand = new AppCommand<object>(OnOpenAlbumWindowCommand);
            PostAlbumCommand = new AppCommand<object>(OnPostAlbumCommand);
            ControlLoadedCommand = new AppCommand<object>(OnControlLoadedCommand);
            DeleteWebAlbumCommand = new AppCommand<object>(OnDeleteWebAlbumCommand);
            RenameWebAlbumCommand = new AppCommand<object>(OnRenameWebAlbumCommand);
            OpenWebAlbumCommand = new AppCommand<object>(OnOpenWebAlbumCommand);
            
            // Every handler runs on the UI thread because it updates bound properties and the
            // view; the false argument asks Prism to hold only a weak reference, so these
            // subscriptions do not keep this view model alive.
            EventAggregator.GetEvent<AlbumsLoadedEvent>().Subscribe(AlbumsLoaded, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<AlbumsLoadFailureEvent>().Subscribe(AlbumsLoadFailure, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<AlbumRemovedEvent>().Subscribe(AlbumDeleted, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<SwitchFromDeviceEvent>().Subscribe(SwitchFromDevice, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<SwitchToDeviceEvent>().Subscribe(SwitchToDevice, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<SwitchToAlbumEvent>().Subscribe(SwitchToAlbum, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ShowAlbumEvent>().Subscribe(ShowAlbum, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<ShowWebAlbumEvent>().Subscribe(ShowWebAlbum, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<UpdateLibrarySelectionEvent>().Subscribe(UpdateSelections, ThreadOption.UIThread, false);
            EventAggregator.GetEvent<SwitchFromWebAlbumEvent>().Subscribe(SwitchFromWebAlbum, ThreadOption.UIThread, false);
        }

        public void UploadNewWebAlbum(object draggedItem)
        {
        }
        
        /// <summary>
        /// Tries to get the current library from the parent context, since this the parent context should always be a shell, anything
        /// bsides null is wrong
        /// </summary>
        /// <returns></returns>
        private ILibrary GetContextCurrentLibrary()
        {
            // Returns null when the context is not a shell; each caller then skips its work.
            IShellViewModel myContext = MyContext as IShellViewModel;
            if (myContext != null)
            {
                return myContext.CurrentLibrary;
            }

            return null;
        }

        private void AddPicsToWebAlbum(object[] pics, IWebAlbum targetAlbum)
        {
        }

        /// <summary>
        /// Does add work after finding currentlibrary
        /// </summary>
        /// <param name="pics"></param>        
        private void AddPicsToAlbum(object[] pics, IAlbum newAlbum)
        {
            // The dropped objects are flattened first; the provider is resolved from the container
            // on each call and does the actual adding.
            IList<IPicture> picturesToAdd = GetPicturesToAdd(pics);
            ILibraryProvider provider = _container.Resolve<ILibraryProvider>();            
            provider.AddPictures(newAlbum, picturesToAdd);
        }

        /// <summary>
        /// Order is preserved and duplicates are kept. Example: [picture A, album holding B and C,
        /// a string] gives [A, B, C]; objects that are neither pictures nor albums are dropped, and
        /// an album contributes only its own Pictures.
        /// </summary>
        private IList<IPicture> GetPicturesToAdd(object[] pics)
        {
            IList<IPicture> picsToAdd = new List<IPicture>();
            foreach (object pic in pics)
            {
                if (pic is IPicture)
                {
                    picsToAdd.Add(pic as IPicture);
                }
                else if (pic is IAlbum)
                {
                    foreach (IPicture contained in (pic as IAlbum).Pictures)
                    {
                        picsToAdd.Add(contained);
                    }
                }
            }

            return picsToAdd;
        }

        #region ILibraryViewModel Members

        private void OnDeleteWebAlbumCommand(object arg)
        {            
        }

        private void OnOpenWebAlbumCommand(object arg)
        {
            // Does nothing without a selected web album; otherwise a process is started from the
            // album's WebAlbumUrl.
            if (_currentWebAlbum != null)
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(_currentWebAlbum.WebAlbumUrl));
            }
        }

        private void OnRenameWebAlbumCommand(object arg)
        {
            // The view runs the rename; the name edit is reported back through
            // WebAlbumNameChanging.
            if (_currentWebAlbum != null)
            {
                View.InitiateWebAlbumRename(_currentWebAlbum);
            }
        }

        /// <summary>
        /// Runs when the view's control loads and consumes the application model's StartupView
        /// once.
        /// </summary>
        private void OnControlLoadedCommand(object arg)
        {
            //check to see if the app thinks we are on a different view
            if (_appModel.StartupView != null)
            {                
                // Only a camera is acted on, and through the setter, so ShowDeviceEvent is
                // published; any other startup view is discarded. Clearing StartupView keeps later
                // loads from repeating this.
                if (_appModel.StartupView is IUsbCamera)
                {
                    CurrentDevice = _appModel.StartupView as IUsbCamera;                    
                }
                //reset
                _appModel.StartupView = null;
            }
        }

        private void OnRenameAlbumCommand(object arg)
        {
            // Rename needs a selected album; the view starts the edit, and AlbumNameChanging
            // reports when it ends.
            if (_currentAlbum != null)
            {
               View.InitiateRename(_currentAlbum);
            }
        }

        private void OnDuplicateAlbumCommand(object arg)
        {
        }
        private void OnOpenAlbumWindowCommand(object arg)
        {
            // Other modules open the window on receiving OpenAlbumWindowEvent; the payload is the
            // selected album and nothing is sent without one.
            if (_currentAlbum != null)
            {
                EventAggregator.GetEvent<OpenAlbumWindowEvent>().Publish
                    (
                        new AlsarelUIEventArgs { Context = MyContext, Payload = _currentAlbum }
                    );
            }
        }

        /// <summary>
        /// The command parameter is expected to be null or a string naming a ShareType member;
        /// null, an unparsable name or no selected album means nothing is published.
        /// </summary>
        private void OnPostAlbumCommand(object postType)
        {
            ShareType share = ShareType.Unknown;
            //check to see if we have a valid type
            if ((postType != null) &&
                (Enum.TryParse<ShareType>((string)postType, out share)))
            {
                if (_currentAlbum != null)
                {
                    EventAggregator.GetEvent<SharePicsEvent>().Publish
                        (
                            new AlsarelUIShareEventArgs { Context = MyContext, Payload = _currentAlbum, ShareMethod = share }
                        );
                }
            }
        }

        /// <summary>
        /// A null argument is the interactive path: a yes/no alert is resolved from the container,
        /// shown, and its SelectResult decides whether deletion goes on. Any non-null argument
        /// skips the prompt and deletes directly.
        /// </summary>
        private void OnDeleteAlbumCommand(object arg)
        {            
            if (_currentAlbum != null)
            {
                bool proceed = true;
                if (arg == null)
                {
                    bool showPrompt = true;
                    if (showPrompt)
                    {
                        IAlertViewModel alert = _container.Resolve<IAlertViewModel>();
                        alert.MyContext = MyContext;
                        alert.AlertButtons = AlertButton.YesNo;
                        alert.Caption = Resources.DeleteCaption;
                        alert.Message = string.Format(Resources.DeleteAlbumMessage, Resources.SingleAlbum);
                        alert.ShowAlert();
                        proceed = alert.SelectResult;
                    }
                }
                if (proceed)
                {
                    // The album is wrapped in a one-item collection because the provider removes
                    // albums in batches from the shell's current library.
                    ILibraryProvider provider = _container.Resolve<ILibraryProvider>();
                    IShellViewModel shell = MyContext as IShellViewModel;
                    ObservableCollection<IAlbum> deleteColl = new ObservableCollection<IAlbum>();
                    deleteColl.Add(_currentAlbum);
                    provider.RemoveAlbums(shell.CurrentLibrary, deleteColl);
                    // Selection moves to all albums so the view no longer points at the removed
                    // album.
                    View.SelectAllAlbums();
                }
            }
                
        }
        /// <summary>
        /// Handles the NewAlbumCommand event. Adds an album to the list of albums in the current library
        /// </summary>
        /// <param name="param">The param.</param>
        private void OnNewAlbumCommand(object param)
        {            
            //For the sake of future proofing that he is going to allow saving to other libraries lets get the current library first.
            //Currently that library will always be the filtered library
            ILibrary library = GetContextCurrentLibrary();
            if (library != null)
            {
                // The library picks a name based on the default resource name that no album there
                // uses yet; assigning CurrentAlbum then selects, shows and publishes the new
                // album.
                string newAlbumName = library.GetUniqueAlbumName(Resources.DefaultNewAlbumName);                
                IAlbum newAlbum = library.CreateAlbum(newAlbumName);
                CurrentAlbum = newAlbum;                
            }
        }

        /// <summary>
        /// Handles the EjectCommand event.
        /// Removes the device from the list of albums, and sets the filtered library to back to Library.
        /// The view binding should cause the view to degrade, like the whole library view should fade out.
        /// </summary>
        /// <param name="device">The param.</param>
        private void OnEjectCommand(object device)
        {
            // Reference comparison against the selected device; only if the ejected device was
            // selected does the panel fall back to the first library name, which publishes
            // ShowPictureLibraryEvent through the string branch.
            if (CurrentDevice == device)
            {
                //if this was the selected item, send the All Albums selection
                CurrentDevice = null;
                CurrentAlbumFilteredLibrary = _libraries[0];
            }

            // The device is removed whether or not it was selected. Example: with two devices,
            // ejecting one leaves Count 1 and DevicesConnected true; ejecting the last sets it
            // false.
            _appModel.Devices.Remove(device as IUsbCamera);
            _appModel.DevicesConnected = _appModel.Devices.Count > 0 ? true : false;                  
        }

        #endregion


        /// <summary>
        /// Re-syncs the panel when another view reports what it shows; payloads that are not a
        /// ContextItem are ignored, and the first matching ContextData type wins.
        /// </summary>
        private void UpdateSelections(AlsarelUIEventArgs eventArgs)
        {                     
            if (IsValidContext(eventArgs.Context))
            {                
                //simplest way to put this is if a event arg is not a view then we will assume to reget the selection
                ContextItem item = eventArgs.Payload as ContextItem;
                if (item != null)
                {
                    // The album is read from the album view model into the field directly, then
                    // the others are cleared and notification raised, so no ShowAlbumEvent is
                    // echoed back.
                    if (item.ContextData is IAlbumViewModel)
                    {                        
                        //grab the media element again view that as our currently selected album
                        _currentAlbum = (item.ContextData as IAlbumViewModel).CurrentAlbum;                        
                        ClearSelections("CurrentAlbum");
                        OnPropertyChanged("CurrentAlbum");
                        return;
                    }
                    if (item.ContextData is IPicturesViewModel)
                    {                        
                        // For the pictures view, ContextParameter is taken as the name of the
                        // filtered entry the view should select.
                        View.SelectFilteredAlbum(item.ContextParameter as string);
                        return;
                    }
                    if (item.ContextData is IDeviceViewModel)
                    {
                        //grab the media element again view that as our currently selected album
                        _currentDevice = (item.ContextData as IDeviceViewModel).CurrentDevice;                        
                        ClearSelections("CurrentDevice");
                        OnPropertyChanged("CurrentDevice");
                        return;
                    }
                    // A library payload returns the tree to the all-albums selection.
                    if (item.ContextData is ILibrary)
                    {
                        View.SelectAllAlbums();
                    }
                }
            }
        }

        /// <summary>
        /// This class's own CurrentAlbum setter also publishes ShowAlbumEvent; because this handler
        /// writes the field instead of calling the setter, receiving that event does not publish
        /// again. The payload must be an IAlbum or null.
        /// </summary>
        private void ShowAlbum(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                _currentAlbum = (IAlbum)eventArgs.Payload;
                ClearSelections("CurrentAlbum");
                OnPropertyChanged("CurrentAlbum");                
            }
        }

        private void ShowWebAlbum(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                // The payload must be an IWebAlbum or null; as with albums, the field is written
                // directly so no ShowWebAlbumEvent is republished.
                _currentWebAlbum = (IWebAlbum)eventArgs.Payload;
                ClearSelections("CurrentWebAlbum");
                OnPropertyChanged("CurrentWebAlbum");
            }
        }

        private void SwitchFromWebAlbum(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                // Selecting all pictures gives the tree a selection change when leaving a web
                // album, as with leaving a device below.
                View.SelectAllPictures();
            }
        }

        //since I can't figure out to false up a selection change in treeview when nothing is selected
        //supporting behaviors such as card breakdown I will simply select all pictures when doing things
        //like going from webalbum to album
        private void SwitchFromDevice(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                View.SelectAllPictures();
            }
        }

        /// <summary>
        /// Unlike the Show handlers, this goes through the setter, so ShowDeviceEvent is published;
        /// payloads that are not cameras are ignored.
        /// </summary>
        private void SwitchToDevice(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                IUsbCamera device = eventArgs.Payload as IUsbCamera;
                if (device != null)
                {
                    CurrentDevice = device;
                }
            }
        }  

        /// <summary>
        /// Runs as async void so the one-second wait does not block the UI thread; the rename
        /// starts only after the wait. A null payload clears every selection but the non-filtered
        /// library and asks the view to select its last-import entry; a non-null payload that is
        /// not an album does nothing.
        /// </summary>
        private async void SwitchToAlbum(AlsarelUINewAlbumEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {                
                //notification given right after creation, update item on tree
                //time wise this has to happen after the stuff that moves things onto the tree
                IAlbum newAlbum = eventArgs.Payload as IAlbum;
                if (newAlbum != null)
                {
                    CurrentAlbum = newAlbum;
                    if(eventArgs.ShouldEditName)
                    {
                        await Task.Delay(1000);
                        View.InitiateRename(_currentAlbum);
                    }
                }
                else
                {
                    if (eventArgs.Payload == null)
                    {
                        ClearSelections("CurrentNonFilteredLibrary");
                        View.SelectFilteredAlbum("LastImported");
                    }
                }
            }
        }

        /// <summary>
        /// Load failures reach this panel but leave its state unchanged.
        /// </summary>
        private void AlbumsLoadFailure(Exception ex)
        {
            //do nothing
        }

        private void AlbumDeleted(ObservableCollection<IAlbum> albums)
        {
        }

        /// <summary>
        /// Replaces the contents of the shell library's Albums with the loaded library's albums in
        /// place, keeping the same collection object so existing bindings see the change. Nothing
        /// happens when the context is not a shell.
        /// </summary>
        private void AlbumsLoaded(ILibrary library)
        {
            ILibrary currentLibrary = GetContextCurrentLibrary();
            //not quick but will sync up
            if (currentLibrary != null)
            {
                currentLibrary.Albums.Clear();
                foreach (IAlbum album in library.Albums)
                {
                    currentLibrary.Albums.Add(album);
                }
            }
        }

        /// <summary>
        /// Adds external drop item to the library treeview. Creates a new album and adds the item to that album. Select the new album, go into renaming mode
        /// on the album.
        /// </summary>
        /// <param name="parentContext"></param>
        /// <param name="source"></param>
        /// <param name="dataToDrop"></param>
        /// <param name="isMove"></param>
        /// <param name="ds"></param>
        public async void AddNew(object parentContext, object source, object dataToDrop, bool isMove, IDragSource ds)
        {
            //add new moved where this viewmodel resides, but needs to be passed into addpictures
            if (dataToDrop is object[])
            {                                
                // The new album is created in the shell's current library, filled through the
                // provider, then selected through the setter, which shows and publishes it.
                object[] pics = dataToDrop as object[];
                ILibrary library = GetContextCurrentLibrary();
                if (library != null)
                {
                    //Getting ready to add pics.  Create new album which should be sent back to root library
                    //and them select it        
                    string newAlbumName = library.GetUniqueAlbumName(Resources.DefaultNewAlbumName);                    
                    IAlbum newAlbum = library.CreateAlbum(newAlbumName);
                    AddPicsToAlbum(pics, newAlbum);

                    //call to set album which should cause selection to the the newly created album
                    CurrentAlbum = newAlbum;
                    // The one-second wait lets the view place the new album on the tree before the
                    // rename edit starts; data that is not an object array is ignored.
                    await Task.Delay(1000);
                    View.InitiateRename(_currentAlbum);
                }
            }
        }

        /// <summary>
        /// Dispatches on the drop target: an album receives the pictures, the panel's own view
        /// model creates a new album via AddNew, and a web album goes to AddPicsToWebAlbum. Other
        /// targets and non-array data do nothing.
        /// </summary>
        public void Insert(object parentContext, object target, object dataToDrop, bool isMove, IDragSource ds)
        {
            if (dataToDrop is object[])
            {
                if (target is IAlbum)
                {
                    IAlbum targetAlbum = target as IAlbum;
                    object[] pics = dataToDrop as object[];
                    AddPicsToAlbum(pics, targetAlbum);                        
                }
                else if (target is ILibraryViewModel)
                {
                    // Context, source and drag source are not used by AddNew's album creation, so
                    // nulls are passed for the first two.
                    AddNew(null, null, dataToDrop, isMove, ds);
                }
                else if (target is IWebAlbum)
                {
                    IWebAlbum targetAlbum = target as IWebAlbum;
                    object[] pics = dataToDrop as object[];
                    AddPicsToWebAlbum(pics, targetAlbum);
                }
            }
        }

        /// <summary>
        /// Fixed answers to the drag-and-drop behavior: drops always go into a target, never before
        /// it, never count as same-container moves, and never import.
        /// </summary>
        public bool IsInsertInto(object parentContext, object dataToDrop)
        {             
            return true;
        }

        public bool IsInsertBefore
        {
            get { return false; }
        }

        public bool IsSameContainerDrop()
        {
            return false;
        }

        public bool CanImportInto
        {
            get { return false; }
        }

        public bool IsImportInto(IDragSource ds)
        {
            return false;
        }

        #region IDropTarget Members

        /// <summary>
        /// Explicit interface members forward to the base MyContext, so the interface and the base
        /// class always see one value.
        /// </summary>
        object ILibraryViewModel.MyContext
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

        #endregion
    }
}
