/*
 * Collects pictures into a list and posts them to Facebook through the library provider. Pictures
 * arrive through Share, ShareAlbum, paste or drag-and-drop. They are deduplicated by reference and
 * given a web title and a caption cut to 140 characters. Before sharing, the server library's
 * login and Facebook connection are checked, and the login view model or a modal Facebook login
 * window is shown when needed. Upload and account-association results arrive as operation objects
 * through event-aggregator events. Their State changes are handled on the UI thread, where
 * CatchErrors decides whether to prompt for login again, show an alert or close the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Common.Interfaces;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.UI.Images.Provider.Common.Events;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using System.Windows;
using Alsarel.UI.App.Module.Common.View.Share;
using System.ComponentModel;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using System.Collections.ObjectModel;
using LFWrapper;
using System.Windows.Threading;

namespace Alsarel.UI.App.Module.Common.ViewModel.Share
{
    using Alsarel.Resources.Common.Properties;
    /// <summary>
    /// Implements the share, drop and paste interfaces so that one picture list can be filled from
    /// share calls, drops and pastes. MyContext is passed to the view and to the upload, so that
    /// incoming upload events can be checked with IsValidContext.
    /// </summary>
    public class ShareFacebookViewModel : ViewModelBase, IShareFacebookViewModel, IShareUI, IDropTarget, IPasteContext
    {
        public AppCommand<object> CancelCommand
        {
            get;
            set;
        }

        public AppCommand<object> ShareCommand
        {
            get;
            set;
        }

        public AppCommand<object> PasteCommand
        {
            get;
            set;
        }

        public AppCommand<object> DeleteSelectionsCommand
        {
            get;
            set;
        }

        public AppCommand<object> RemoveCommand
        {
            get;
            set;
        }

        public AppCommand<object> UpdateSelectionCommand
        {
            get;
            set;
        }

        public AppCommand<object> CancelUploadCommand
        {
            get;
            set;
        }

        public IShareFacebookView View { get; set; }

        public IAppModel CurrentApp
        {
            get { return _appModel; }
            set { if (_appModel != value) { _appModel = value; OnPropertyChanged("CurrentApp"); } }
        }

        public bool IsUploading
        {
            get { return _isUploading; }
            set { if (_isUploading != value) { _isUploading = value; OnPropertyChanged("IsUploading"); } }
        }

        public IOperationStatus UploadingOp
        {
            get { return _uploadingOp; }
            set { if (_uploadingOp != value) { _uploadingOp = value; OnPropertyChanged("UploadingOp"); } }
        }

        public ObservableCollection<IPicture> PicsToPost
        {
            get { return _picsToPost; }
            set { if (_picsToPost != value) { _picsToPost = value; OnPropertyChanged("PicsToPost"); } }
        }

        public ObservableCollection<IPicture> SelectedPics
        {
            get { return _selections; }
            set { if (_selections != value) { _selections = value; OnPropertyChanged("SelectedPics"); } }
        }

        public ILoginViewModel LoggingInViewModel
        {
            get { return _loginViewModel; }
            set { if (_loginViewModel != value) { _loginViewModel = value; OnPropertyChanged("LoggingInViewModel"); } }
        }

        /// <summary>
        /// Choosing the album posting type turns title editing on; every other type turns it off.
        /// </summary>
        public NGFacebookContentType SelectedFacebookPostingType
        {
            get { return _SelectedFacebookPostingType; }
            set
            {
                if (_SelectedFacebookPostingType != value)
                {
                    _SelectedFacebookPostingType = value;
                    OnPropertyChanged("SelectedFacebookPostingType");
                    CanEditTitles = (_SelectedFacebookPostingType == NGFacebookContentType.Ngfbct_album);
                }
            }
        }

        public bool CanEditTitles
        {
            get { return _CanEditTitles; }
            set
            {
                if(_CanEditTitles != value)
                {
                    _CanEditTitles = value;
                    OnPropertyChanged("CanEditTitles");
                }
            }
        }

        private ObservableCollection<IPicture> _picsToPost = new ObservableCollection<IPicture>();
        private ObservableCollection<IPicture> _selections = new ObservableCollection<IPicture>();
        /// <summary>
        /// The default is batch posting, and CanEditTitles keeps its default of false. This matches
        /// because the field is set directly, so the setter that would update CanEditTitles does
        /// not run.
        /// </summary>
        private NGFacebookContentType _SelectedFacebookPostingType = NGFacebookContentType.Ngfbct_batch;

        /// <summary>
        /// Links the view and the login view model back to this instance and creates each state
        /// handler delegate once. It then subscribes to the upload and association events, which
        /// are delivered on the UI thread.
        /// </summary>
        public ShareFacebookViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IUnityContainer container, IShareFacebookView view, IAppModel appModel, ILibraryProvider libraryProvider, ILoginViewModel loginVM)
            : base(eventAggr, regMgr)
        {
            CurrentApp = appModel;
            _container = container;
            View = view;
            View.ViewModel = this;
            _libraryProvider = libraryProvider;
            _loginViewModel = loginVM;

            _loginViewModel.MyContext = this;
            _loginViewModel.PropertyChanged += new PropertyChangedEventHandler(_loginViewModel_PropertyChanged);
            // Kept in a field so that DisconnectUploadOp removes exactly the delegate instance
            // that was attached to each operation.
            _opStateChangedHandler = new PropertyChangedEventHandler(op_PropertyChanged);

            _assocOpStateChangedHandler = new PropertyChangedEventHandler(assocOp_PropertyChanged);

            CancelCommand = new AppCommand<object>(OnCancelCommand);
            // ShareCommand is the only command gated on login state, through CanShare.
            ShareCommand = new AppCommand<object>(OnShareCommand, CanShare);
            RemoveCommand = new AppCommand<object>(OnRemoveCommand);
            UpdateSelectionCommand = new AppCommand<object>(OnUpdateSelectionCommand);
            PasteCommand = new AppCommand<object>(OnPasteCommand, CanPasteCommand);
            DeleteSelectionsCommand = new AppCommand<object>(OnDeleteSelectionsCommand, CanDeleteSelectionsCommand);
            CancelUploadCommand = new AppCommand<object>(OnCancelUploadCommand);

            // The event goes to the whole aggregator, so PicturesUploaded filters it by context
            // before acting.
            EventAggregator.GetEvent<PicturesUploadedEvent>().Subscribe(PicturesUploaded, ThreadOption.UIThread);

            EventAggregator.GetEvent<AssociateFacebookEvent>().Subscribe(OnAssociateFacebook, ThreadOption.UIThread);
        }

        // IShareViewModel
        public void Share(IList<IPicture> picsToShare)
        {
            Share(String.Empty, picsToShare);
        }

        public void ShareAlbum(IAlbum albumToShare)
        {
            // Pictures are added in the order ModelUtilities.GetAlbumSortedPictures returns them.
            Share(albumToShare.Name, ModelUtilities.GetAlbumSortedPictures(albumToShare));
        }

        public void Paste(IList<IPicture> clipPics, IAlbum sourceAlbum)
        {
            // A null or empty list does nothing, so command states are refreshed only when
            // something may have been added.
            if (clipPics != null && clipPics.Count > 0)
            {
                AddNewPics(clipPics);
                UpdateCanExecutes();
            }
        }

        // IDropTarget implementations
        public void AddNew(object parentContext, object source, object dataToDrop, bool isMove, IDragSource ds)
        {
            // The type of the first element decides how the whole array is read, so all elements
            // are expected to share that type.
            if (dataToDrop is object[])
            {
                object[] pics = dataToDrop as object[];
                if (pics.Count().Equals(0) != true)
                {
                    if (pics[0] is IPicture)
                    {
                        IList<IPicture> nPics = new List<IPicture>();
                        foreach (object o in pics)
                        {
                            nPics.Add(o as IPicture);
                        }
                        AddNewPics(nPics);
                    }
                    else if (pics[0] is IAlbum)
                    {
                        foreach (IAlbum album in pics)
                        {
                            AddAlbumPics(album);
                        }
                    }
                    else if (pics[0] is IAlbumCover)
                    {
                        // Each cover is resolved to its current album, and that album's pictures
                        // are added.
                        foreach (IAlbumCover albumCover in pics)
                        {
                            AddAlbumPics(albumCover.CurrentAlbum);
                        }
                    }

                    // Command states are refreshed once, after the whole drop has been processed.
                    UpdateCanExecutes();
                }
            }
        }

        /// <summary>
        /// Drops only ever append through AddNew, so the insert and import queries below all answer
        /// false.
        /// </summary>
        public void Insert(object parentContext, object target, object dataToDrop, bool isMove, IDragSource ds)
        {
            // not needed;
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
            get
            {
                return false;
            }
        }

        public bool IsImportInto(IDragSource ds)
        {
            return false;
        }

        /// <summary>
        /// Runs on whatever thread raises the upload operation's change. Once State is Done, error
        /// handling and the command refresh are sent synchronously to the dispatcher, because they
        /// touch bound properties and show alerts.
        /// </summary>
        void op_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("State", StringComparison.InvariantCultureIgnoreCase) &&
                (sender as IOperationStatus).State == NGOperationState.Done)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    CatchErrors();
                    UpdateCanExecutes();
                }));
            }
        }

        /// <summary>
        /// When the login view is hidden, the outcome decides the next step. If the user is still
        /// not logged in, the dialog closes. If logged in without Facebook, Facebook authorization
        /// starts. If fully connected, the stored token is taken and sharing is re-enabled.
        /// </summary>
        void _loginViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("ShowView", StringComparison.InvariantCultureIgnoreCase) && (!_loginViewModel.ShowView))
            {
                if (!_appModel.ServerLibrary.LoggedIn)
                {
                    OnCancelCommand(null);
                }
                else if (!_appModel.ServerLibrary.ConnectedToFacebook)
                {
                    AuthFacebook();
                }
                else
                {
                    _accessToken = _appModel.FacebookToken;
                    // CanShare reads ShowView, so ShareCommand must be re-evaluated after the
                    // login view closes.
                    UpdateCanExecutes();
                }
            }
        }

        // eventAgr handlers
        private void PicturesUploaded(AlsarelUIEventArgs eventArgs)
        {
            // Any earlier operation is detached first, so its later changes can no longer reach
            // this view model. If the payload is not an operation, or is already Done, the result
            // is handled at once. Otherwise op_PropertyChanged finishes the work when State turns
            // Done.
            if (IsValidContext(eventArgs.Context))
            {
                if (_uploadingOp != null)
                {
                    DisconnectUploadOp();
                }

                UploadingOp = eventArgs.Payload as IOperationStatus;
                if(_uploadingOp != null)
                    _uploadingOp.PropertyChanged += _opStateChangedHandler;

                if (_uploadingOp == null || _uploadingOp.State == NGOperationState.Done)
                {
                    // CatchErrors returns false only when _bIsCancelled was already set on entry
                    // and the operation has no error. That case is recorded as a successful share,
                    // and the view closes.
                    if (!CatchErrors())
                    {
                        DisconnectUploadOp();

                        // Report the shared photos.
                        LFWrapper.NGAnalyticsSession.GetInstance().AddEvent(LFWrapper.NGAnalyticsSession.EventType.SHARED, true, _picsToPost.Count);
                        CloseView();
                    }
                }
            }
        }

        void assocOp_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("State", StringComparison.InvariantCultureIgnoreCase) &&
                (sender as IOperationStatus).State == NGOperationState.Done)
            {
                // Unlike the upload handler, this uses BeginInvoke at Send priority, so the
                // cleanup runs asynchronously. It reports any failure, detaches the handler and
                // clears _assocOp.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                {
                    ReportAssociateErrors();
                    _assocOp.PropertyChanged -= _assocOpStateChangedHandler;
                    _assocOp = null;
                    UpdateCanExecutes();
                }));
            }
        }

        // implementations (adapter methods need conventional naming)
        private void OnAssociateFacebook(IOperationStatus op)
        {
            // A null operation is reported as a failed association. A finished operation is
            // reported only if it has an error, then dropped at once. A running one is watched
            // until it is Done.
            _assocOp = op;

            if (_assocOp != null)
            {
                if (_assocOp != null && _assocOp.State != NGOperationState.Done)
                {
                    _assocOp.PropertyChanged += _assocOpStateChangedHandler;
                }
                else
                {
                    ReportAssociateErrors();
                    _assocOp.PropertyChanged -= _assocOpStateChangedHandler;
                    _assocOp = null;
                }
            }
            else
            {
                ReportAssociateErrors();
            }
        }

        private void OnCancelCommand(object arg)
        {
            CloseView();
        }

        private void OnCancelUploadCommand(object arg)
        {
            // Only an operation that is not yet Done is asked to cancel. The cancellation alert
            // comes later from CatchErrors, through ReportCancellation, once IsCanceled is set.
            if (_uploadingOp != null && _uploadingOp.State != NGOperationState.Done)
            {
                _uploadingOp.Cancel();
            }
        }

        private void OnPasteCommand(object arg)
        {
            if (_appModel.CopiedPics != null && _appModel.CopiedPics.Count > 0)
            {
                Paste(_appModel.CopiedPics, _appModel.SourceAlbum);
            }
        }

        private bool CanPasteCommand(object param)
        {
            return _appModel.CopiedPics != null && _appModel.CopiedPics.Count > 0;
        }

        private void OnShareCommand(object arg)
        {
            // The post uses an empty title and description, public visibility and the chosen
            // Facebook posting type. The 500px type is fixed to batch. ToList takes a snapshot of
            // the list, so changes to PicsToPost after this call do not alter what is posted.
            NGPostParams postParams = new NGPostParams()
            {
                Title = String.Empty,
                Description = String.Empty,
                MakePublic = true,
                FBPostType = _SelectedFacebookPostingType ,
                FiveHundredPxPostType = NGFiveHundredPxContentType.Ng500pxct_batch,
                PicsToPost = _picsToPost.ToList()
            };

            // Set before the upload starts and cleared by CatchErrors on every path.
            IsUploading = true;
            // MyContext travels with the upload so that PicturesUploaded can recognise the
            // matching event.
            _libraryProvider.UploadPictures(MyContext, _appModel.ServerLibrary, postParams);
        }

        private bool CanShare(object param)
        {
            // Sharing needs at least one picture and a login view model that is not currently
            // showing.
            return ((_picsToPost != null) && (_picsToPost.Count > 0) && (_loginViewModel != null) && !(_loginViewModel.ShowView));
        }

        private void OnRemoveCommand(object arg)
        {
            // With a picture argument, only that picture is removed, and a non-null argument that
            // is not a picture removes nothing. With null, every selected picture is removed and
            // the selection is cleared. In either case the view closes once no pictures remain.
            if (arg != null)
            {
                IPicture toRemove = arg as IPicture;
                if (toRemove != null)
                {
                    _picsToPost.Remove(toRemove);
                }
            }
            else
            {
                if (_selections != null)
                {
                    foreach (IPicture pic in _selections)
                    {
                        PicsToPost.Remove(pic);
                    }
                }
                SelectedPics.Clear();
            }
            UpdateCanExecutes();
            CheckShouldClose();
        }

        private void OnDeleteSelectionsCommand(object arg)
        {
            // Works like a remove with a null argument, but does nothing at all when _selections
            // is null.
            if (_selections != null)
            {
                foreach (IPicture pic in _selections)
                {
                    PicsToPost.Remove(pic);
                }
                SelectedPics.Clear();
                UpdateCanExecutes();
                CheckShouldClose();
            }
        }

        private bool CanDeleteSelectionsCommand(object param)
        {
            return (SelectedPics != null && SelectedPics.Count > 0);
        }

        private void OnUpdateSelectionCommand(object selections)
        {
            // Builds a new collection so that SelectedPics raises a change. Each item is cast to
            // IPicture, so the view must pass an enumerable that holds only pictures.
            if (selections != null)
            {
                IEnumerable<object> s = selections as IEnumerable<object>;
                ObservableCollection<IPicture> newSelections = new ObservableCollection<IPicture>();
                foreach (IPicture pic in s)
                {
                    newSelections.Add(pic);
                }
                SelectedPics = newSelections;
                UpdateCanExecutes();
            }
        }

        /// <summary>
        /// Re-queries the two commands whose predicates read this class's own lists and login
        /// state.
        /// </summary>
        private void UpdateCanExecutes()
        {
            ShareCommand.RaiseCanExecuteChanged();
            DeleteSelectionsCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Builds a login URI with the connect success page as redirect and shows a modal login
        /// window, blocking until it closes. If LoginResult is false, the share view closes. On
        /// success, the token is stored in the app model. It is then attached to the existing
        /// server login, or used to log in when there is none.
        /// </summary>
        private void AuthFacebook()
        {
            _FacebookLoginUri = _appModel.ServerLibrary.GenerateFacebookLoginUri("https://www.facebook.com/connect/login_success.html");
            
            ILoginFacebookViewModel facebookLoginVM = _container.Resolve<ILoginFacebookViewModel>();
            facebookLoginVM.LoginUri = _FacebookLoginUri;

            IExternalLoginView loginFacebookView = _container.Resolve<IExternalLoginView>();
            loginFacebookView.ViewModel = facebookLoginVM;

            // The resolved view is cast to Window, and the share view becomes its owner so the
            // login window stays tied to it.
            Window loginFacebookWindow = loginFacebookView as Window;
            loginFacebookWindow.Owner = View as Window;

            // display modally
            loginFacebookWindow.ShowDialog();

            // handle result
            if (!facebookLoginVM.LoginResult)
            {
                OnCancelCommand(null);
            }
            else
            {
                _accessToken = facebookLoginVM.AccessToken;
                _appModel.FacebookToken = _accessToken;

                // if we already logged in
                if (_appModel.ServerLibrary.LoggedIn)
                {
                    // just associate
                    _libraryProvider.AttachFacebookAccountWithLogin(_appModel.ServerLibrary, _appModel.FacebookToken);
                }
                else
                {
                    _bLoginFacebookFromLink = true;

                    // else we need to use the FB token to log in
                    _libraryProvider.LoginWithFacebookToken(_appModel.ServerLibrary, _appModel.FacebookToken);
                }

            }
        }

        private void Share(string title, IList<IPicture> picsToShare)
        {
            // The pictures are added first, so the list is already filled whichever login branch
            // follows.
            AddNewPics(picsToShare);

            // The view is shown before any login prompt, so the share view can serve as owner of
            // the Facebook login window in AuthFacebook.
            View.ShowView(MyContext);

            if (!_appModel.ServerLibrary.LoggedIn)
            {
                // Shows the login view, then refreshes commands so that Share stays disabled while
                // it is showing.
                _loginViewModel.ShowLogin();
                UpdateCanExecutes();
            }
            else if (!_appModel.ServerLibrary.ConnectedToFacebook)
            {
                AuthFacebook();
            }
            else
            {
                _accessToken = _appModel.FacebookToken;
            }
        }

        private void CloseView()
        {
            View.CloseView();
        }

        private void CheckShouldClose()
        {
            // A null or empty list closes the view, so removing the last picture ends the dialog.
            if(_picsToPost == null || _picsToPost.Count == 0)
            {
                OnCancelCommand(null);
            }
        }

        private void AddNewPics(IList<IPicture> pics)
        {
            // Each picture is checked against the list as it grows, so duplicates inside pics are
            // skipped as well. New pictures are prepared before they are added.
            foreach (IPicture pic in pics)
            {
                if (!PictureInList(pic))
                {
                    PrepPicture(pic);
                    PicsToPost.Add(pic);
                }
            }
        }

        /// <summary>
        /// Sets the web title to the name and the web caption to at most the first 140 characters
        /// of Caption. For example, a 200-character caption keeps characters 0 to 139, and a
        /// 50-character one is kept whole. Caption must not be null. The changes are made on the
        /// picture objects themselves.
        /// </summary>
        private void PrepPicture(IPicture pic)
        {
            pic.WebTitle = pic.Name;
            pic.WebCaption = pic.Caption.Substring(0, (pic.Caption.Length > 140) ? 140 : pic.Caption.Length);
        }

        private void AddAlbumPics(IAlbum album)
        {
            // Uses the same duplicate check and preparation as AddNewPics, but reads the album's
            // Pictures in their stored order rather than the sorted order ShareAlbum uses.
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
            // Uses == on an interface type, which compares references. A different object for the
            // same photo therefore does not count as a duplicate. Each check scans the whole list.
            int n = (from IPicture p in PicsToPost where p == pic select p).Count();
            return n > 0;
        }

        /// <summary>
        /// Flattens pictures, albums and album covers into one list, in order, without removing
        /// duplicates or preparing the pictures. Elements of any other type are skipped.
        /// </summary>
        private IList<IPicture> ToPicList(object[] pics)
        {
            IList<IPicture> picsList = new List<IPicture>();
            foreach (object o in pics)
            {
                if (o is IPicture)
                {
                    picsList.Add(o as IPicture);
                }
                else if (o is IAlbum)
                {
                    foreach (IPicture op in (o as IAlbum).Pictures)
                    {
                        picsList.Add(op);
                    }
                }
                else if (o is IAlbumCover)
                {
                    foreach (IPicture pc in (o as IAlbumCover).CurrentAlbum.Pictures)
                    {
                        picsList.Add(pc);
                    }
                }
            }
            return picsList;
        }

        private void DisconnectUploadOp()
        {
            // Detaches the shared handler before dropping the reference, so later State changes of
            // that operation no longer reach op_PropertyChanged. The field is cleared directly, so
            // no UploadingOp change is raised.
            if(_uploadingOp != null)
                _uploadingOp.PropertyChanged -= _opStateChangedHandler;
            _uploadingOp = null;
        }

        private bool CatchErrors()
        {
            // Classifies a finished upload and returns true when it has handled it. IsUploading is
            // cleared on every path. A Facebook login error shows the Facebook login, and a user
            // login error shows the general login; both set _shareInProgress.
            bool ret = false;

            IsUploading = false;
            if (_uploadingOp != null && _uploadingOp.Error && _uploadingOp.ErrorCode == NGOperationError.FacebookLoginError)
            {
                ret = true;
                DisconnectUploadOp();

                _shareInProgress = true;
                _loginViewModel.ShowFacebookLogin();
            }
            else if (_uploadingOp != null && _uploadingOp.Error && _uploadingOp.ErrorCode == NGOperationError.UserLoginError)
            {
                ret = true;
                DisconnectUploadOp();

                _shareInProgress = true;
                _loginViewModel.ShowLogin();
            }
            else  // not bad token, but showing an error
            {
                // Errors are checked before cancellation, so a cancelled operation that also has
                // Error set gets the failure alert, not the cancellation alert.
                if (ReportPostErrors())
                {
                    ret = true;
                    DisconnectUploadOp();

                    // Records an unsuccessful share along with the number of pictures.
                    NGAnalyticsSession.GetInstance().AddEvent(NGAnalyticsSession.EventType.SHARED, false, _picsToPost.Count);
                }
                else if (!_bIsCancelled && ReportCancellation())
                {
                    ret = true;
                    DisconnectUploadOp();
                    _bIsCancelled = false;
                }
                else // not a bad token, not an error, not cancelled (normal termination)
                {
                    // Also reached when ReportCancellation found no cancellation and reset the
                    // flag, so a finish without cancellation records success and closes.
                    if (!_bIsCancelled)
                    {
                        ret = true;
                        DisconnectUploadOp();

                        NGAnalyticsSession.GetInstance().AddEvent(NGAnalyticsSession.EventType.SHARED, true, _picsToPost.Count);
                        CloseView();
                    }
                }
            }

            return ret;
        }

        private bool ReportPostErrors()
        {
            bool ret = false;

            if (_uploadingOp != null && _uploadingOp.Error)
            {
                ret = true;
                IAlertViewModel vm = _container.Resolve<IAlertViewModel>();
                vm.MyContext = this;
                vm.AlertButtons = AlertButton.OK;
                vm.Caption = Resources.PictureUploadFailureCaption;
                // The wording follows the picture count. For example, 3 pictures use
                // MultiplePictures, while 1, and also 0, use SinglePicture.
                vm.Message = String.Format(Resources.PictureUploadFailureMessage, (_picsToPost.Count > 1) ? Resources.MultiplePictures : Resources.SinglePicture);
                vm.ShowAlert();
            }

            return ret;
        }

        private bool ReportCancellation()
        {
            // Returns true only when it shows the cancellation alert. In every other case it
            // resets _bIsCancelled to false and returns false.
            if (!_bIsCancelled && _uploadingOp != null && _uploadingOp.IsCanceled)
            {
                _bIsCancelled = true;
                IAlertViewModel vm = _container.Resolve<IAlertViewModel>();
                vm.MyContext = this;
                vm.AlertButtons = AlertButton.OK;
                vm.Caption = Resources.UploadPicturesBatchOperation;
                vm.Message = Resources.UploadPicturesCancelledMessage;
                vm.ShowAlert();
            }
            else
            {
                _bIsCancelled = false;
            }

            return _bIsCancelled;
        }

        private void ReportAssociateErrors()
        {
            // A missing operation counts as a failure, as does one with Error set. A finished
            // operation without an error shows nothing.
            if (_assocOp == null || (_assocOp != null && _assocOp.Error))
            {
                IAlertViewModel vm = _container.Resolve<IAlertViewModel>();
                vm.MyContext = this;
                vm.AlertButtons = AlertButton.OK;
                vm.Caption = Resources.AssociateWithFacebookFailureCaption;
                vm.Message = Resources.AssociateWithFacebookFailureMessage;
                vm.ShowAlert();
            }
        }

        /// <summary>
        /// Shows a fixed alert for a failed login with a Facebook token.
        /// </summary>
        private void ReportFacebookLoginErrors()
        {
            IAlertViewModel vm = _container.Resolve<IAlertViewModel>();
            vm.MyContext = this;
            vm.AlertButtons = AlertButton.OK;
            vm.Caption = Resources.LoginWithFBTokenFailedCaption;
            vm.Message = Resources.LoginWithFBTokenFailedMessage;
            vm.ShowAlert();
        }

        /// <summary>
        /// The explicit implementation forwards to the base MyContext, so callers going through
        /// IShareUI set the same context used for the view and for matching uploads.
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

        /// <summary>
        /// Holds the Facebook token, taken either from the app model or from the login window.
        /// </summary>
        private string _accessToken;
        private string _FacebookLoginUri;
        private bool _isUploading;
        private IOperationStatus _uploadingOp;
        /// <summary>
        /// Created once in the constructor, so += and -= always act on the same delegate instance.
        /// </summary>
        private PropertyChangedEventHandler _opStateChangedHandler;
        private bool _bIsCancelled;
        private PropertyChangedEventHandler _assocOpStateChangedHandler;
        private IOperationStatus _assocOp;
        private bool _bLoginFacebookFromLink = false;
        private bool _shareInProgress;
        private IAppModel _appModel;
        private IUnityContainer _container;
        private ILibraryProvider _libraryProvider;
        private ILoginViewModel _loginViewModel;
        private bool _CanEditTitles;
    }
}
