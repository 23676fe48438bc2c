/*
 * Collects pictures to post to the online library and runs the upload. Pictures arrive through
 * Share, ShareAlbum, paste or drag-drop. Each new one is prepared (web title, caption cut to 140
 * characters) and added to PicsToPost unless that same object is already there. Share shows the
 * view and then either asks the login view model to log in or loads the server's web albums; when
 * the login view hides, the view closes or the albums load. ShareCommand posts into the selected
 * existing album or as a new upload. The library provider's PicturesUploadedEvent hands back an
 * operation status, and once it is Done, CatchErrors reports an error or a cancellation, or logs
 * success and closes the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Common.Interfaces;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.UI.Images.Provider.Common.Events;
using Alsarel.UI.App.Module.Common.View.Share;
using Alsarel.UI.Models;
using Alsarel.Resources.Common.Properties;
using LFWrapper;


namespace Alsarel.UI.App.Module.Common.ViewModel.Share
{
    /// <summary>
    /// Serves as the share dialog's view model, as a drop target that only appends, and as a paste
    /// context. Share and delete availability depend on the picture list, the selection and the
    /// login view, so every change to these calls UpdateCanExecutes.
    /// </summary>
    public class ShareAlsarelViewModel : ViewModelBase, IShareAlsarelViewModel, IShareUI, IDropTarget, IPasteContext
    {
        // Properties/Variables
        ObservableCollection<IPicture> _picsToPost = new ObservableCollection<IPicture>();
        public AppCommand<object> CancelCommand { set; get; }
        public AppCommand<object> ShareCommand { set; get; }
        public AppCommand<object> PasteCommand { set; get; }
        public AppCommand<object> DeleteSelectionsCommand { set; get; }
        public AppCommand<object> RemoveCommand { set; get; }
        public AppCommand<object> UpdateSelectionCommand { set; get; }
        public AppCommand<object> CancelUploadCommand { set; get; }
        public IShareAlsarelView View { get; set; }
        ObservableCollection<IPicture> _selections = new ObservableCollection<IPicture>();
        string _title = string.Empty;
        string _description = string.Empty;
        ObservableCollection<ISimpleWebAlbum> _WebAlbums = new ObservableCollection<ISimpleWebAlbum>();
        /// <summary>
        /// Starts true to match _albumIndex of -1, which means no existing album is chosen.
        /// </summary>
        bool _IsNewWebAlbum = true;
        bool _isUploading = false;
        /// <summary>
        /// Index into WebAlbums of the album to post into; -1 means a new story.
        /// </summary>
        int _albumIndex = -1;
        /// <summary>
        /// The status of the running upload. It is watched through _opStateChangedHandler and
        /// detached in DisconnectUploadOp.
        /// </summary>
        IOperationStatus _uploadingOp;
        /// <summary>
        /// Created once and kept so that the same delegate instance can later be removed from the
        /// operation's PropertyChanged.
        /// </summary>
        PropertyChangedEventHandler _opStateChangedHandler;
        /// <summary>
        /// Set by ReportCancellation when it shows the cancellation alert. CatchErrors reads it to
        /// decide between the cancelled, success and do-nothing paths.
        /// </summary>
        bool _bIsCancelled = false;
        IAppModel _appModel;
        IUnityContainer _container;
        ILibraryProvider _libraryProvider;
        ILoginViewModel _loginViewModel;
        /// <summary>
        /// The app's MakePostPublic value from before an album selection overwrote it. It is
        /// restored when the selection goes back to -1.
        /// </summary>
        bool _originalMakePostPublic;
        /// <summary>
        /// True while an existing album is selected. Its negation is passed to View.UpdateHelpText.
        /// </summary>
        bool _bSelectedWebAlbum = false;
        /// <summary>
        /// When true, ShareCommand uploads as a new story with the current title, and deselecting
        /// an album keeps the description. It is reset to false after every share.
        /// </summary>
        bool _bNewStoryPath = false;

        public ILoginViewModel LoggingInViewModel
        {
            set
            {
                if (_loginViewModel != value)
                {
                    _loginViewModel = value;
                    OnPropertyChanged ("LoggingInViewModel");
                }
            }
            get
            {
                return _loginViewModel;
            }
        }

        public IAppModel CurrentApp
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
                    OnPropertyChanged ("CurrentApp");
                }
            }
        }
        public bool IsUploading
        {
            get { return _isUploading; }
            set
            {
                if (_isUploading != value)
                {
                    _isUploading = value;
                    OnPropertyChanged ("IsUploading");
                }
            }
        }

        public IOperationStatus UploadingOp
        {
            set
            {
                if (_uploadingOp != value)
                {
                    _uploadingOp = value;
                    OnPropertyChanged ("UploadingOp");
                }
            }
            get
            {
                return _uploadingOp;
            }
        }

        public ObservableCollection<IPicture> PicsToPost
        {
            get
            {
                return _picsToPost;
            }
            set 
            {
                if (_picsToPost != value)
                {
                    _picsToPost = value;
                    OnPropertyChanged ("PicsToPost");
                }
            }
        }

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
                    OnPropertyChanged ("SelectedPics");
                }
            }
        }

        public ObservableCollection<ISimpleWebAlbum> WebAlbums
        {
            get
            {
                return _WebAlbums;
            }
            set 
            {
                if (_WebAlbums != value)
                {
                    _WebAlbums = value;
                    OnPropertyChanged ("WebAlbums");
                }
            }
        }

        public bool IsNewWebAlbum
        {
            get { return _IsNewWebAlbum; }
            set 
            {
                if (_IsNewWebAlbum != value)
                {
                    _IsNewWebAlbum = value;
                    OnPropertyChanged ("IsNewWebAlbum");
                }
            }
        }

        /// <summary>
        /// Choosing an album copies its description and public flag into the dialog; going back to
        /// -1 restores the saved public flag. For example, moving from -1 to 2 saves
        /// MakePostPublic, sets IsNewWebAlbum to false, and copies the third album's Description
        /// and IsPublic. Moving from 2 back to -1 clears the description and restores the saved
        /// flag.
        /// </summary>
        public int AlbumIndex
        {
            set
            {
                if (_albumIndex != value)
                {
                    // The flag is saved only when leaving -1. Switching from one album to another
                    // (2 to 3) therefore does not overwrite the saved value with the first album's
                    // IsPublic.
                    if (value != -1 && _albumIndex == -1)
                    {
                        _originalMakePostPublic = CurrentApp.MakePostPublic;
                    }
                    _albumIndex = value;
                    OnPropertyChanged ("AlbumIndex");
                    IsNewWebAlbum = (_albumIndex == -1);
                    if (_albumIndex != -1)
                    {
                        ISimpleWebAlbum item = GetWebAlbum (_albumIndex);
                        // An index past the end of WebAlbums yields null: nothing is copied, but
                        // the index still counts as a selected album.
                        if (item != null)
                        {
                            Description = item.Description;
                            CurrentApp.MakePostPublic = item.IsPublic;
                        }
                        _bSelectedWebAlbum = true;
                    }
                    else
                    {
                        _bSelectedWebAlbum = false;
                        if (_bNewStoryPath == false)
                        {
                            Description = string.Empty;
                        }
                        CurrentApp.MakePostPublic = _originalMakePostPublic;
                    }

                    // The view is told to show help text only while no existing album is selected.
                    View.UpdateHelpText(_bSelectedWebAlbum == false);
                }
            }
            get
            {
                return _albumIndex;
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged ("Title");
                }
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set 
            {
                if (_description != value)
                {
                    _description = value;
                    OnPropertyChanged ("Description");
                }
            }
        }

        /// <summary>
        /// The explicit IShareUI implementation reads and writes the same context held by the base
        /// class.
        /// </summary>
        object IShareUI.MyContext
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

        // Public methods
        public ShareAlsarelViewModel (IEventAggregator eventAggr, 
                                    IRegionManager regMgr, 
                                    IUnityContainer container,
                                    IShareAlsarelView view,
                                    IAppModel appModel,
                                    ILibraryProvider libraryProvider,
                                    ILoginViewModel loginVM)
            : base (eventAggr, regMgr)
        {
            CurrentApp = appModel;
            _container = container;
            // CurrentApp must be assigned first, because its MakePostPublic value seeds the saved
            // public flag.
            _originalMakePostPublic = CurrentApp.MakePostPublic;
            View = view;
            View.ViewModel = this;
            _libraryProvider = libraryProvider;
            _loginViewModel = loginVM;
            // The login view model gets this view model as its context, and its PropertyChanged is
            // watched so that hiding the login view can close the dialog or load albums.
            _loginViewModel.MyContext = this;
            _loginViewModel.PropertyChanged += new PropertyChangedEventHandler(_loginViewModel_PropertyChanged);

            // The handler is built once here, so PicturesUploaded and DisconnectUploadOp attach
            // and detach the same instance.
            _opStateChangedHandler = new PropertyChangedEventHandler (op_PropertyChanged);
            // Commands
            CancelCommand = new AppCommand<object>(OnCancelCommand);
            // ShareCommand is enabled only when CanShare holds; UpdateCanExecutes re-evaluates it.
            ShareCommand = new AppCommand<object>(OnShareCommand, CanShare);
            RemoveCommand = new AppCommand<object>(OnRemoveCommand);
            UpdateSelectionCommand = new AppCommand<object>(OnUpdateSelectionCommand);
            PasteCommand = new AppCommand<object>(OnPasteCommand, CanPasteCommand);
            DeleteSelectionsCommand = new AppCommand<object>(OnDeleteSelectionsCommand, CanDeleteSelectionsCommand);
            CancelUploadCommand = new AppCommand<object>(OnCancelUploadCommand);

            // Subscriptions
            EventAggregator.GetEvent<PicturesUploadedEvent>().Subscribe(PicturesUploaded, ThreadOption.UIThread, false);
        }

        public void Share(IList<IPicture> picsToShare)
        {
            Share (string.Empty, picsToShare);
        }
        
        /// <summary>
        /// The album's pictures are added in the order ModelUtilities sorts them.
        /// </summary>
        public void ShareAlbum (IAlbum albumToShare)
        {
            Share (albumToShare.Name, ModelUtilities.GetAlbumSortedPictures (albumToShare));
        }

        /// <summary>
        /// A null or empty list does nothing. Otherwise the pictures are appended without
        /// duplicates, and the command states are refreshed.
        /// </summary>
        public void Paste(IList<IPicture> clipPics, IAlbum sourceAlbum)
        {
            if ((clipPics != null) && (clipPics.Count > 0))
            {
                AddNewPics (clipPics);
                UpdateCanExecutes ();
            }
        }

        /// <summary>
        /// The type of the first dropped element decides how the whole array is read: pictures are
        /// added directly, and albums or album covers contribute all of their album's pictures.
        /// Drops that are not an object array, or that are empty, are ignored.
        /// </summary>
        public void AddNew(object parentContext, object source, object dataToDrop, bool isMove, IDragSource ds)
        {
            if (dataToDrop is object[])
            {
                object[] dropObjs = dataToDrop as object[];
                if (dropObjs.Count() > 0)
                {
                    if (dropObjs[0] is IPicture)
                    {
                        IList<IPicture> dropPics = new List<IPicture>();
                        foreach (object item in dropObjs)
                        {
                            dropPics.Add (item as IPicture);
                        }
                        AddNewPics (dropPics);
                    }
                    else if (dropObjs[0] is IAlbum)
                    {
                        foreach (IAlbum item in dropObjs)
                        {
                            AddAlbumPics (item);
                        }
                    }
                    else if (dropObjs[0] is IAlbumCover)
                    {
                        foreach (IAlbumCover item in dropObjs)
                        {
                            AddAlbumPics (item.CurrentAlbum);
                        }
                    }
                    UpdateCanExecutes ();
                }
            }
        }

        /// <summary>
        /// The drop-target queries below always answer false, so drops never insert at a position
        /// or import; they only append through AddNew.
        /// </summary>
        public void Insert(object parentContext, object target, object dataToDrop, bool isMove, IDragSource ds)
        {
            //Do nothing for this VM
        }

        public bool IsInsertInto(object parentContext, object dataToDrop)
        {
            return false;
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

        // Private methods
        void op_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only when the State property changes to Done. Dispatcher.Invoke runs
            // CatchErrors on the UI dispatcher whatever thread raised the change, because
            // CatchErrors sets bound properties and shows alerts.
            if (((e.PropertyName.Equals ("State", StringComparison.InvariantCultureIgnoreCase)) &&
                 ((sender as IOperationStatus).State == NGOperationState.Done)))
            {
                Application.Current.Dispatcher.Invoke (DispatcherPriority.Normal, (Action)(() => { CatchErrors (); }));
            }
        }

        void _loginViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Acts only when the login view has just been hidden. If the user is still not logged
            // in, this counts as a cancel and the dialog closes. Otherwise the albums load and the
            // commands refresh, since CanShare depends on the login view being hidden.
            if ((e.PropertyName.Equals ("ShowView", StringComparison.InvariantCultureIgnoreCase)) && 
                 (_loginViewModel.ShowView == false))
            {
                if (_appModel.ServerLibrary.LoggedIn == false)
                {
                    OnCancelCommand (null);
                }
                else
                {
                    GetWebAlbums ();
                    UpdateCanExecutes ();
                }
            }
        }

        void PicturesUploaded (AlsarelUIEventArgs eventArgs)
        {
            // Only events whose context the base class accepts as this view model's are handled.
            if (IsValidContext (eventArgs.Context))
            {
                // Any previous operation is detached first, so that its later state changes no
                // longer reach this view model.
                if (_uploadingOp != null)
                {
                    DisconnectUploadOp ();
                }
                UploadingOp = eventArgs.Payload as IOperationStatus;
                if (_uploadingOp != null)
                {
                    _uploadingOp.PropertyChanged += _opStateChangedHandler;
                }
                // If there is no status, or it is already Done, no further State change will
                // arrive, so the result is handled right away.
                if ((_uploadingOp == null) || (_uploadingOp.State == NGOperationState.Done))
                {
                    // CatchErrors returns false only when no error is reported and _bIsCancelled
                    // was already set on entry. This branch then detaches, logs a successful post
                    // and closes the view.
                    if (CatchErrors () == false)
                    {
                        DisconnectUploadOp ();
                        NGAnalyticsSession.GetInstance ().AddEvent (NGAnalyticsSession.EventType.SHARE_POST, true, _picsToPost.Count);
                        CloseView ();
                    }
                }
            }
        }

        void OnCancelCommand(object arg) 
        {
            CloseView ();
        }

        /// <summary>
        /// Cancels only an operation that exists and has not yet reached Done. Completion then
        /// flows through op_PropertyChanged and CatchErrors.
        /// </summary>
        void OnCancelUploadCommand(object arg) 
        { 
            if (_uploadingOp != null)
            {
                if (_uploadingOp.State != NGOperationState.Done)
                {
                    _uploadingOp.Cancel ();
                }
            }
        }

        void OnPasteCommand(object arg)
        {
            if ((_appModel.CopiedPics != null) && (_appModel.CopiedPics.Count > 0))
            {
                Paste (_appModel.CopiedPics, _appModel.SourceAlbum);
            }
        }

        /// <summary>
        /// Pasting is possible only while the app holds at least one copied picture.
        /// </summary>
        bool CanPasteCommand(object param)
        {
            return ((_appModel.CopiedPics != null) && (_appModel.CopiedPics.Count > 0));
        }

        /// <summary>
        /// The post parameters are a snapshot of the current title, description, public flag and
        /// picture list, with photo content types for both Facebook and 500px. ToList copies the
        /// list, so later edits to PicsToPost do not change this post.
        /// </summary>
        void OnShareCommand(object arg)
        {
            NGPostParams postParams = new NGPostParams ()
            {
                Title = _title,
                Description = _description,
                MakePublic = CurrentApp.MakePostPublic,
                FBPostType = NGFacebookContentType.PHOTO,
                FiveHundredPxPostType = NGFiveHundredPxContentType.PHOTO,
                PicsToPost = _picsToPost.ToList ()
            };

            // Posts into the selected existing album unless the new-story path is set. If the
            // index finds no album, nothing is uploaded and IsUploading stays false.
            if ((_bNewStoryPath == false) && (_albumIndex != -1))
            {
                ISimpleWebAlbum albumPosted = GetWebAlbum(_albumIndex);
                if (albumPosted != null)
                {
                    IsUploading = true;
                    _libraryProvider.AddPictures(MyContext, albumPosted, postParams, _appModel.ServerLibrary, _appModel.CurrentAppInstance.LibraryManager);
                }
            }
            else
            {
                // For a new upload, the title is replaced by the view's new story name unless the
                // new-story path is set, in which case the current title is kept.
                if (_bNewStoryPath == false)
                {
                    _title = View.GetNewWebStoryName ();
                    postParams.Title = _title;
                }
                IsUploading = true;
                _libraryProvider.UploadPictures (MyContext, _appModel.ServerLibrary, postParams);
            }

            _bNewStoryPath = false;
        }

        bool CanShare(object param)
        {
            // Requires at least one picture and a login view model whose view is hidden, so
            // sharing stays disabled while the login dialog is up.
            return ((_picsToPost != null) && 
                    (_picsToPost.Count > 0) &&
                    (_loginViewModel != null) &&
                     (_loginViewModel.ShowView == false));
        }

        /// <summary>
        /// A picture argument removes just that picture, and a null argument removes every selected
        /// picture and clears the selection. A non-null argument that is not a picture removes
        /// nothing. Removing the last picture closes the dialog through CheckShouldClose.
        /// </summary>
        void OnRemoveCommand(object arg)
        {
            if (arg != null)
            {
                IPicture removeMe = arg as IPicture;
                if (removeMe != null)
                {
                    _picsToPost.Remove (removeMe);
                }
            }
            else
            {
                if (_selections != null)
                {
                    foreach (IPicture selected in _selections)
                    {
                        PicsToPost.Remove (selected);
                    }
                }
                SelectedPics.Clear ();
            }
            UpdateCanExecutes ();
            CheckShouldClose ();
        }

        /// <summary>
        /// Works like the null-argument path of OnRemoveCommand, but only runs when a selection
        /// collection exists.
        /// </summary>
        void OnDeleteSelectionsCommand(object arg)
        {
            if (_selections != null)
            {
                foreach (IPicture item in _selections)
                {
                    PicsToPost.Remove (item);
                }
                SelectedPics.Clear ();
                UpdateCanExecutes ();
                CheckShouldClose ();
            }
        }

        bool CanDeleteSelectionsCommand(object param)
        {
            return ((SelectedPics != null) && (SelectedPics.Count > 0));
        }

        /// <summary>
        /// The selection is replaced by a new collection built from the items the UI passes in,
        /// each treated as a picture. The delete command is then re-evaluated.
        /// </summary>
        void OnUpdateSelectionCommand(object selections)
        {
            if (selections != null)
            {
                IEnumerable<object> selects = selections as IEnumerable<object>;
                ObservableCollection<IPicture> picks = new ObservableCollection<IPicture> ();
                foreach (IPicture item in selects)
                {
                    picks.Add (item);
                }
                SelectedPics = picks;
                UpdateCanExecutes ();
            }
        }

        /// <summary>
        /// Only these two commands have CanExecute rules that depend on the list, the selection and
        /// the login state. Paste's rule depends on the app's copied pictures.
        /// </summary>
        void UpdateCanExecutes()
        {
            ShareCommand.RaiseCanExecuteChanged ();
            DeleteSelectionsCommand.RaiseCanExecuteChanged ();
        }

        /// <summary>
        /// Walks WebAlbums to the given position and returns null for a negative or out-of-range
        /// index. For example, index 2 with two albums returns null.
        /// </summary>
        ISimpleWebAlbum GetWebAlbum(int albumIndex)
        {
            ISimpleWebAlbum ret = null;
            int index = 0;
            foreach (ISimpleWebAlbum item in WebAlbums)
            {
                if (index == albumIndex)
                {
                    ret = item;
                    break;
                }
                ++index;
            }
            return ret;
        }

        /// <summary>
        /// Pictures are added before the view is shown. Without a login, the login view is opened
        /// and the commands are refreshed so that Share stays disabled; with one, the albums are
        /// loaded.
        /// </summary>
        void Share(string title, IList<IPicture> picsToShare)
        {
            AddNewPics (picsToShare);
            View.ShowView (MyContext);
            if (_appModel.ServerLibrary.LoggedIn == false)
            {
                _loginViewModel.ShowLogin ();
                UpdateCanExecutes ();
            }
            else
            {
                GetWebAlbums ();
            }
        }

        /// <summary>
        /// The server's album list is copied on a background task. The assignment to WebAlbums runs
        /// after the await, on the context captured when GetWebAlbums was called.
        /// </summary>
        async void GetWebAlbums()
        {
            WebAlbums = await Task.Factory.StartNew<ObservableCollection<ISimpleWebAlbum>> (() => 
            { 
                ObservableCollection<ISimpleWebAlbum> ret = new ObservableCollection <ISimpleWebAlbum> (); 
                foreach (ISimpleWebAlbum item in _appModel.ServerLibrary.WebAlbums)
                {
                    ret.Add (item);
                }
                return ret;
            });
        }

        void CloseView()
        {
            View.CloseView ();
        }

        /// <summary>
        /// The dialog closes itself as soon as there is nothing left to post.
        /// </summary>
        void CheckShouldClose()
        {
            if ((_picsToPost == null) || (_picsToPost.Count == 0))
            {
                OnCancelCommand (null);
            }
        }

        /// <summary>
        /// Duplicates are checked by reference. Adding the same picture object twice keeps one
        /// entry, and PrepPicture runs only the first time.
        /// </summary>
        void AddNewPics(IList<IPicture> pics)
        {
            foreach (IPicture pic in pics)
            {
                if (PictureInList (pic) == false)
                {
                    PrepPicture (pic);
                    PicsToPost.Add (pic);
                }
            }
        }

        /// <summary>
        /// Sets the web fields on the picture object itself. The caption is cut to its first 140
        /// characters: a 200-character caption becomes 140, and a 50-character one stays whole.
        /// </summary>
        void PrepPicture(IPicture pic)
        {
            pic.WebTitle = pic.Name;
            pic.WebCaption = pic.Caption.Substring (0, 
                                                    (pic.Caption.Length > 140)?140:pic.Caption.Length);
        }

        void AddAlbumPics(IAlbum album)
        {
            foreach (IPicture pic in album.Pictures)
            {
                if (PictureInList (pic) == false)
                {
                    PrepPicture (pic);
                    PicsToPost.Add (pic);
                }
            }
        }

        /// <summary>
        /// A linear scan using reference equality, so adding n pictures costs on the order of n
        /// squared comparisons.
        /// </summary>
        bool PictureInList(IPicture pic)
        {
            int count = PicsToPost.Where (p => p == pic).Count ();
            return (count > 0);
        }

        /// <summary>
        /// Flattens pictures, albums and album covers into one list of pictures. It does not remove
        /// duplicates, and elements of other types are dropped.
        /// </summary>
        IList<IPicture> ToPicList(object[] pics)
        {
            IList<IPicture> ret = new List<IPicture>();
            foreach (object p in pics)
            {
                if (p is IPicture)
                {
                    ret.Add (p as IPicture);
                }
                else if (p is IAlbum)
                {
                    foreach (IPicture picInAlbum in (p as IAlbum).Pictures)
                    {
                        ret.Add (picInAlbum);
                    }

                }
                else if (p is IAlbumCover)
                {
                    foreach (IPicture picInAlbum in (p as IAlbumCover).CurrentAlbum.Pictures)
                    {
                        ret.Add (picInAlbum);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Detaches with the stored handler instance and clears the field directly, so no
        /// UploadingOp change notification is raised.
        /// </summary>
        void DisconnectUploadOp()
        {
            if (_uploadingOp != null)
            {
                _uploadingOp.PropertyChanged -= _opStateChangedHandler;
                _uploadingOp = null;
            }
        }

        /// <summary>
        /// Clears IsUploading first, then handles the cases in order: an error report, a newly
        /// shown cancellation, and otherwise a success that is logged and closes the view. When
        /// ReportCancellation shows its alert, the flag is reset here, so the next upload starts
        /// clear. The result is false only when _bIsCancelled was true on entry and no error was
        /// reported.
        /// </summary>
        bool CatchErrors()
        {
            bool ret = false;
            IsUploading = false;
            if (ReportPostErrors () == true)
            {
                ret = true;
                DisconnectUploadOp ();
                NGAnalyticsSession.GetInstance ().AddEvent (NGAnalyticsSession.EventType.SHARE_POST, false, _picsToPost.Count);
            }
            else if ((_bIsCancelled == false) && (ReportCancellation () == true))
            {
                ret = true;
                DisconnectUploadOp ();
                _bIsCancelled = false;
            }
            else if (_bIsCancelled == false)
            {
                ret = true;
                DisconnectUploadOp ();
                NGAnalyticsSession.GetInstance ().AddEvent (NGAnalyticsSession.EventType.SHARE_POST, true, _picsToPost.Count);
                CloseView ();
            }
            return ret;
        }

        /// <summary>
        /// An error flag on the status shows a one-button alert; its message uses the plural or
        /// singular wording depending on whether more than one picture is queued.
        /// </summary>
        bool ReportPostErrors()
        {
            bool ret = false;
            if ((_uploadingOp != null) && (_uploadingOp.Error == true))
            {
                ret = true;
                IAlertViewModel alert = _container.Resolve<IAlertViewModel>();
                alert.MyContext = this;
                alert.AlertButtons = AlertButton.OK;
                alert.Caption = Resources.Common.Properties.Resources.PictureUploadFailureCaption;
                alert.Message = string.Format (Resources.Common.Properties.Resources.PictureUploadFailureMessage,
                                               (PicsToPost.Count > 1) ? Resources.Common.Properties.Resources.MultiplePictures : Resources.Common.Properties.Resources.SinglePicture);
                alert.ShowAlert ();
            }
            return ret;
        }

        /// <summary>
        /// The alert is shown only when the flag is clear and the operation reports cancellation,
        /// and then the flag is set. In every other case the flag is cleared, so the return value
        /// tells whether an alert was just shown.
        /// </summary>
        bool ReportCancellation()
        {
            if ((_bIsCancelled == false) && (_uploadingOp != null) && (_uploadingOp.IsCanceled == true))
            {
                _bIsCancelled = true;
                IAlertViewModel alert = _container.Resolve<IAlertViewModel>();
                alert.MyContext = this;
                alert.AlertButtons = AlertButton.OK;
                alert.Caption = Resources.Common.Properties.Resources.UploadPicturesBatchOperation;
                alert.Message = Resources.Common.Properties.Resources.UploadPicturesCancelledMessage;
                alert.ShowAlert ();
            }
            else
            {
                _bIsCancelled = false;
            }
            return _bIsCancelled;
        }
    }
}
