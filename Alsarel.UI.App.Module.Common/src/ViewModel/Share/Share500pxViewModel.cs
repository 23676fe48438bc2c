/*
 * Collects pictures for posting to 500px and sends them as one upload. Pictures arrive through
 * Share, ShareAlbum, paste and drag-drop, and land in PicsToPost with duplicates skipped and web
 * title and caption prepared. Share shows the view, then goes through app login, OAuth token
 * acquisition or stored tokens, and ends in GetUserLimits, whose result sets UploadLimit so
 * EvalUploadLimit can choose LimitMode. ShareCommand hands a copy of the list to the library
 * provider; the PicturesUploadedEvent returns an operation status, and CatchErrors settles it once
 * its State is Done. UpdateCanExecutes must follow any change to pictures, selection or limits so
 * bound buttons refresh.
 */
using LFWrapper;
using Alsarel.UI.App.Module.Common.View.Share;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Common.Interfaces;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.UI.Images.Provider.Common.Events;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using System.Windows;
using System.Windows.Threading;
using rUI = Alsarel.Resources.Common.Properties.Resources;

namespace Alsarel.UI.App.Module.Common.ViewModel.Share
{
    /// <summary>
    /// Implements IShareUI as the entry point for sharing, IDropTarget so pictures, albums and
    /// album covers can be dropped or inserted, and IPasteContext for clipboard pictures.
    /// </summary>
    public class Share500pxViewModel : ViewModelBase, IShare500pxViewModel, IShareUI, IDropTarget, IPasteContext
    {
        #region Commands

        /// <summary>
        /// Gets or sets the 500px Cancel command.
        /// </summary>
        /// <value>
        /// The Cancel command.
        /// </value>
        public AppCommand<object> CancelCommand { get; set; }
        /// <summary>
        /// Enabled through CanShare, which needs a non-empty list, a hidden login view and
        /// LimitMode none.
        /// </summary>
        public AppCommand<object> ShareCommand { get; set; }
        public AppCommand<object> PasteCommand { get; set; }
        public AppCommand<object> DeleteSelectionsCommand { get; set; }
        public AppCommand<object> RemoveCommand { get; set; }
        public AppCommand<object> UpdateSelectionCommand { get; set; }
        /// <summary>
        /// Has no CanExecute predicate; the handler itself ignores the call when there is no
        /// running operation.
        /// </summary>
        public AppCommand<object> CancelUploadCommand { get; set; }
        #endregion

        #region Properties

        /// <summary>
        /// The constructor points View.ViewModel back at this instance, and Auth500px casts View to
        /// Window to own the external login dialog.
        /// </summary>
        public IShare500pxView View { get; set; }

        private bool _isUploading = false;
        /// <summary>
        /// Set to true by OnShareCommand just before the upload starts, and set back to false by
        /// CatchErrors however the upload ends.
        /// </summary>
        public bool IsUploading
        {
            get { return _isUploading; }
            set
            {
                if (_isUploading != value)
                {
                    _isUploading = value;
                    OnPropertyChanged(@"IsUploading");
                }
            }
        }

        IOperationStatus _uploadingOp = null;
        /// <summary>
        /// Holds the status returned by PicturesUploadedEvent; DisconnectUploadOp clears the
        /// backing field directly, so clearing it raises no change notification.
        /// </summary>
        public IOperationStatus UploadingOp
        {
            get { return _uploadingOp; }
            set
            {
                if (_uploadingOp != value)
                {
                    _uploadingOp = value;
                    OnPropertyChanged(@"UploadingOp");
                }
            }
        }

        protected IAppModel _appModel;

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
                    OnPropertyChanged(@"CurrentApp");
                }
            }
        }

        #region Properties

        private ObservableCollection<IPicture> _picsToPost = new ObservableCollection<IPicture>();
        /// <summary>
        /// Created once in the constructor, so PicturesUploaded attaches and DisconnectUploadOp
        /// detaches the same handler instance.
        /// </summary>
        private PropertyChangedEventHandler _opStateChangedHandler;
        /// <summary>
        /// Order matters: Insert places dropped pictures at a target index. Each picture object
        /// appears at most once, because every add path checks PictureInList first.
        /// </summary>
        public ObservableCollection<IPicture> PicsToPost
        {
            get { return _picsToPost; }
            set
            {
                if (_picsToPost != value)
                {
                    _picsToPost = value;
                    OnPropertyChanged(@"PicsToPost");
                }
            }
        }

        private ObservableCollection<IPicture> _selections = new ObservableCollection<IPicture>();
        /// <summary>
        /// Replaced as a whole by OnUpdateSelectionCommand; the remove and delete handlers walk it
        /// and then clear it.
        /// </summary>
        public ObservableCollection<IPicture> SelectedPics
        {
            get { return _selections; }
            set
            {
                if (_selections != value)
                {
                    _selections = value;
                    OnPropertyChanged(@"SelectedPics");
                }
            }
        }

        private bool _IsFreeAccount = false;
        /// <summary>
        /// Set in GetUserLimits from upgrade_status, where a status of 0 counts as a free account.
        /// </summary>
        public bool IsFreeAccount
        {
            get { return _IsFreeAccount; }
            set
            {
                if (_IsFreeAccount != value)
                {
                    _IsFreeAccount = value;
                    OnPropertyChanged(@"IsFreeAccount");
                }
            }
        }
        /// <summary>
        /// ReportCancellation sets this when it raises the cancellation alert, and CatchErrors
        /// clears it right after, so it is false again once CatchErrors returns.
        /// </summary>
        bool _bIsCancelled = false;

        private int _UploadLimit = 0;
        /// <summary>
        /// Starts at 0, so any EvalUploadLimit run before GetUserLimits finishes gives LimitMode
        /// stop and disables sharing. A user with no upload_limit gets Int32.MaxValue, which no
        /// list count can exceed.
        /// </summary>
        public int UploadLimit
        {
            get { return _UploadLimit; }
            set
            {
                if (_UploadLimit != value)
                {
                    _UploadLimit = value;
                    OnPropertyChanged(@"UploadLimit");
                }
            }
        }

        /// <summary>
        /// Filled from upload_limit_expiry in GetUserLimits; nothing else in this class reads it.
        /// </summary>
        private DateTime _UploadLimitExpiry = DateTime.Now;
        public DateTime UploadLimitExpiry
        {
            get { return _UploadLimitExpiry; }
            set
            {
                if (_UploadLimitExpiry != value)
                {
                    _UploadLimitExpiry = value;
                    OnPropertyChanged(@"UploadLimitExpiry");
                }
            }
        }

        private UploadLimitMode _LimitMode = UploadLimitMode.none;
        /// <summary>
        /// The setter refreshes commands because CanShare depends on this value being none.
        /// </summary>
        public UploadLimitMode LimitMode
        {
            get { return _LimitMode; }
            set
            {
                if (_LimitMode != value)
                {
                    _LimitMode = value;
                    OnPropertyChanged(@"LimitMode");
                    UpdateCanExecutes();
                }
            }
        }

        private int _OverLimit = 0;
        /// <summary>
        /// Number of pictures beyond UploadLimit. For example, a limit of 10 with 12 queued
        /// pictures gives 2.
        /// </summary>
        public int OverLimit
        {
            get { return _OverLimit; }
            set
            {
                if (_OverLimit != value)
                {
                    _OverLimit = value;
                    OnPropertyChanged(@"OverLimit");
                    // A value of zero or less forces LimitMode to none, and that setter already
                    // refreshes commands. Only the positive branch has to refresh them itself.
                    if (_OverLimit <= 0)
                        LimitMode = UploadLimitMode.none;
                    else
                        UpdateCanExecutes();
                }
            }
        }
        #endregion

        #region LoginViewModel

        ILoginViewModel _loginViewModel = null;
        /// <summary>
        /// The login view model whose ShowView changes drive _loginViewModel_PropertyChanged.
        /// CanShare also blocks sharing while that view is shown.
        /// </summary>
        public ILoginViewModel LoggingInViewModel
        {
            get { return _loginViewModel; }
            set
            {
                if (_loginViewModel != value)
                {
                    _loginViewModel = value;
                    OnPropertyChanged(@"LoggingInViewModel");
                }
            }
        }
        #endregion
        #endregion

        #region Members

        protected IUnityContainer _container = null;
        protected ILibraryProvider _libraryProvider;
        /// <summary>
        /// Consumer credentials given to _oAuthHelper, which signs the requests made by requestApi.
        /// </summary>
        const string _consumerKey = "YOUR_500PX_CONSUMER_KEY";
        const string _consumerSecretKey = "YOUR_500PX_CONSUMER_SECRET";
        /// <summary>
        /// Its access token and secret must be set before GetUserLimits runs. Share, Auth500px and
        /// the login handler each set them first.
        /// </summary>
        OAuthHelper _oAuthHelper = new OAuthHelper(_consumerKey, _consumerSecretKey);
        // The address comes from the appSettings key "500pxUserLimitUrl" when App.config has it.
        string _500pxUserLimitUrl = ConfigurationManager.AppSettings["500pxUserLimitUrl"] ?? @"https://api.500px.com/v1/users";
        #endregion

        #region Constructors

        /// <summary>
        /// Wires the view and login view model to this instance, creates the commands and
        /// subscribes to upload completion on the UI thread.
        /// </summary>
        public Share500pxViewModel(IEventAggregator eventAggr,
                                   IRegionManager regMgr,
                                   IUnityContainer container,
                                   IShare500pxView view,
                                   IAppModel appModel,
                                   ILibraryProvider libraryProvider,
                                   ILoginViewModel loginVM)
            : base(eventAggr, regMgr)
        {
            CurrentApp = appModel;
            _container = container;
            this.View = view;
            this.View.ViewModel = this;
            _libraryProvider = libraryProvider;
            _loginViewModel = loginVM;
            // The login view model gets this instance as its context, tying its login view to this
            // share window.
            _loginViewModel.MyContext = this;
            // When the login view closes, this handler resumes the share flow.
            _loginViewModel.PropertyChanged += new PropertyChangedEventHandler(_loginViewModel_PropertyChanged);

            // Built once here rather than per upload, so that -= in DisconnectUploadOp removes
            // what += added.
            _opStateChangedHandler = new PropertyChangedEventHandler(op_PropertyChanged);

            CancelCommand = new AppCommand<object>(OnCancelCommand);
            // Only ShareCommand, PasteCommand and DeleteSelectionsCommand have CanExecute
            // predicates. UpdateCanExecutes refreshes just the first and last of these.
            ShareCommand = new AppCommand<object>(OnShareCommand, CanShare);
            RemoveCommand = new AppCommand<object>(OnRemoveCommand);
            UpdateSelectionCommand = new AppCommand<object>(OnUpdateSelectionCommand);
            PasteCommand = new AppCommand<object>(OnPasteCommand, CanPasteCommand);
            DeleteSelectionsCommand = new AppCommand<object>(OnDeleteSelectionsCommand, CanDeleteSelectionsCommand);
            CancelUploadCommand = new AppCommand<object>(OnCancelUploadCommand);
            //Event Handling
            EventAggregator.GetEvent<PicturesUploadedEvent>().Subscribe(PicturesUploaded, ThreadOption.UIThread);
        }
        #endregion

        #region Public API

        #region IShareUI

        /// <summary>
        /// Explicit interface member that forwards to the base class MyContext, which the upload
        /// call and the event context check use.
        /// </summary>
        object IShareUI.MyContext
        {
            get
            {
                return MyContext;
            }
            set
            {
                MyContext = value;
            }
        }


        /// <summary>
        /// Shares a picture list with an empty title; pictures already queued are skipped.
        /// </summary>
        public void Share(IList<IPicture> picsToShare)
        {
            Share(String.Empty, picsToShare);
        }

        /// <summary>
        /// Passes the album's pictures in the album's sorted order, with the album name as title.
        /// </summary>
        public void ShareAlbum(IAlbum albumToShare)
        {
            Share(albumToShare.Name, albumToShare.GetAlbumSortedPictures());
        }
        #endregion

        #region IPasteContext

        /// paste picture command
        public void Paste(IList<IPicture> clipPics, IAlbum sourceAlbum)
        {
            // A null or empty clipboard list does nothing.
            if (clipPics != null && clipPics.Count > 0)
            {
                AddNewPics(clipPics);
                UpdateCanExecutes();
            }
        }
        #endregion

        #region IDropTarget
        /// <summary>
        /// The type of the first dragged item picks the branch for the whole array. Albums and
        /// album covers are expanded to their pictures.
        /// </summary>
        public void AddNew(object parentContext, object source, object dataToDrop, bool isMove, IDragSource ds)
        {
            if (dataToDrop is object[])
            {
                object[] dragItems = dataToDrop as object[];
                if (dragItems.Count() > 0)
                {
                    if (dragItems[0] is IPicture)
                    {
                        IList<IPicture> picList = new List<IPicture>();
                        foreach (object pic in dragItems)
                            picList.Add(pic as IPicture);
                        AddNewPics(picList);
                    }
                    else if (dragItems[0] is IAlbum)
                    {
                        foreach (IAlbum album in dragItems)
                            AddAlbumPics(album);
                    }
                    else if (dragItems[0] is IAlbumCover)
                    {
                        foreach (IAlbumCover cover in dragItems)
                            AddAlbumPics(cover.CurrentAlbum);
                    }
                    // Runs after any of the three branches, so the limit check sees the new count
                    // before commands refresh.
                    EvalUploadLimit();
                    UpdateCanExecutes();
                }
            }
        }

        /// <summary>
        /// Puts dropped pictures before the target picture. If the target is not in PicsToPost,
        /// nothing is added.
        /// </summary>
        public void Insert(object parentContext, object target, object dataToDrop, bool isMove, IDragSource ds)
        {
            if (dataToDrop is object[] && target is IPicture)
            {
                IPicture targetPic = target as IPicture;
                object[] dragItems = dataToDrop as object[];
                int targetIdx = PicsToPost.IndexOf(targetPic);
                if (targetIdx != -1)
                {
                    // Unlike AddNew, ToPicList reads each item by its own type, so a mixed array
                    // of pictures, albums and covers is flattened.
                    IList<IPicture> pics = ToPicList(dragItems);
                    foreach (IPicture pic in pics)
                    {
                        if (PictureInList(pic))
                            continue;
                        PrepPicture(pic);
                        // The index advances after each insert to keep the drop order. For
                        // example, dropping A and B on the target at index 2 puts A at 2 and B at
                        // 3, and the target moves to 4. Skipped duplicates do not advance it.
                        PicsToPost.Insert(targetIdx, pic);
                        ++targetIdx;
                    }
                    EvalUploadLimit();
                    UpdateCanExecutes();
                }
            }
        }

        /// <summary>
        /// The remaining drop-target members return fixed false values: no insert-into,
        /// insert-before, same-container or import behaviour.
        /// </summary>
        public bool IsInsertInto(object parentContext, object dataToDrop)
        {
            return false;
        }

        public bool IsInsertBefore
        {
            get { return false; }
        }

        public bool IsSameContainerDrop() { return false; }

        public bool CanImportInto { get { return false; } }

        public bool IsImportInto(IDragSource ds) { return false; }
        #endregion
        #endregion

        #region Event Handling

        /// <summary>
        /// Reacts only when State becomes Done. The status may raise this off the UI thread, so
        /// CatchErrors is run through the dispatcher, and Invoke waits for it to finish.
        /// </summary>
        void op_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(@"State", StringComparison.InvariantCultureIgnoreCase))
            {
                if ((sender as IOperationStatus).State == NGOperationState.Done)
                {
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            CatchErrors();
                        }));
                }
            }
        }

        /// <summary>
        /// Runs the share flow again once the login view hides. If the user is still not logged in,
        /// the window closes. Missing stored 500px tokens lead to the external login; otherwise the
        /// stored tokens are loaded and limits fetched.
        /// </summary>
        private void _loginViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName.Equals(@"ShowView", StringComparison.InvariantCultureIgnoreCase))
            {
                if(!_loginViewModel.ShowView)
                {
                    //back from logging in...
                    if (!_appModel.ServerLibrary.LoggedIn)
                    {
                        OnCancelCommand(null);
                        return;
                    }
                    if(String.IsNullOrWhiteSpace(_appModel.ServerLibrary.Token500px) ||
                        String.IsNullOrWhiteSpace(_appModel.ServerLibrary.TokenSecret500px))
                    {
                        Auth500px();
                    }
                    else
                    {
                        _oAuthHelper.AccessToken = _appModel.ServerLibrary.Token500px;
                        _oAuthHelper.AccessTokenSecret = _appModel.ServerLibrary.TokenSecret500px;
                        GetUserLimits();
                    }
                }
            }
        }
        #endregion

        #region Command Handling

        /// <summary>
        /// Ignores events raised for other contexts. A previous operation is detached first so
        /// handlers do not pile up across uploads.
        /// </summary>
        void PicturesUploaded(AlsarelUIEventArgs eventArgs)
        {
            if (IsValidContext(eventArgs.Context))
            {
                if(_uploadingOp != null)
                    DisconnectUploadOp();
                UploadingOp = eventArgs.Payload as IOperationStatus;
                // The handler is attached before State is checked, so a change to Done after this
                // check still reaches op_PropertyChanged.
                if(_uploadingOp != null)
                    _uploadingOp.PropertyChanged += _opStateChangedHandler;
                // A missing status or one already Done is settled here at once. Otherwise
                // op_PropertyChanged settles it when State reaches Done.
                if (_uploadingOp == null || _uploadingOp.State == NGOperationState.Done)
                {
                    if(!CatchErrors())
                    {
                        DisconnectUploadOp();
                        NGAnalyticsSession.GetInstance().AddEvent(NGAnalyticsSession.EventType.Post_Controls_PostClicked, true, _picsToPost.Count);
                        CloseView();
                    }
                }
            }
        }

        void OnCancelCommand(object arg)
        {
            CloseView();
        }

        /// <summary>
        /// Cancel is asked only of an operation that exists and is not yet Done.
        /// </summary>
        void OnCancelUploadCommand(object arg)
        {
            if (_uploadingOp != null && _uploadingOp.State != Models.NGOperationState.Done)
                _uploadingOp.Cancel();
        }

        /// <summary>
        /// Pastes the app model's copied pictures. The same null-or-empty test backs
        /// CanPasteCommand.
        /// </summary>
        void OnPasteCommand(object arg)
        {
            if (_appModel.CopiedPics != null && _appModel.CopiedPics.Count > 0)
            {
                Paste(_appModel.CopiedPics, _appModel.SourceAlbum);
            }
        }

        bool CanPasteCommand(object param)
        {
            return _appModel.CopiedPics != null && _appModel.CopiedPics.Count > 0;
        }

        /// <summary>
        /// Posts with an empty title and description, public visibility and fixed content formats.
        /// ToList takes a snapshot, so later edits to PicsToPost do not change what is uploaded.
        /// </summary>
        void OnShareCommand(object arg)
        {
            NGPostParams p = new NGPostParams()
            {
                Title = String.Empty,
                Description = String.Empty,
                MakePublic = true,
                FBPostType = NGFacebookContentType.NativeFormat,
                FiveHundredPxPostType = NGFiveHundredPxContentType.ThumbnailAndText,
                PicsToPost = _picsToPost.ToList(),
            };
            // IsUploading is raised before the provider call, and only CatchErrors lowers it
            // again.
            IsUploading = true;
            _libraryProvider.UploadPictures(MyContext, _appModel.ServerLibrary, p);
        }

        /// <summary>
        /// For example, 3 queued pictures, a hidden login view and LimitMode none enable sharing.
        /// LimitMode exceed or stop disables it whatever the count.
        /// </summary>
        bool CanShare(object param)
        {
            return _picsToPost != null &&
                    _picsToPost.Count > 0 &&
                    _loginViewModel != null && !_loginViewModel.ShowView &&
                    LimitMode == UploadLimitMode.none;
        }

        /// <summary>
        /// A picture argument removes just that picture. A null argument removes every selected
        /// picture and clears the selection. Either way the limit is re-evaluated and the window
        /// closes if the list ends up empty.
        /// </summary>
        void OnRemoveCommand(object arg)
        {
            if (arg != null)
            {
                IPicture selPic = arg as IPicture;
                if (selPic != null)
                    _picsToPost.Remove(selPic);
            }
            else
            {
                if (_selections != null)
                {
                    // Iterates the selection collection while removing from PicsToPost; the two
                    // collections are separate, so the loop is not disturbed.
                    foreach (IPicture pic in _selections)
                        PicsToPost.Remove(pic);
                }
                SelectedPics.Clear();
            }
            EvalUploadLimit();
            UpdateCanExecutes();
            CheckShouldClose();
        }

        /// <summary>
        /// Same as OnRemoveCommand with a null argument, gated by CanDeleteSelectionsCommand.
        /// </summary>
        void OnDeleteSelectionsCommand(object arg)
        {
            if (_selections != null)
            {
                foreach (IPicture pic in _selections)
                    PicsToPost.Remove(pic);
                EvalUploadLimit();
                SelectedPics.Clear();
                UpdateCanExecutes();
                CheckShouldClose();
            }
        }

        bool CanDeleteSelectionsCommand(object param)
        {
            return SelectedPics != null && SelectedPics.Count > 0;
        }

        /// <summary>
        /// Expects the view's selected items as an IEnumerable of pictures and swaps in a new
        /// collection. Replacing the whole collection raises SelectedPics change notification.
        /// </summary>
        void OnUpdateSelectionCommand(object selections)
        {
            if (selections != null)
            {
                IEnumerable<object> selSet = selections as IEnumerable<object>;
                ObservableCollection<IPicture> sels = new ObservableCollection<IPicture>();
                foreach (IPicture pic in selSet)
                {
                    sels.Add(pic);
                }
                SelectedPics = sels;
                UpdateCanExecutes();
            }
        }

        /// <summary>
        /// Call RaiseCanExecuteChanged for commands which expect Canexecutes to be updated
        /// </summary>
        private void UpdateCanExecutes()
        {
            // PasteCommand is not refreshed here; its state follows the app model clipboard
            // instead.
            ShareCommand.RaiseCanExecuteChanged();
            DeleteSelectionsCommand.RaiseCanExecuteChanged();
        }
        #endregion

        #region Core Implementation

        /// <summary>
        /// Opens the external login window modally, and ShowDialog blocks until it closes. A failed
        /// login closes the share window. On success the tokens go to _oAuthHelper and to the app
        /// model, where Share looks for them first next time.
        /// </summary>
        private void Auth500px()
        {
            ILogin500pxViewModel viewModel = _container.Resolve<ILogin500pxViewModel>();
            viewModel.LoginUri = _appModel.ServerLibrary.Generate500pxLoginUri();
            IExternalLoginView view = _container.Resolve<IExternalLoginView>();
            view.ViewModel = viewModel;
            Window externalLogin = view as Window;
            // Owner is set so the login dialog stays above the share window.
            externalLogin.Owner = this.View as Window;
            externalLogin.ShowDialog();

            if (!viewModel.LoginResult)
            {
                OnCancelCommand(null);
                return;
            }
            _oAuthHelper.AccessToken = viewModel.AccessToken;
            _oAuthHelper.AccessTokenSecret = viewModel.AccessTokenSecret;
            _appModel.Token500px = _oAuthHelper.AccessToken;
            _appModel.TokenSecret500px = _oAuthHelper.AccessTokenSecret;

            GetUserLimits();
        }

        /// <summary>
        /// An exception from the request returns quietly and leaves the limits as they were. A
        /// blank body starts the external login again, and a parse failure is swallowed too.
        /// </summary>
        async void GetUserLimits()
        {
            string responseBody;
            try
            {
                responseBody = await requestApi(_500pxUserLimitUrl);
            }
            catch (Exception)
            {
                return;
            }
            if (String.IsNullOrWhiteSpace(responseBody))
                Auth500px();
            else
            {
                try
                {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    UserResponse response = serializer.Deserialize<UserResponse>(responseBody);
                    User500px user = response.user;
                    // For example, upload_limit 25 sets the limit to 25, upload_limit 0 leads to
                    // LimitMode stop, and a missing value becomes Int32.MaxValue.
                    UploadLimit = user.upload_limit.HasValue ? user.upload_limit.Value : Int32.MaxValue;
                    UploadLimitExpiry = user.upload_limit_expiry;
                    IsFreeAccount = user.upgrade_status == 0;
                    EvalUploadLimit();
                    UpdateCanExecutes();
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Determine limit mode of upload behavior
        /// </summary>
        void EvalUploadLimit()
        {
            // For example, limit 0 gives stop whatever the count. Limit 5 with 7 pictures gives
            // exceed with OverLimit 2, and limit 5 with 5 pictures gives none.
            if (UploadLimit == 0)
                LimitMode = UploadLimitMode.stop;
            else if (PicsToPost.Count > UploadLimit)
            {
                LimitMode = UploadLimitMode.exceed;
                OverLimit = PicsToPost.Count - UploadLimit;
            }
            else
                LimitMode = UploadLimitMode.none;
        }
        

        /// <summary>
        /// Queues the pictures and shows the view before any login, so they are visible while login
        /// or auth dialogs run. The title argument is not read here.
        /// </summary>
        private void Share(String title, IList<IPicture> picsToShare)
        {
            AddNewPics(picsToShare);
            View.ShowView(MyContext);
            if (!_appModel.ServerLibrary.LoggedIn)
            {
                _loginViewModel.ShowLogin();
                UpdateCanExecutes();
                return;
            }
            else if(String.IsNullOrWhiteSpace(_appModel.ServerLibrary.Token500px) ||
                    String.IsNullOrWhiteSpace(_appModel.ServerLibrary.TokenSecret500px))
            {
                // The external login opens only when both the server library and the app model
                // lack a 500px token or secret.
                if (String.IsNullOrWhiteSpace(_appModel.Token500px) || String.IsNullOrWhiteSpace(_appModel.TokenSecret500px))
                {
                    Auth500px();
                    return;
                }
            }
            // Tokens on the app model, set by Auth500px, win over the server library's whenever
            // the app model token is non-blank.
            if (!String.IsNullOrWhiteSpace(_appModel.Token500px))
            {
                _oAuthHelper.AccessToken = _appModel.Token500px;
                _oAuthHelper.AccessTokenSecret = _appModel.TokenSecret500px;
            }
            else
            {
                _oAuthHelper.AccessToken = _appModel.ServerLibrary.Token500px;
                _oAuthHelper.AccessTokenSecret = _appModel.ServerLibrary.TokenSecret500px;
            }
            GetUserLimits();
        }

        private void CloseView()
        {
            View.CloseView();
        }

        //Window is expected to close when no uploads are pending.
        private void CheckShouldClose()
        {
            // Runs after removals, so removing the last picture closes the window.
            if (_picsToPost == null || _picsToPost.Count == 0)
                OnCancelCommand(null);
        }

        /// <summary>
        /// Skips pictures already present, so sharing the same picture twice queues it once.
        /// </summary>
        private void AddNewPics(IList<IPicture> pics)
        {
            foreach(IPicture pic in pics)
            {
                if (!PictureInList(pic))
                {
                    PrepPicture(pic);
                    PicsToPost.Add(pic);
                }
            }
        }

        private void PrepPicture(IPicture pic)
        {
            // Changes the picture object itself. The caption is cut to its first 140 characters: a
            // 200-character caption keeps 140, and a 50-character one is unchanged.
            pic.WebTitle = pic.Name;
            pic.WebCaption = pic.Caption.Substring(0, pic.Caption.Length > 140 ? 140 : pic.Caption.Length);
        }

        private void AddAlbumPics(IAlbum album)
        {
            foreach (IPicture pic in album.Pictures)
            {
                if (!PictureInList(pic))
                {
                    PrepPicture(pic);
                    PicsToPost.Add(pic);
                }
            }
        }

        private bool PictureInList(IPicture pic)
        {
            // On interface values == compares references, so two distinct objects for the same
            // photo both count as new.
            int matches = PicsToPost.Where(p => p == pic).Count();
            return matches > 0;
        }

        /// <summary>
        /// Types other than picture, album or album cover are dropped. Duplicates are not removed
        /// here; Insert checks each picture.
        /// </summary>
        private IList<IPicture> ToPicList(object[] pics)
        {
            IList<IPicture> picList = new List<IPicture>();
            foreach (object p in pics)
            {
                if (p is IPicture)
                    picList.Add(p as IPicture);
                else if (p is IAlbum)
                {
                    foreach (IPicture pic in (p as IAlbum).Pictures)
                        picList.Add(pic);
                }
                else if (p is IAlbumCover)
                {
                    foreach (IPicture pic in (p as IAlbumCover).CurrentAlbum.Pictures)
                        picList.Add(pic);
                }
            }
            return picList;
        }

        /// <summary>
        /// Sends a GET with an OAuth Authorization header signed over the base url and query string
        /// separately. The body text is returned whatever the status code, and exceptions are
        /// rethrown to the caller.
        /// </summary>
        async Task<string> requestApi(String url, String queryParams = "")
        {
            try
            {
                HttpClient httpClient = new HttpClient();
                httpClient.MaxResponseContentBufferSize = Int32.MaxValue;
                httpClient.DefaultRequestHeaders.ExpectContinue = false;

                HttpRequestMessage httpMsg = new HttpRequestMessage();
                httpMsg.Method = new System.Net.Http.HttpMethod("GET");
                String target = String.IsNullOrWhiteSpace(queryParams) ? url : url + "?" + queryParams;
                httpMsg.RequestUri = new Uri(target);

                String token = _oAuthHelper.GetOAuthData(url, queryParams);
                httpMsg.Headers.Authorization = new AuthenticationHeaderValue("OAuth", token);
                HttpResponseMessage response = await httpClient.SendAsync(httpMsg);
                String responseBody = await response.Content.ReadAsStringAsync();

                return responseBody;

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Detaches the state handler and forgets the operation. Safe to call when no operation is
        /// held.
        /// </summary>
        private void DisconnectUploadOp()
        {
            if (_uploadingOp != null)
            {
                _uploadingOp.PropertyChanged -= _opStateChangedHandler;
                _uploadingOp = null;
            }
        }

        /// <summary>
        /// Checks in order: upload error, then cancellation, then success. The first match reports
        /// and detaches; success also records analytics and closes the window. Returns true when
        /// one of these branches handled the outcome.
        /// </summary>
        private bool CatchErrors()
        {
            bool state = false;
            IsUploading = false;
            if (ReportPostErrors())
            {
                state = true;
                DisconnectUploadOp();
                NGAnalyticsSession.GetInstance().AddEvent(NGAnalyticsSession.EventType.Post_Controls_PostClicked, false, _picsToPost.Count);
            }
            else if (!_bIsCancelled && ReportCancellation())
            {
                state = true;
                DisconnectUploadOp();
                _bIsCancelled = false;
            }
            else if (!_bIsCancelled)
            {
                state = true;
                DisconnectUploadOp();
                NGAnalyticsSession.GetInstance().AddEvent(NGAnalyticsSession.EventType.Post_Controls_PostClicked, true, _picsToPost.Count);
                CloseView();
            }
            return state;
        }

        /// <summary>
        /// Shows a failure alert when the operation reports an error. The message uses the plural
        /// wording when more than one picture is queued.
        /// </summary>
        bool ReportPostErrors()
        {
            bool errorReported = false;
            if (_uploadingOp != null && _uploadingOp.Error)
            {
                errorReported = true;
                IAlertViewModel alertVM = _container.Resolve<IAlertViewModel>();
                alertVM.MyContext = this;
                alertVM.AlertButtons = AlertButton.OK;
                alertVM.Caption = rUI.PictureUploadFailureCaption;
                alertVM.Message = String.Format(rUI.PictureUploadFailureMessage, (PicsToPost.Count > 1 ? rUI.MultiplePictures : rUI.SinglePicture));
                alertVM.ShowAlert();
            }
            return errorReported;
        }

        /// <summary>
        /// Shows the cancellation alert once for a cancelled operation and returns true. In every
        /// other case it clears the flag and returns false.
        /// </summary>
        bool ReportCancellation()
        {
            if (!_bIsCancelled && _uploadingOp != null && _uploadingOp.IsCanceled)
            {
                _bIsCancelled = true;
                IAlertViewModel alertVM = _container.Resolve<IAlertViewModel>();
                alertVM.MyContext = this;
                alertVM.AlertButtons = AlertButton.OK;
                alertVM.Caption = rUI.UploadPicturesBatchOperation;
                alertVM.Message = rUI.UploadPicturesCancelledMessage;
                alertVM.ShowAlert();
            }
            else
                _bIsCancelled = false;
            return _bIsCancelled;
        }


        #endregion
    }
}
