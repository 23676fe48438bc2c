/*
 * Backs an album overview list. It mirrors the current library's albums as album covers ordered
 * like a sorted collection view, and keeps that order in step with the application model and with
 * other views through sort events. It also exposes commands to open, rename, delete, share and
 * export the selected albums. Setting CurrentLibrary hooks the library's album collection, applies
 * the stored sort order to its default view, then builds covers on a worker task and assigns them
 * on the dispatcher. Later album additions and removals patch the cover list in place, and resets
 * rebuild it. As a drop target it turns dropped pictures, albums or covers into new albums, or
 * adds them to the album under the cursor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Unity;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Alsarel.UI.Common;
using Alsarel.UI.Models;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Common.Interfaces;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Alsarel.UI.Images.Module.Common.ViewModel
{
    public class EventsViewModel : ViewModelBase, IEventsViewModel, IDropTarget, IDragSource
    {
        #region Private Fields
        private ILibraryProvider _libraryProvider;
        private ObservableCollection<IEvent> _events = new ObservableCollection<IEvent>();
        /// <summary>
        /// Album shown by OpenEventCommand and by the show-album-view event; it is chosen from the
        /// first cover when nothing is set yet.
        /// </summary>
        private IAlbumCover _CurrentAlbumCover = null;     
        private IAppModel _appModel;
        private ObservableCollection<SortableField> _sortableFields;
        /// <summary>
        /// Default thumbnail height until the view binds a different ZoomHeight.
        /// </summary>
        private int _zoomHeight = 200;
        private DateTime _startDate = DateTime.Now;
        private DateTime _endDate = DateTime.Now;
        /// <summary>
        /// Only "Name" and "CreationDate" are used as sort keys, matching the SortableField values
        /// and the SortDescription property names on IAlbum.
        /// </summary>
        private string _sortField = "Name";
        /// <summary>
        /// Cover wrappers in display order, one per album of the sorted view; replaced wholesale on
        /// rebuild and re-sort, and patched in place on add and remove.
        /// </summary>
        private ObservableCollection<IAlbumCover> _AlbumCovers = new ObservableCollection<IAlbumCover>();
        /// <summary>
        /// Current multi-selection pushed from the view; null until the first
        /// UpdateSelectionCommand, which every selection-based CanExecute treats as nothing
        /// selected.
        /// </summary>
        private ObservableCollection<IAlbumCover> _selections;
        private ICollectionView _sortedAlbums;
        private ListSortDirection _sortDirection;
        private ILibrary _currentLibrary;
        /// <summary>
        /// Target of the rename and open-window commands, set from the context menu through
        /// UpdateMenuContext.
        /// </summary>
        private IAlbumCover _menuContext;
        private IUnityContainer _container;
        private bool _albumNameChanging;
        #endregion

        #region Ctor 
        public EventsViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IUnityContainer container,  IEventsView view, IAppModel appModel, ILibraryProvider eventProvider)
            : base(eventAggr, regMgr)
        {
            // The two sort choices offered to the user; each Value is the property name later
            // passed to SortDescription.
            SortableFields = new ObservableCollection<SortableField>();
            SortableFields.Add(new SortableField() { Name = Resources.Common.Properties.Resources.ByNameSort, Value = "Name" });
            SortableFields.Add(new SortableField() { Name = Resources.Common.Properties.Resources.ByDateSort, Value = "CreationDate" });

            this.IsReadOnly = false;
            this.CanMove = false;

            this._container = container;
            this._appModel = appModel;
            this._libraryProvider = eventProvider;
			// The view receives this instance as its ViewModel before any command exists, so its
			// bindings see the commands only once the properties below are set.
			View = view;
            View.ViewModel = this;
            
            OpenEventCommand = new AppCommand<object>(OnShowEventCommand);
            // Rename and open-window need a menu target, and delete, post and export need a
            // selection; UpdateCommands re-queries these CanExecute delegates whenever either
            // changes.
            OpenAlbumWindowCommand = new AppCommand<object>(OnOpenAlbumWindowCommand, CanOpenAlbumWindowCommand);
            RenameAlbumCommand = new AppCommand<object>(OnRenameAlbumCommand, CanRenameAlbumCommand);
            DeleteAlbumCommand = new AppCommand<object>(OnDeleteAlbumCommand, CanDeleteAlbumCommand);
            UpdateSelectionCommand = new AppCommand<object>(OnUpdateSelectionCommand);
            PostAlbumCommand = new AppCommand<object>(OnPostAlbumCommand, CanPostAlbumCommand);
            ToggleSortDirectionCommand = new AppCommand<object>(OnToggleSortDirectionCommand);
            ExportTimelapseCommand = new AppCommand<object>(OnExportTimelapseCommand, CanExportTimelapseCommand);

            // All subscriptions deliver on the UI thread, because the handlers touch bound
            // collections, the view and the collection view's sort.
            EventAggregator.GetEvent<ShowAlbumViewEvent>().Subscribe(OnShowAlbumViewEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<UpdateAlbumThumbsEvent>().Subscribe(OnUpdateAlbumThumbs, ThreadOption.UIThread);
            EventAggregator.GetEvent<RemoveAlbumsEvent>().Subscribe(OnRemoveAlbums, ThreadOption.UIThread);
            EventAggregator.GetEvent<SortByNameEvent>().Subscribe(OnSortByNameEvent, ThreadOption.UIThread);
            EventAggregator.GetEvent<SortByDateEvent>().Subscribe(OnSortByDateEvent, ThreadOption.UIThread);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// With no explicit target, a single selected cover becomes the menu target; with zero or
        /// several selected, the target stays null and rename and open-window are disabled.
        /// </summary>
        public void UpdateMenuContext(IAlbumCover menuContext)
        {
            _menuContext = menuContext;
            if (_menuContext == null && _selections != null && _selections.Count == 1)
            {
                _menuContext = _selections[0];
            }
            UpdateCommands();
        }

        /// <summary>
        /// Unwraps covers into their albums in the same order; used for deletion and for the
        /// shell's selection.
        /// </summary>
        private ObservableCollection<IAlbum> GetAlbums(ObservableCollection<IAlbumCover> selectedAlbums)
        {
            ObservableCollection<IAlbum> albums = new ObservableCollection<IAlbum>();
            foreach (var album in selectedAlbums)
            {
                albums.Add(album.CurrentAlbum);
            }
            return albums;
        }

        /// <summary>
        /// Covers are built from SortedAlbums, so they come out in the view's current sort order.
        /// Nothing happens without a view, a library or at least one album, so existing covers
        /// remain when the library is empty.
        /// </summary>
        private async void GetAlbumCovers()
        {
            if (SortedAlbums != null && _currentLibrary != null && _currentLibrary.Albums.Count > 0)
            {
                var albCovers = new ObservableCollection<IAlbumCover>();
                // The collection is filled on a worker thread, but it is a fresh local instance
                // not yet bound to anything; it only reaches the UI when assigned below.
                await Task.Factory.StartNew(() =>
                {
                    foreach (IAlbum album in SortedAlbums)
                    {
                        albCovers.Add(new AlbumCover() { CurrentAlbum = album });
                    }
                });
                // Send is the highest dispatcher priority, so the swap runs before queued
                // rendering work; the AlbumCovers setter raises the change notification that
                // rebinds the list.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Send, new Action(() => {
                    AlbumCovers = albCovers;
                }));
            }
        }

        /// <summary>
        /// Maps the stored order from the application model onto the field and direction, e.g.
        /// ByCreationDateDescending gives "CreationDate" and Descending. Any other value keeps the
        /// previous field and direction.
        /// </summary>
        private void UpdateSort()
        {
            switch (_appModel.AllAlbumsSortOrder)
            {
                case NGPictureListSortOrder.ByCreationDateAcending:
                    _sortField = "CreationDate";
                    _sortDirection = ListSortDirection.Ascending;
                    break;                
                case NGPictureListSortOrder.ByCreationDateDescending:
                    _sortField = "CreationDate";
                    _sortDirection = ListSortDirection.Descending;
                    break;
                case NGPictureListSortOrder.ByTitleAcending:
                    _sortField = "Name";
                    _sortDirection = ListSortDirection.Ascending;
                    break;
                case NGPictureListSortOrder.ByTitleDescending:
                    _sortField = "Name";
                    _sortDirection = ListSortDirection.Descending;
                    break;
            }
            OnPropertyChanged("SortField");
            OnPropertyChanged("SortDirection");
            // Covers are not re-sorted here, because the CurrentLibrary setter calls
            // GetAlbumCovers right after, and that rebuilds them from the freshly sorted view.
            SetSort(false);
        }
 
        /// <summary>
        /// Keeps the collection view and the cover list in the same order: the view gets exactly
        /// one SortDescription, and the covers are re-sorted unless the caller rebuilds them.
        /// </summary>
        private void SetSort(bool sortCovers = true) 
        {
            SortedAlbums.SortDescriptions.Clear();
            SortedAlbums.SortDescriptions.Add(new SortDescription(SortField, SortDirection));
            if (sortCovers)
            {
                SortAlbumCovers();
            }
        }

        /// <summary>
        /// Re-sorts the existing covers with LINQ instead of rebuilding them. Any field other than
        /// "CreationDate" sorts by album name.
        /// </summary>
        private void SortAlbumCovers()
        {
            IEnumerable<IAlbumCover> albumCovers = from ac in _AlbumCovers
                                                                     select ac;
            if (_sortField == "CreationDate")
            {
                if (_sortDirection == ListSortDirection.Ascending)
                {
                    albumCovers = albumCovers.OrderBy(x => (x.CurrentAlbum).CreationDate);
                }
                else
                {
                    albumCovers = albumCovers.OrderByDescending(x => (x.CurrentAlbum).CreationDate);
                }
            }
            else
            {
                if (_sortDirection == ListSortDirection.Ascending)
                {
                    albumCovers = albumCovers.OrderBy(x => (x.CurrentAlbum).Name);
                }
                else
                {
                    albumCovers = albumCovers.OrderByDescending(x => (x.CurrentAlbum).Name);
                }
            }
            ObservableCollection<IAlbumCover> temp = new ObservableCollection<IAlbumCover>();
            foreach (var item in albumCovers)
            {
                temp.Add(item);
            }
            // A new collection instance is assigned, so the setter's reference check always passes
            // and the bound list is notified.
            AlbumCovers = temp;
        }

        /// <summary>
        /// Flattens a mixed drop into one picture list: pictures are taken as they are, albums and
        /// covers contribute all their pictures, and items of any other type are skipped. All
        /// pictures are then added in a single provider call.
        /// </summary>
        private void AddPicsToAlbum(object[] pics, IAlbum currentAlbum)
        {
            IList<IPicture> newPictures = new List<IPicture>();
            foreach (var pic in pics)
            {
                if (pic is IPicture)
                {
                    newPictures.Add(pic as IPicture);
                }
                else if (pic is IAlbum)
                {
                    foreach (var p in (pic as IAlbum).Pictures)
                    {
                        newPictures.Add(p);
                    }
                }
                else if (pic is IAlbumCover)
                {
                    foreach (var p in ((pic as IAlbumCover).CurrentAlbum).Pictures)
                    {
                        newPictures.Add(p);
                    }
                }
            }
            _libraryProvider.AddPictures(currentAlbum, newPictures);
        }

        /// <summary>
        /// Returns null when the context is not a shell view model; AddNew then ignores the drop.
        /// </summary>
        private ILibrary GetContextCurrentLibrary()
        {
            
            var shell = MyContext as IShellViewModel;
            if (shell != null)
            {
                return shell.CurrentLibrary;
            }          

            return null ;
          

        }

        /// <summary>
        /// Creates the album in the library first, then has the provider fill it, so the pictures
        /// go into an album that already exists.
        /// </summary>
        private IAlbum AddNewAlbum(ILibrary currentLib, string newAlbumName, IList<IPicture> picList)
        {
            IAlbum newAlbum = currentLib.CreateAlbum(newAlbumName);
            _libraryProvider.AddPictures(newAlbum, picList);
            return newAlbum;
        }

        /// <summary>
        /// The kind of drop is decided by the first element only; the rest of the array is treated
        /// as the same kind.
        /// </summary>
        private ItemDropType GetDropType(object[] pics)
        {
            if (pics[0] is IPicture)
            {
                return ItemDropType.Picture;
            }
            else if (pics[0] is IAlbum)
            {
                return ItemDropType.Album;
            }
            else if (pics[0] is IAlbumCover)
            {
                return ItemDropType.AlbumCover;
            }
            return ItemDropType.Unknown;
        }

        private void OnRenameAlbumCommand(object arg)
        {
            if (_menuContext != null)
            {
                View.InitiateRename(_menuContext);
            }
        }
        /// <summary>
        /// Rename and open-window share this rule: a context-menu target must be set.
        /// </summary>
        private bool CanRenameAlbumCommand(object arg)
        {
            return (_menuContext != null);
        }

        private void OnOpenAlbumWindowCommand(object arg)
        {
            if (_menuContext != null)
            {
                EventAggregator.GetEvent<OpenAlbumWindowEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = _menuContext.CurrentAlbum });
            }
        }

        private bool CanOpenAlbumWindowCommand(object arg)
        {
            return (_menuContext != null);
        }
        private void OnShowEventCommand(object arg)
        {
            // Both the cover and its album must exist, otherwise no show-album event is published.
            if (_CurrentAlbumCover != null && _CurrentAlbumCover.CurrentAlbum != null)
            {
            EventAggregator.GetEvent<ShowAlbumEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = _CurrentAlbumCover.CurrentAlbum });
            }
        }

        private void OnDeleteAlbumCommand(object arg)
        {
            if (SelectedAlbums != null && SelectedAlbums.Count > 0)
            {
                var resultTrue = true;                
                // A null argument means the command came from the UI and needs a yes/no
                // confirmation; any non-null argument, such as the true passed by OnRemoveAlbums,
                // deletes without asking.
                if (arg == null)
                {
                    var alertVm = _container.Resolve<IAlertViewModel>();
                    alertVm.MyContext = MyContext;
                    alertVm.AlertButtons = AlertButton.YesNo;
                    alertVm.Caption = Alsarel.Resources.Common.Properties.Resources.DeleteCaption;
                    // The message gets the plural or singular album wording depending on whether
                    // more than one album is selected.
                    alertVm.Message = String.Format(Alsarel.Resources.Common.Properties.Resources.DeleteAlbumMessage, 
                        SelectedAlbums.Count > 1 ? Alsarel.Resources.Common.Properties.Resources.MultipleAlbums : Alsarel.Resources.Common.Properties.Resources.SingleAlbum);
                    alertVm.ShowAlert();
                    resultTrue = alertVm.SelectResult;
                }
                if (resultTrue)
                {
                    var shell = MyContext as IShellViewModel;
                    // The albums go to the provider as one list for the shell's current library;
                    // cover removal then follows through Albums_CollectionChanged when the
                    // library's album collection reports the removals.
                    _libraryProvider.RemoveAlbums(shell.CurrentLibrary, GetAlbums(SelectedAlbums));
                }
            }
        }

        private bool CanDeleteAlbumCommand(object arg)
        {
            return (SelectedAlbums != null && SelectedAlbums.Count > 0);
        }

        /// <summary>
        /// The parameter must be a string naming a ShareType member; a null or unparsable value
        /// publishes nothing.
        /// </summary>
        private void OnPostAlbumCommand(object postType)
        {
            if (SelectedAlbums != null && SelectedAlbums.Count > 0)
            {
                ShareType type = ShareType.Unknown;
                if (postType != null && Enum.TryParse((string)postType, out type))
                {
                    // With one album the album itself is shared. With several, their pictures are
                    // concatenated, each album in its own sorted order.
                    if (SelectedAlbums.Count == 1)
                    {
                        EventAggregator.GetEvent<SharePicsEvent>().Publish(new AlsarelUIShareEventArgs() { Context = MyContext, Payload = SelectedAlbums[0].CurrentAlbum, ShareMethod = type });
                    }
                    else
                    {
                        IList<IPicture> tempPics = new List<IPicture>();                        
                        foreach (var album in SelectedAlbums)
                        {
                            IList<IPicture> picList = album.CurrentAlbum.GetAlbumSortedPictures();
                            foreach (var pic in picList)
                            {
                                tempPics.Add(pic);
                            }
                        }
                        // Distinct drops pictures that appear in more than one selected album,
                        // keeping the first occurrence so the order of albums and pictures is
                        // preserved.
                        EventAggregator.GetEvent<SharePicsEvent>().Publish(new AlsarelUIShareEventArgs() { Context = MyContext, Payload = tempPics.Distinct().ToList(), ShareMethod = type });
                    }
                }
            }
        }

        private bool CanPostAlbumCommand(object arg)
        {
            return (SelectedAlbums != null && SelectedAlbums.Count > 0);
        }

        /// <summary>
        /// Collects pictures just like a multi-album post, even when only one album is selected,
        /// and publishes them as a de-duplicated list for timelapse export.
        /// </summary>
        private void OnExportTimelapseCommand(object obj)
        {
            if (SelectedAlbums != null && SelectedAlbums.Count > 0)
            {                       
                IList<IPicture> tempPics = new List<IPicture>();
                foreach (var album in SelectedAlbums)
                {
                    IList<IPicture> picList = album.CurrentAlbum.GetAlbumSortedPictures();
                    foreach (var pic in picList)
                    {
                        tempPics.Add(pic);
                    }
                }
            
                EventAggregator.GetEvent<ExportTimelapseEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = tempPics.Distinct().ToList() });
            }
        }

        private bool CanExportTimelapseCommand(object arg)
        {
            return (SelectedAlbums != null && SelectedAlbums.Count > 0);
        }

        /// <summary>
        /// Every item of the incoming selection is cast to IAlbumCover. A new collection is built
        /// each time, so SelectedAlbums always raises its change notification.
        /// </summary>
        private void OnUpdateSelectionCommand(object selections)
        {            
            if (selections != null)
            {
                IEnumerable<object> _selections = selections as IEnumerable<object>;
                ObservableCollection<IAlbumCover> temp = new ObservableCollection<IAlbumCover>();
                foreach (IAlbumCover ac in _selections)
                {
                    temp.Add(ac);
                }
                SelectedAlbums = temp;
                var shell = MyContext as IShellViewModel;
                // The shell receives the plain albums, so parts of the program outside this view
                // see the same selection.
                shell.SelectedAlbums = GetAlbums(SelectedAlbums);
                UpdateCommands();
            }
        }

        /// <summary>
        /// Re-queries every command whose CanExecute depends on the selection or the menu target;
        /// OpenEventCommand, UpdateSelectionCommand and ToggleSortDirectionCommand have none.
        /// </summary>
        private void UpdateCommands()
        {
            PostAlbumCommand.RaiseCanExecuteChanged();
            ExportTimelapseCommand.RaiseCanExecuteChanged();
            DeleteAlbumCommand.RaiseCanExecuteChanged();
            RenameAlbumCommand.RaiseCanExecuteChanged();
            OpenAlbumWindowCommand.RaiseCanExecuteChanged();
        }

        private void OnToggleSortDirectionCommand(object arg)
        {
            // Goes through the SortDirection setter, so the view and covers are re-sorted, the
            // result is broadcast and the application model is updated.
            SortDirection = SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
        }

        /// <summary>
        /// Keeps covers in step with the library's album collection without a full rebuild for adds
        /// and removes; a reset falls back to GetAlbumCovers.
        /// </summary>
        void Albums_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems != null)
            {
                foreach (var it in e.OldItems)
                {
                    // Scans from the end and stops at the first cover wrapping the removed album,
                    // so each removed album takes away at most one cover.
                    for (int i = _AlbumCovers.Count - 1; i >= 0; --i)
                    {
                        if ((_AlbumCovers[i].CurrentAlbum) == it)
                        {
                            _AlbumCovers.RemoveAt(i);
                            break;
                        }
                    }                    
                }
            }
            else if (e.Action==NotifyCollectionChangedAction.Add && e.NewItems != null)
            {
                int index = 0;
                // Each new album's index in the sorted view becomes its cover's insert position.
                // For example, a view [A, N, B] with N new inserts N's cover at index 1, which
                // matches as long as covers and view agreed before the change.
                foreach (IAlbum album in SortedAlbums)
                {
                    if (e.NewItems.Contains(album))
                    {
                        _AlbumCovers.Insert(index, new AlbumCover() { CurrentAlbum = album });
                    }
                    index++;                
                }                
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // A reset says nothing about which albums changed, so all covers are rebuilt from
                // the view.
                GetAlbumCovers();
            }
        }
        #endregion

        #region Public Methods
        public void RemoveItems(object dataToMove)
        {

        }

        public bool IsSameContext(object targetContext)
        {
            return (targetContext is IAlbum && false);
        }

        /// <summary>
        /// Dropping onto the list itself creates albums in the current library. Dropped pictures
        /// form one new album with a unique default name. Each dropped album or cover is copied
        /// into its own new album named uniquely after the source.
        /// </summary>
        public void AddNew(object parentContext, object source, object dataToDrop, bool isMove, IDragSource ds)
        {
            if (dataToDrop != null)
            {
                object[] pics = dataToDrop as object[];
                if (pics != null)
                {
                    ILibrary currentLib = GetContextCurrentLibrary();
                    if (currentLib != null)
                    {
                        ItemDropType dt = GetDropType(pics as object[]);
                        
                        if (dt == ItemDropType.Picture)
                        {
                            string newAlbumName = currentLib.GetUniqueAlbumName(Alsarel.Resources.Common.Properties.Resources.DefaultNewAlbumName);
                            IAlbum newAlbum = currentLib.CreateAlbum(newAlbumName);
                            AddPicsToAlbum(pics as object[], newAlbum);
                            // ShouldEditName true asks the receiver to open the new album with its
                            // name ready for editing.
                            EventAggregator.GetEvent<SwitchToAlbumEvent>().Publish(new AlsarelUINewAlbumEventArgs() { Context = MyContext, Payload = newAlbum, ShouldEditName = true });
                        }
                        else if (dt == ItemDropType.Album)
                        {
                            IAlbum newAlbum = null;
                            foreach (var album in pics as object[])
                            {
                                IList<IPicture> newPictures = new List<IPicture>();
                                if (album is IAlbum)
                                {
                                    foreach (var p in (album as IAlbum).Pictures)
                                    {
                                        newPictures.Add(p);
                                    }
                                }               
                                // GetUniqueAlbumName is given the source album's name, e.g. so a
                                // copy of an existing album gets a name that does not clash with
                                // it.
                                newAlbum = AddNewAlbum(currentLib, currentLib.GetUniqueAlbumName((album as IAlbum).Name), newPictures);
                            }
                            // The switch only happens for a single dropped album; with several,
                            // none of the new albums is opened.
                            if ((pics as object[]).Count() == 1)
                            {
                                EventAggregator.GetEvent<SwitchToAlbumEvent>().Publish(new AlsarelUINewAlbumEventArgs() { Context = MyContext, Payload = newAlbum, ShouldEditName = true });                                        
                            }
                        }
                        else if (dt == ItemDropType.AlbumCover)
                        {
                            IAlbum newAlbum = null;
                            foreach (var ac in pics as object[])
                            {
                                IList<IPicture> newPictures = new List<IPicture>();
                                if (ac is IAlbumCover)
                                {
                                    foreach (var p in (ac as IAlbumCover).CurrentAlbum.Pictures)
                                    {
                                        newPictures.Add(p);
                                    }
                                }
                                newAlbum = AddNewAlbum(currentLib, currentLib.GetUniqueAlbumName((ac as IAlbumCover).CurrentAlbum.Name), newPictures);
                            }
                            if ((pics as object[]).Count() == 1)
                            {
                                EventAggregator.GetEvent<SwitchToAlbumEvent>().Publish(new AlsarelUINewAlbumEventArgs() { Context = MyContext, Payload = newAlbum, ShouldEditName = true });
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Dropping onto a cover adds every dropped item's pictures to that cover's album and then
        /// opens it without renaming. Drops onto anything other than a cover are ignored.
        /// </summary>
        public void Insert(object parentContext, object target, object dataToDrop, bool isMove, IDragSource ds)
        {
            if (dataToDrop != null)
            {
                object[] pics = dataToDrop as object[];
                if (pics != null && target is IAlbumCover)
                {
                    IAlbum album = (target as IAlbumCover).CurrentAlbum;
                    AddPicsToAlbum(pics, album);                
                    EventAggregator.GetEvent<SwitchToAlbumEvent>().Publish(new AlsarelUINewAlbumEventArgs() { Context = MyContext, Payload = album, ShouldEditName = false });
                }
            }
        }

        /// <summary>
        /// Drops always count as going into the item under the cursor, never before it.
        /// </summary>
        public bool IsInsertInto(object parentContext, object dataToDrop)
        {
            return true;
        }
        public bool IsInsertBefore
        {
            get { return false; }
        }

        /// <summary>
        /// Dropping inside this list is always allowed.
        /// </summary>
        public bool IsSameContainerDrop()
        {
            return true;
        }

        /// <summary>
        /// This list offers no import-style drop.
        /// </summary>
        public bool CanImportInto
        {
            get { return false; }
        }

        public bool IsImportInto(IDragSource ds)
        {
            return false;
        }

        /// <summary>
        /// Kind of a drag payload, set from its first element by GetDropType.
        /// </summary>
        private enum ItemDropType
        {
            Unknown,
            Picture,
            Album,
            AlbumCover
        }

        #endregion

        #region Public Props
        public ObservableCollection<SortableField> SortableFields
        {
            get;set;
        }
        /// <summary>
        /// Replaced as a whole by rebuilds and re-sorts, so bindings depend on the notification
        /// raised here rather than on collection-change events.
        /// </summary>
        public ObservableCollection<IAlbumCover> AlbumCovers
		{
			get { return _AlbumCovers; }
			set
			{
				if (_AlbumCovers != value)
				{
					_AlbumCovers = value;
					OnPropertyChanged("AlbumCovers");
				}
			}
		}      
        public bool IsReadOnly
        {
            get;
            private set;
        }

        public bool CanMove
        {
            get;
            private set;
        }  

            
        public AppCommand<object> DeleteAlbumCommand
        {
            get;
            set;
        }

        public AppCommand<object> OpenEventCommand
        {
            get;
            set;
        }
        public AppCommand<object> OpenAlbumWindowCommand
        {
            get;
            set;
        }
        public AppCommand<object> RenameAlbumCommand
        {
            get;
            set;
        }
        public AppCommand<object> UpdateSelectionCommand
        {
            get;
            set;
        }
        public AppCommand<object> PostAlbumCommand
        {
            get;
            set;
        }
        public AppCommand<object> ToggleSortDirectionCommand
        {
            get;
            set;
        }
        public AppCommand<object> ExportTimelapseCommand
        {
            get;
            set;
        }

        public IEventsView View
		{
			get; set;
		}
      
        /// <summary>
        /// Switching libraries moves the collection-change hook from the old album collection to
        /// the new one, so the old library's changes stop touching the covers.
        /// </summary>
        public ILibrary CurrentLibrary
        {
            get { return _currentLibrary; }
            set
            {
                if (_currentLibrary != value)
                {
                    if (_currentLibrary != null)
                    {
                        _currentLibrary.Albums.CollectionChanged -= Albums_CollectionChanged;
                    }
                    _currentLibrary = value;
                    OnPropertyChanged("CurrentLibrary");
                    if (_currentLibrary != null)
                    {                        
                        // GetDefaultView returns the collection's shared default view, so the sort
                        // descriptions set here affect every binding that uses that default view.
                        SortedAlbums = CollectionViewSource.GetDefaultView(_currentLibrary.Albums);
                        _currentLibrary.Albums.CollectionChanged += Albums_CollectionChanged;
                    }                    
                    // The order matters: the stored sort is applied to the view first, and covers
                    // are then built from the already sorted view.
                    UpdateSort();            
                    GetAlbumCovers();                    
                }
            }
        }

        public IAppModel ApplicationModel
        {
            get { return _appModel; }
            set
            {
                if (_appModel != value)
                {
                    _appModel = value;
                    OnPropertyChanged("ApplicationModel");
                }
            }
        }
   
        public IAlbumCover CurrentAlbumCover
        {
            get { return _CurrentAlbumCover; }
            set
            {
                if (_CurrentAlbumCover != value)
                {
                    _CurrentAlbumCover = value;
                    OnPropertyChanged("CurrentAlbumCover");
                }
            }
        }
        public DateTime StartDate
        {
            get { return _startDate; }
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
            get { return _endDate; }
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
            get { return _zoomHeight; }
            set
            {
                if (_zoomHeight != value)
                {
                    _zoomHeight = value;
                    OnPropertyChanged("ZoomHeight");
                }
            }
        }
        public ObservableCollection<IAlbumCover> SelectedAlbums
        {
            get { return _selections; }
            set
            {
                if (_selections != value)
                {
					_selections = value;
					OnPropertyChanged("SelectedAlbums");
                }
            }
        }

        public ICollectionView SortedAlbums
        {
            get
            {
                return _sortedAlbums;
            }
            set
            {
                if (_sortedAlbums != value)
                {
                    _sortedAlbums = value;
                    OnPropertyChanged("SortedAlbums");
                }
            }
        }

        /// <summary>
        /// Changing the field re-sorts the view and covers, broadcasts the result as sort event
        /// args, and stores the combined order in the application model. This view's own handler
        /// gets the broadcast but applies nothing, because its context is valid.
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
                    SetSort();
                    //send a message to Gallery to update its grid
                    EventAggregator.GetEvent<SortByNameEvent>().Publish(new AlsarelUISortEventArgs() { Context = MyContext, Payload = _currentLibrary, SortField = _sortField, SortDirection = _sortDirection });
                    // GetSortOrder combines field and direction back into the stored order, the
                    // inverse of the mapping in UpdateSort.
                    _appModel.AllAlbumsSortOrder = _sortField.GetSortOrder(_sortDirection);
                }
            }
        }     

        /// <summary>
        /// Same chain as SortField: re-sort, broadcast, and store in the application model.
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
                    SetSort();
                    //send a message to Gallery to update its grid
                    EventAggregator.GetEvent<SortByNameEvent>().Publish(new AlsarelUISortEventArgs() { Context = MyContext, Payload = _currentLibrary, SortField = _sortField, SortDirection = _sortDirection });
                    _appModel.AllAlbumsSortOrder = _sortField.GetSortOrder(_sortDirection);
                }
            }
        }

        /// <summary>
        /// The name check runs only on the transition from true to false, that is when editing
        /// ends; it works on the current cover's album through the library.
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
                    if (!_albumNameChanging)
                    {
                        IWindowModel shell = MyContext as IWindowModel;
                        shell.CurrentLibrary.GetUniqueName(_CurrentAlbumCover.CurrentAlbum);
                        
                    }
                }
            }
        }

        #endregion
        #region EventHandlers
        /// <summary>
        /// Handles the request to show the album view: with no current cover, the first cover
        /// becomes current and is shown; otherwise the cover already current is shown again.
        /// </summary>
        private void OnShowAlbumViewEvent(AlsarelUIEventArgs args)
        {
            if (IsValidContext(args.Context))
            {
                if (_CurrentAlbumCover == null)
                {
                var _shell = MyContext as IShellViewModel;
				if (_shell.CurrentLibrary.Albums.Count > 0 && _AlbumCovers.Count > 0)
                    {
						// The covers are built asynchronously, so they may still be empty here.
						CurrentAlbumCover = _AlbumCovers[0];
						EventAggregator.GetEvent<ShowAlbumEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = CurrentAlbumCover.CurrentAlbum});
                    }
                }
                else
                {
                    EventAggregator.GetEvent<ShowAlbumEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = CurrentAlbumCover.CurrentAlbum});
                }
            }
        }

        /// <summary>
        /// Only the view for the matching context redraws its thumbnails.
        /// </summary>
        private void OnUpdateAlbumThumbs(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                View.RefreshThumbs();
            }
        }

        private void OnRemoveAlbums(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                // The non-null argument skips the confirmation dialog that the UI path would show.
                OnDeleteAlbumCommand(true);
            }
        }

        /// <summary>
        /// A request applies to this view only for its own context and a library payload. Repeating
        /// "by name" flips the direction, while switching from date starts at Descending. A
        /// broadcast result from a different context is copied only when it concerns the library
        /// shown here.
        /// </summary>
        private void OnSortByNameEvent(AlsarelUIEventArgs eventArgs)
        {
            // A plain AlsarelUIEventArgs is a sort request, so isSortMsg is true. A
            // AlsarelUISortEventArgs carries a sort result that another view has already applied.
            Boolean isSortMsg = (eventArgs is AlsarelUISortEventArgs) == false;
            if (IsValidContext(eventArgs.Context))
            {
                if (isSortMsg && eventArgs.Payload is ILibrary)
                {
                    if (_sortField.Equals("Name"))
                    {
                        _sortDirection = _sortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;                        
                    }
                    else
                    {
                        _sortField = "Name";
                        _sortDirection = ListSortDirection.Descending;
                    }

                    OnPropertyChanged("SortField");
                    OnPropertyChanged("SortDirection");
                    SetSort();
                
                    // This view also receives its own publish. Because that argument is
                    // AlsarelUISortEventArgs, isSortMsg is false, so the first branch is skipped.
                    // The context is valid, so the second branch is skipped too, and the request
                    // does not loop.
                    EventAggregator.GetEvent<SortByNameEvent>().Publish(new AlsarelUISortEventArgs() { Context = MyContext, Payload = _currentLibrary, SortField = _sortField, SortDirection = _sortDirection });
                }
            }

            if (!IsValidContext(eventArgs.Context))
            {
                //view is in different context
                //check to see if the payload is the current visible library
                if (!isSortMsg && eventArgs.Payload == _currentLibrary)
                {
                    var sortByNameArgs = eventArgs as AlsarelUISortEventArgs;
                    _sortField = sortByNameArgs.SortField;
                    _sortDirection = sortByNameArgs.SortDirection;
                    OnPropertyChanged("SortField");
                    OnPropertyChanged("SortDirection");
                    // Only the covers are re-sorted here; the view's SortDescriptions are left as
                    // they are.
                    SortAlbumCovers();  
                }
                
            }

        }

        /// <summary>
        /// Mirrors the name handler with "CreationDate": a repeat flips the direction, and
        /// switching from name starts at Ascending.
        /// </summary>
        private void OnSortByDateEvent(AlsarelUIEventArgs eventArgs)
        {
            // Same rule as in OnSortByNameEvent: a plain AlsarelUIEventArgs is a request, and
            // AlsarelUISortEventArgs is a result.
            Boolean isSortMsg = (eventArgs is AlsarelUISortEventArgs) == false;
            if (IsValidContext(eventArgs.Context))
            {
                if (isSortMsg && eventArgs.Payload is ILibrary)
                {
                    if (_sortField.Equals("CreationDate"))
                    {
                        _sortDirection = _sortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;                                                
                    }
                    else
                    {
                        _sortField = "CreationDate";
                        _sortDirection = ListSortDirection.Ascending;
                    }
                    
                    OnPropertyChanged("SortField");
                    OnPropertyChanged("SortDirection");
                    SetSort();
                    // The result is broadcast on the name-sort event. Its handler in other views
                    // copies any sort result for their library whatever its field, so a date sort
                    // reaches them as well.
                    EventAggregator.GetEvent<SortByNameEvent>().Publish(new AlsarelUISortEventArgs() { Context = MyContext, Payload = _currentLibrary, SortField = _sortField, SortDirection = _sortDirection });
                }
            }

            if (!IsValidContext(eventArgs.Context))
            {
                //view is in different context
                //check to see if the payload is the current visible library
                if (!isSortMsg && eventArgs.Payload == _currentLibrary)
                {
                    var sortByNameArgs = eventArgs as AlsarelUISortEventArgs;
                    _sortField = sortByNameArgs.SortField;
                    _sortDirection = sortByNameArgs.SortDirection;
                    OnPropertyChanged("SortField");
                    OnPropertyChanged("SortDirection");
                    SortAlbumCovers();   
                }        
            }

        }
    

        #endregion

        #region IEventsViewModel
        /// <summary>
        /// Forwards the interface's context straight to the base class, so IsValidContext and the
        /// published event contexts use the same value.
        /// </summary>
        object IEventsViewModel.MyContext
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
