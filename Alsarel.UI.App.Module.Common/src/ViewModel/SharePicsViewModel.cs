/*
 * View model behind a share dialog: it collects pictures to post, lets the user browse a cover
 * picture, pick an existing web album or a new story, and uploads them through the library
 * provider. Pictures arrive through Share/ShareAlbum, drag and drop (AddNew, Insert) and paste. If
 * the server library is not logged in, sharing shows a login and resumes when the login operation
 * finishes with _shareInProgress set. Upload, login and Facebook-association results arrive as
 * IOperationStatus objects through aggregated events; handlers are attached while an operation
 * runs and detached once its State reaches Done. CatchErrors turns a finished upload into a
 * re-login prompt, an alert or a closed dialog.
 */
using Alsarel.Resources.Common.Properties;
using Alsarel.UI.App.Module.Common.View;
using Alsarel.UI.App.Module.Common.ViewModel.Share;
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
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
namespace Alsarel.UI.App.Module.Common.ViewModel
{
	public class SharePicsViewModel : ViewModelBase, ISharePicsViewModel, IShareUI, IDropTarget, IPasteContext, IFacebookLoginViewModel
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

		public AppCommand<object> GoLeftCommand
		{
			get;
			set;
		}

		public AppCommand<object> GoRightCommand
		{
			get;
			set;
		}

		public AppCommand<object> WindowLoadedCommand
		{
			get;
			set;
		}

		public AppCommand<object> FacebookLoginCommand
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
		public ISharePicsView View
		{
			get;
			set;
		}

		/// <summary>
		/// Set to true by WindowLoadedCommand and back to false whenever the dialog is closed.
		/// </summary>
		public bool OpenWindow { get { return _openWindow; }
		set { if (_openWindow != value) { _openWindow = value; OnPropertyChanged("OpenWindow"); } } }
		private bool _openWindow = false;

		/// <summary>
		/// Replacing the collection resets the cover to the first picture and refreshes
		/// ShowBoxHints; adding to or removing from the existing collection does neither, so the
		/// add and remove paths raise ShowBoxHints themselves.
		/// </summary>
		public ObservableCollection<IPicture> PicsToPost
		{
			get { return _picsToPost; }
			set { if (_picsToPost != value) { _picsToPost = value; OnPropertyChanged("PicsToPost");
				OnPropertyChanged("ShowBoxHints");
				SetCoverPhoto(0);
			} }
		}
		private ObservableCollection<IPicture> _picsToPost = new ObservableCollection<IPicture>();

		public ObservableCollection<IPicture> SelectedPics
		{
			get { return _selections; }
			set { if (_selections != value) { _selections = value; OnPropertyChanged("SelectedPics"); } }
		} private ObservableCollection<IPicture> _selections = new ObservableCollection<IPicture>();

		public IPicture CurrentPicture { get { return _currentPicture; }
		set { if (_currentPicture != value) { _currentPicture = value; OnPropertyChanged("CurrentPicture"); } } }
		private IPicture _currentPicture; 

		/// <summary>
		/// One-based position of CurrentPicture in PicsToPost, so the third picture gives 3; the
		/// navigation commands convert back with PictureIndex - 1.
		/// </summary>
		public int PictureIndex { get { return _pictureIndex; }
		set { if (_pictureIndex != value) { _pictureIndex = value; OnPropertyChanged("PictureIndex"); } } }
		private int _pictureIndex;

		public ObservableCollection<ISimpleWebAlbum> WebAlbums { get { return _WebAlbums; }
		set { if (_WebAlbums != value) { _WebAlbums = value; OnPropertyChanged("WebAlbums"); } } }
		private ObservableCollection<ISimpleWebAlbum> _WebAlbums = new ObservableCollection<ISimpleWebAlbum>();

		public bool IsNewWebAlbum { get { return _IsNewWebAlbum; }
		set { if (_IsNewWebAlbum != value) { _IsNewWebAlbum = value; OnPropertyChanged("IsNewWebAlbum"); } } }
		private bool _IsNewWebAlbum = true;

		/// <summary>
		/// -1 means a new story; any other value is a position in WebAlbums, looked up by
		/// GetWebAlbum.
		/// </summary>
		public int AlbumIndex { get { return _albumIndex; } set 
			{
				if (_albumIndex != value)
				{
					_albumIndex = value;
					OnPropertyChanged("AlbumIndex");
					// An existing album brings its own description and visibility, overwriting the
					// post-public flag; _originalMakePostPublic lets CloseView and the -1 branch
					// put it back.
					IsNewWebAlbum = (_albumIndex == -1) ? true : false;
					if (_albumIndex != -1)
					{
						ISimpleWebAlbum sWebAlbum = GetWebAlbum(_albumIndex);
						if (sWebAlbum != null)
						{
							this.Description = sWebAlbum.Description;
							CurrentApp.MakePostPublic = sWebAlbum.IsPublic;
						}

						_bSelectedWebAlbum = true;						
					}
					else
					{
						_bSelectedWebAlbum = false;
						// On the new-story path the description the user already typed is kept
						// while the index is moved back to -1.
						if (!_bNewStoryPath)
						{
							this.Description = string.Empty;     
						}      
						CurrentApp.MakePostPublic = _originalMakePostPublic; 
					}

					// The view's help text follows whether an existing album is selected.
					View.UpdateHelpText(!_bSelectedWebAlbum);
				}
			} } private int _albumIndex = -1; 

		public string Title
		{
			get { return _title; }
			set { if (_title != value) { _title = value; OnPropertyChanged("Title"); } }
		} private string _title = string.Empty;

		public string Description
		{
			get { return _description; }
			set { if (_description != value) { _description = value; OnPropertyChanged("Description"); } }
		} private string _description = string.Empty;



		public bool CanShareToFacebook
		{
			get { return _canShareToFacebook; }
			set { if (_canShareToFacebook != value) { _canShareToFacebook = value; OnPropertyChanged("CanShareToFacebook"); } }
		} private bool _canShareToFacebook = true;

		public bool CanShareToTwitter
		{
			get { return _canShareToTwitter; }
			set { if (_canShareToTwitter != value) { _canShareToTwitter = value; OnPropertyChanged("CanShareToTwitter"); } }
		} private bool _canShareToTwitter = true;

		public bool HideStory
		{
			get { return _hideStory; }
			set { if (_hideStory != value) { _hideStory = value; OnPropertyChanged("HideStory"); } }
		} private bool _hideStory;

		public bool ShareTwitter
		{
			get { return _shareTwitter; }
			set { if (_shareTwitter != value) { _shareTwitter = value; OnPropertyChanged("ShareTwitter"); } }
		} private bool _shareTwitter = false;

		public IOperationStatus UploadingOp
		{
			get { return _uploadingOp; }
			set { if (_uploadingOp != value) { _uploadingOp = value; OnPropertyChanged("UploadingOp"); } }
		} private IOperationStatus _uploadingOp;

		public bool IsUploading
		{
			get { return _isUploading; }
			set { if (_isUploading != value) { _isUploading = value; OnPropertyChanged("IsUploading"); } }
		} private bool _isUploading = false;



		public string FacebookLoginUri
		{
			get { return _facebookLoginUri; }
			set { if (_facebookLoginUri != value) { _facebookLoginUri = value; OnPropertyChanged("FacebookLoginUri"); } }
		} private string _facebookLoginUri = string.Empty;

		public string FacebookToken
		{
			get { return _facebookToken; }
			// Besides storing the token, this recomputes IsFacebookLoggedIn from the server
			// library and copies the token to the app model, which OnFacebookLoginCommand later
			// reads back.
			set { if (_facebookToken != value) { _facebookToken = value; IsFacebookLoggedIn = GetFacebookStatus(); _appModel.FacebookToken = _facebookToken; OnPropertyChanged("FacebookToken"); } }
		} private string _facebookToken = string.Empty;

		public bool LogginInToFacebook
		{
			get { return _logginInToFacebook; }
			set { if (_logginInToFacebook != value) { _logginInToFacebook = value; OnPropertyChanged("LogginInToFacebook"); } }
		} private bool _logginInToFacebook = false;

		public bool IsFacebookLoggedIn
		{
			get { return _iSFacebookLoggedIn; }
			set { if (_iSFacebookLoggedIn != value) { _iSFacebookLoggedIn = value; OnPropertyChanged("IsFacebookLoggedIn"); } }
		} private bool _iSFacebookLoggedIn = false;

		public IAppModel CurrentApp
		{
			get { return _appModel; }
			set { if (_appModel != value) { _appModel = value; OnPropertyChanged("CurrentApp"); } }
		} private IAppModel _appModel;

		public bool PostToFacebook
		{
			get { return _postToFacebook; }
			set { if (_postToFacebook != value) { _postToFacebook = value; OnPropertyChanged("PostToFacebook"); } }
		} private bool _postToFacebook = false;

		public ILoginViewModel LoggingInViewModel
		{
			get { return _loginViewModel; }
			set { if (_loginViewModel != value) { _loginViewModel = value; OnPropertyChanged("LoggingInViewModel"); } }
		} private ILoginViewModel _loginViewModel = null;

		public bool ShowBoxHints
		{
			// True while fewer than six pictures are queued; 5 pictures gives true, 6 gives false.
			get { return (PicsToPost.Count < 6 ? true : false); }
		}

		public ObservableCollection<string> FacebookPostingTypes
		{
			get { return _FacebookPostingTypes; }
			set { if (_FacebookPostingTypes != value) { _FacebookPostingTypes = value; OnPropertyChanged("FacebookPostingTypes"); } }
		} private ObservableCollection<string> _FacebookPostingTypes = new ObservableCollection<string>();

		public string SelectedFacebookPostingType
		{
			get { return _SelectedFacebookPostingType; }
			set { if (_SelectedFacebookPostingType != value) { _SelectedFacebookPostingType = value; OnPropertyChanged("SelectedFacebookPostingType"); } }
		} private string _SelectedFacebookPostingType;

		/// <summary>
		/// The handlers are kept in fields so the same delegate instance can be removed from an
		/// operation's PropertyChanged later.
		/// </summary>
		private PropertyChangedEventHandler _opStateChangedHandler;
		private ILibraryProvider _libraryProvider;
		private PropertyChangedEventHandler _loginOpStateChangedHandler;
		private IOperationStatus _loginOp;
		private PropertyChangedEventHandler _assocOpStateChangedHandler;
		private IOperationStatus _assocOp;
		/// <summary>
		/// Set when a share has to wait for a login; loginOp_PropertyChanged clears it and calls
		/// OnShareCommand again once the login succeeds.
		/// </summary>
		private bool _shareInProgress = false;
		private IUnityContainer _container;
		/// <summary>
		/// Marks a login started from the Facebook link without a server login, so a failed result
		/// shows the Facebook login alert.
		/// </summary>
		private bool _bLoginFacebookFromLink = false;
		/// <summary>
		/// Captured at construction so the post-public flag can be restored after an existing album
		/// has overridden it.
		/// </summary>
		private bool _originalMakePostPublic;

		/// <summary>
		/// Maps each displayed posting-type string to its content type; filled by InitOptions with
		/// the same strings it puts in FacebookPostingTypes.
		/// </summary>
		private Dictionary<string, NGFacebookContentType> _mappedFBPostingTypes = new Dictionary<string, NGFacebookContentType>();

		public SharePicsViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IUnityContainer container, ISharePicsView view, IAppModel appModel, ILibraryProvider libraryProvider, ILoginViewModel loginVM)
			: base(eventAggr, regMgr)
		{
			// CurrentApp must be set first: the FacebookToken setter and GetFacebookStatus both
			// read _appModel.
			CurrentApp = appModel;
			_container = container;
			// Assigning the app model's own token runs the setter, which sets IsFacebookLoggedIn
			// and writes the same value back to the app model.
			FacebookToken = _appModel.FacebookToken;
			IsFacebookLoggedIn = GetFacebookStatus();

			_originalMakePostPublic = CurrentApp.MakePostPublic;

			this.View = view;
			// The view and the login view model are both pointed back at this instance before any
			// command or event can reach them.
			this.View.ViewModel = this;
			_libraryProvider = libraryProvider;
			_loginViewModel = loginVM;
			_loginViewModel.MyContext = this;

			_opStateChangedHandler = new PropertyChangedEventHandler(op_PropertyChanged);
			_loginOpStateChangedHandler = new PropertyChangedEventHandler(loginOp_PropertyChanged);
			_assocOpStateChangedHandler = new PropertyChangedEventHandler(assocOp_PropertyChanged);

			CancelCommand = new AppCommand<object>(OnCancelCommand);
			ShareCommand = new AppCommand<object>(OnShareCommand, CanShare);
			GoLeftCommand = new AppCommand<object>(OnGoLeftCommand);
			GoRightCommand = new AppCommand<object>(OnGoRightCommand);
			RemoveCommand = new AppCommand<object>(OnRemoveCommand);
			UpdateSelectionCommand = new AppCommand<object>(OnUpdateSelectionCommand);
			WindowLoadedCommand = new AppCommand<object>(OnWindowLoadedCommand);
			FacebookLoginCommand = new AppCommand<object>(OnFacebookLoginCommand);
			PasteCommand = new AppCommand<object>(OnPasteCommand, CanPasteCommand);
			DeleteSelectionsCommand = new AppCommand<object>(OnDeleteSelectionsCommand, CanDeleteSelectionsCommand);
			CancelUploadCommand = new AppCommand<object>(OnCancelUploadCommand);

			// All four events are delivered on the UI thread, and with
			// keepSubscriberReferenceAlive false Prism holds these subscriptions weakly.
			EventAggregator.GetEvent<PicturesUploadedEvent>().Subscribe(PicturesUploaded, ThreadOption.UIThread, false);
			EventAggregator.GetEvent<LoggingInEvent>().Subscribe(OnLoggingIn, ThreadOption.UIThread, false);
			EventAggregator.GetEvent<LoggingInFailureEvent>().Subscribe(OnLoggingInFailure, ThreadOption.UIThread, false);
			EventAggregator.GetEvent<AssociateFacebookEvent>().Subscribe(OnAssociateFacebook, ThreadOption.UIThread, false);
		}

		public void ShareAlbum(IAlbum albumToShare)
		{
			// The album name becomes the title, and the pictures are taken in the order
			// ModelUtilities sorts them.
			Share(albumToShare.Name, ModelUtilities.GetAlbumSortedPictures(albumToShare));
		}

		public void Share(IList<IPicture> picsToShare)
		{
			Share(string.Empty, picsToShare);
		}

		/// <summary>
		/// Clears the field directly, so no UploadingOp change notification is raised here.
		/// </summary>
		private void DisconnectUploadOp()
		{
			if (_uploadingOp != null)
			{
				_uploadingOp.PropertyChanged -= _opStateChangedHandler;
				_uploadingOp = null;
			}
		}

		private void Share(string title, IList<IPicture> picsToShare)
		{
			// Every share starts from fresh options: Facebook posting types rebuilt, Twitter
			// disabled, title from the caller and an empty description.
			InitOptions();
			PicsToPost = new ObservableCollection<IPicture>(picsToShare);
			SetCoverPhoto(0);
			CanShareToFacebook = true;
			CanShareToTwitter = false;
			HideStory = false;
			PostToFacebook = false;
			ShareTwitter = false;
			Title = title;
			Description = string.Empty;

			// The dialog is shown before the web albums are loaded; GetWebAlbums fills the album
			// list afterwards.
			View.ShowView(MyContext);
			GetWebAlbums();
		}

		private void InitOptions()
		{
			FacebookPostingTypes = new ObservableCollection<string>();
			FacebookPostingTypes.Add(Alsarel.Resources.Common.Properties.Resources.PostingTypeVideo);
			FacebookPostingTypes.Add(Alsarel.Resources.Common.Properties.Resources.PostingTypePicLink);
			// Keys are the localized resource strings, so the lookup in GetSelectedFBPostingType
			// works only for an entry taken from FacebookPostingTypes.
			_mappedFBPostingTypes[FacebookPostingTypes[0]] = NGFacebookContentType.Video;
			_mappedFBPostingTypes[FacebookPostingTypes[1]] = NGFacebookContentType.LYFURL;
			SelectedFacebookPostingType = FacebookPostingTypes[0];			
		}

		private NGFacebookContentType GetSelectedFBPostingType()
		{
			// Facebook posting happens only when the app asks for it and the server library is
			// connected to Facebook; otherwise the post carries None.
			if (!CurrentApp.ShareToFacebook || !CurrentApp.ServerLibrary.ConnectedToFacebook)
			{
				// Don't share to Facebook.
				return NGFacebookContentType.None;
			}

			return _mappedFBPostingTypes[_SelectedFacebookPostingType];
		}

		private bool _bSelectedWebAlbum = false;
		private bool _bNewStoryPath = false;
		/// <summary>
		/// The server's album list is copied on a task-pool thread and WebAlbums is assigned after
		/// the await, so the property changes some time after the dialog is shown.
		/// </summary>
		private async void GetWebAlbums()
		{
			WebAlbums = await Task.Factory.StartNew<ObservableCollection<ISimpleWebAlbum>>(() =>
			{
				ObservableCollection<ISimpleWebAlbum> sWebAlublms = new ObservableCollection<ISimpleWebAlbum>();
				foreach (ISimpleWebAlbum sWebAlublm in _appModel.ServerLibrary.WebAlbums)
				{
					sWebAlublms.Add(sWebAlublm);
				}
				return sWebAlublms;
			});
		}

		private void SetCoverPhoto(int index)
		{
			// With an in-range index the cover is that picture and PictureIndex is one-based:
			// index 0 of 3 pictures gives PictureIndex 1. An out-of-range index falls back to the
			// first picture, and an empty or null list clears CurrentPicture but leaves
			// PictureIndex unchanged.
			if ((_picsToPost != null) && (_picsToPost.Count > 0))
			{
				if ((index < _picsToPost.Count) && (index >= 0))
				{
					CurrentPicture = _picsToPost[index];
					PictureIndex = index + 1;
				}
				else
				{
					CurrentPicture = PicsToPost[0];
					PictureIndex = 1;
				}
			}
			else
			{
				CurrentPicture = null;
			}
		}

		private void CloseView()
		{
			View.CloseView();
			// MakePostPublic is restored only when an existing album was selected, because only
			// that path overwrote it.
			if (_bSelectedWebAlbum)
			{
				CurrentApp.MakePostPublic = _originalMakePostPublic; 
			}
		}

		private void PicturesUploaded(AlsarelUIEventArgs eventArgs)
		{
			// Handled only when IsValidContext accepts the event's context.
			if (IsValidContext(eventArgs.Context))
			{
				if (_uploadingOp != null)
				{
					DisconnectUploadOp();
				}

				// A running operation is watched through op_PropertyChanged; a null payload or one
				// already Done is processed right away below.
				UploadingOp = eventArgs.Payload as IOperationStatus;
				if (_uploadingOp != null)
				{
					_uploadingOp.PropertyChanged += _opStateChangedHandler;
				}

				if ((_uploadingOp == null) || (_uploadingOp.State == NGOperationState.Done))
				{
					// CatchErrors returns false only when _bIsCancelled was already true on entry
					// and no error branch applied; this path then records a successful share and
					// closes the dialog itself.
					if (!CatchErrors())
					{
						DisconnectUploadOp();

						// Call analytics
						LFWrapper.NGAnalyticsSession.GetInstance().AddEvent(LFWrapper.NGAnalyticsSession.EventType.ShareLF, true, _picsToPost.Count);

						OpenWindow = false;
						CloseView();
					}
				}
			}
		}

		/// <summary>
		/// Pictures already queued are skipped, so pasting or dropping the same picture twice keeps
		/// a single entry.
		/// </summary>
		private void AddNewPics(IList<IPicture> pics)
		{
			foreach (IPicture pic in pics)
			{
				if (!PicsToPost.Contains(pic))
				{
					PicsToPost.Add(pic);
				}
			}
			OnPropertyChanged("ShowBoxHints");

		}
		private void AddAlbumPics(IAlbum album)
		{
			foreach (IPicture pic in album.Pictures)
			{
				if (!PicsToPost.Contains(pic))
				{
					PicsToPost.Add(pic);
				}
			}
			OnPropertyChanged("ShowBoxHints");
		}

		private bool GetFacebookStatus()
		{
			// Facebook counts as logged in only when the server library is both logged in and
			// connected to Facebook.
			return _appModel.ServerLibrary.LoggedIn && _appModel.ServerLibrary.ConnectedToFacebook;
		}

		/// <summary>
		/// Flattens a drop payload: pictures are taken as they are, albums and album covers are
		/// expanded to their pictures, and other objects are dropped. Duplicates are kept here;
		/// Insert skips them.
		/// </summary>
		private IList<IPicture> ToPicList(object[] pics)
		{
			IList<IPicture> retval = new List<IPicture>();

			foreach (object pic in pics)
			{
				if (pic is IPicture)
				{
					retval.Add(pic as IPicture);
				}
				else if (pic is IAlbum)
				{
					foreach (IPicture p in (pic as IAlbum).Pictures)
					{
						retval.Add(p);
					}
				}
				else if (pic is IAlbumCover)
				{
					foreach (IPicture p in (pic as IAlbumCover).CurrentAlbum.Pictures)
					{
						retval.Add(p);
					}
				}
			}

			return retval;
		}

		private void OnCancelUploadCommand(object arg)
		{
			// Cancelling a finished operation is skipped; a successful cancel later reaches
			// CatchErrors through op_PropertyChanged and shows the cancellation alert.
			if ((_uploadingOp != null) && (_uploadingOp.State != NGOperationState.Done))
			{
				_uploadingOp.Cancel();
			}
		}

		#region IPasteContext
		private void OnPasteCommand(object arg)
		{
			// Pastes whatever the app model holds as copied pictures, using the same check as
			// CanPasteCommand.
			if ((_appModel.CopiedPics != null) && (_appModel.CopiedPics.Count > 0))
			{
				Paste(_appModel.CopiedPics, _appModel.SourceAlbum);
			}
		}

		private bool CanPasteCommand(object param)
		{
			return ((_appModel.CopiedPics != null) && (_appModel.CopiedPics.Count > 0));
		}
		#endregion

		private void OnDeleteSelectionsCommand(object arg)
		{
			if (_selections != null)
			{
				// The loop walks the selection collection while removing from PicsToPost, a
				// different collection, so the enumeration is not disturbed.
				foreach (var pic in _selections)
				{
					PicsToPost.Remove(pic);
				}

				SelectedPics.Clear();
				SetCoverPhoto(0);
				ShareCommand.RaiseCanExecuteChanged();
				DeleteSelectionsCommand.RaiseCanExecuteChanged();

				// Removing the last picture can close the dialog unless a title or description has
				// been entered.
				CheckShouldClose();
				OnPropertyChanged("ShowBoxHints");
			}
		}

		private bool CanDeleteSelectionsCommand(object param)
		{
			return ((SelectedPics != null) && (SelectedPics.Count > 0)); ;
		}

		private void OnGoLeftCommand(object arg)
		{
			// Moves one step back while not at the first picture; with PictureIndex 3 it becomes 2
			// and shows PicsToPost[1].
			if (PictureIndex > 1)
			{
				this.PictureIndex--;
				CurrentPicture = PicsToPost[PictureIndex - 1];
			}
		}

		private void OnGoRightCommand(object arg)
		{
			// Moves one step forward up to the last picture; with 4 pictures and PictureIndex 4
			// nothing happens.
			if (PictureIndex < PicsToPost.Count)
			{
				this.PictureIndex++;
				CurrentPicture = PicsToPost[PictureIndex - 1];
			}
		}

		private void OnUpdateSelectionCommand(object selections)
		{
			if (selections != null)
			{
				IEnumerable<object> items = selections as IEnumerable<object>;
				// The view's selection is copied into a new collection, so later changes to the
				// view's list do not alter SelectedPics; each item is cast to IPicture.
				ObservableCollection<IPicture> copyList = new ObservableCollection<IPicture>();
				foreach (var pic in items)
				{
					copyList.Add((IPicture)pic);
				}
				SelectedPics = copyList;
				ShareCommand.RaiseCanExecuteChanged();
				DeleteSelectionsCommand.RaiseCanExecuteChanged();
			}
		}

		private void OnRemoveCommand(object arg)
		{
			// With a picture argument only that picture is removed; with a null argument the whole
			// current selection is removed and cleared.
			if (arg != null)
			{
				IPicture pic = arg as IPicture;
				if (pic != null)
				{
					_picsToPost.Remove(pic);
					SetCoverPhoto(0);
				}
			}
			else
			{
				if (_selections != null)
				{
					foreach (var pic in _selections)
					{
						PicsToPost.Remove(pic);
					}                    
				}
				
				SelectedPics.Clear();
				SetCoverPhoto(0);
			}

			ShareCommand.RaiseCanExecuteChanged();
			DeleteSelectionsCommand.RaiseCanExecuteChanged();

			CheckShouldClose();
			OnPropertyChanged("ShowBoxHints");

		}

		private void CheckShouldClose()
		{
			// An empty list cancels the dialog only when both title and description are blank or
			// whitespace.
			if ((_picsToPost == null) || (_picsToPost.Count == 0))
			{
				// Don't disappear if a partial story is being completed.
				if (string.IsNullOrWhiteSpace(_description) && string.IsNullOrWhiteSpace(_title))
				{
					OnCancelCommand(null);
				}
			}
		}

		private void OnCancelCommand(object arg)
		{
			this.OpenWindow = false;
			CloseView();
		}

		private void OnShareCommand(object arg)
		{
			// Not logged in: the share is parked behind a login and repeated by
			// loginOp_PropertyChanged once it succeeds.
			if (!_appModel.ServerLibrary.LoggedIn)
			{
				// Album index 0 here starts the new-story path: the story name is taken from the
				// view now, and the index is reset to -1 with the typed description kept.
				_bNewStoryPath = (_albumIndex == 0);

				if (_bNewStoryPath)
				{
					// The backing field is written directly, so no Title change notification is
					// raised for the generated name.
					_title = View.GetNewWebStoryName();
					AlbumIndex = -1;
				}

				_shareInProgress = true;
				_loginViewModel.ShowLogin();
				return;
			}
			else
			{
				// Parameters are built from the current fields; the picture list is copied with
				// ToList at this moment.
				NGPostParams postParams = new NGPostParams { Title = _title, Description = _description, MakePublic = CurrentApp.MakePostPublic,
																FBPostType = GetSelectedFBPostingType(), PicsToPost = _picsToPost.ToList() };

				// An existing album receives the pictures through AddPictures; if the index finds
				// no album, nothing is uploaded.
				if ((!_bNewStoryPath) && (_albumIndex != -1))
				{
					ISimpleWebAlbum sWebAlbum = GetWebAlbum(_albumIndex);
					if (sWebAlbum != null)
					{
						// This is an existing server web album
						IsUploading = true;
						_libraryProvider.AddPictures(MyContext, sWebAlbum, postParams, _appModel.ServerLibrary, _appModel.CurrentAppInstance.LibraryManager);
					}
				}
				else
				{
					// A new story takes its name from the view unless the new-story path already
					// fetched one before the login.
					if (!_bNewStoryPath)
					{
						// This is a brand new story.
						_title = View.GetNewWebStoryName();
						postParams.Title = _title;
					}

					IsUploading = true;
					_libraryProvider.UploadPictures(MyContext, _appModel.ServerLibrary, postParams);
				}
			}

			// Reached only on the logged-in path, so a parked new-story flag survives until the
			// repeated share uses it.
			_bNewStoryPath = false;
		}

		/// <summary>
		/// Walks WebAlbums to the requested position: index 2 returns the third album, and a
		/// negative or too-large index returns null.
		/// </summary>
		private ISimpleWebAlbum GetWebAlbum(int albumIndex)
		{
			ISimpleWebAlbum retVal = null;
			int c = 0;
			foreach (ISimpleWebAlbum wA in WebAlbums)
			{
				if (c == albumIndex)
				{
					retVal = wA;
					break;
				}
				c++;
			}
			return retVal;
		}

		private bool CanShare(object param)
		{
			return ((_picsToPost != null) && (_picsToPost.Count > 0));
		}

		private void OnWindowLoadedCommand(object param)
		{
			this.OpenWindow = true;
		}

		private void OnFacebookLoginCommand(object param)
		{
			// Get the login uri.
			if (_appModel.ServerLibrary.LoggedIn)
			{
				FacebookLoginUri = _appModel.ServerLibrary.GenerateFacebookLoginUri("https://www.facebook.com/connect/login_success.html");
			}
			else
			{
				FacebookLoginUri = _appModel.ServerLibrary.GenerateFacebookLoginUri("https://www.facebook.com/connect/login_success.html");
			}

			LogginInToFacebook = true;

			// LoginFacebook returns whether the view's Facebook login succeeded; the token then
			// read from the app model is attached to the server account, or used to log in when
			// there is no server login.
			if (View.LoginFacebook(FacebookLoginUri))
			{
				// Attach the current account with the logged in account.
				if(_appModel.ServerLibrary.LoggedIn)
				{
					_libraryProvider.AttachFacebookAccountWithLogin(_appModel.ServerLibrary, _appModel.FacebookToken);
				}
				else
				{
					// Flags this login so loginOp_PropertyChanged can show the Facebook failure
					// alert if it does not end logged in.
					_bLoginFacebookFromLink = true;
					_libraryProvider.LoginWithFacebookToken(_appModel.ServerLibrary, _appModel.FacebookToken);
				}
			}
			else
			{
				_bLoginFacebookFromLink = false;
				LogginInToFacebook = false;
			}
		}

		private bool ReportPostErrors()
		{
			bool retVal = false;

			// Shows the upload-failure alert for any operation error; the message uses the plural
			// wording when more than one picture is queued.
			if ((_uploadingOp != null) && (_uploadingOp.Error))
			{
				retVal = true;

				IAlertViewModel alert = _container.Resolve<IAlertViewModel>();
				alert.MyContext = this;
				alert.AlertButtons = AlertButton.OK;
				alert.Caption = Alsarel.Resources.Common.Properties.Resources.PictureUploadFailureCaption;
				alert.Message = string.Format(Alsarel.Resources.Common.Properties.Resources.PictureUploadFailureMessage, (PicsToPost.Count > 1) ? Alsarel.Resources.Common.Properties.Resources.MultiplePictures : Alsarel.Resources.Common.Properties.Resources.SinglePicture);

				alert.ShowAlert();
			}

			return retVal;
		}

		private void ReportAssociateErrors()
		{
			// A null operation is also reported as a failure, so OnAssociateFacebook's
			// null-payload path always shows this alert.
			if ((_assocOp == null) || ((_assocOp != null) && (_assocOp.Error)))
			{
				IAlertViewModel alert = _container.Resolve<IAlertViewModel>();
				alert.MyContext = this;
				alert.AlertButtons = AlertButton.OK;
				alert.Caption = Alsarel.Resources.Common.Properties.Resources.AssociateWithFacebookFailureCaption;
				alert.Message = Alsarel.Resources.Common.Properties.Resources.AssociateWithFacebookFailureMessage;

				alert.ShowAlert();
			}
		}

		private void ReportFacebookLoginErrors()
		{
				IAlertViewModel alert = _container.Resolve<IAlertViewModel>();
				alert.MyContext = this;
				alert.AlertButtons = AlertButton.OK;
				alert.Caption = Alsarel.Resources.Common.Properties.Resources.LoginWithFBTokenFailedCaption;
				alert.Message = Alsarel.Resources.Common.Properties.Resources.LoginWithFBTokenFailedMessage;

				alert.ShowAlert();
		}

		private bool _bIsCancelled = false;
		/// <summary>
		/// Shows the cancellation alert once per cancelled operation and returns true; any other
		/// call clears the flag and returns false, so a cancel followed by a clean result is not
		/// reported twice.
		/// </summary>
		private bool ReportCancellation()
		{
			if (!_bIsCancelled && (_uploadingOp != null) && (_uploadingOp.IsCanceled))
			{
				_bIsCancelled = true;

				IAlertViewModel alert = _container.Resolve<IAlertViewModel>();
				alert.MyContext = this;
				alert.AlertButtons = AlertButton.OK;
				alert.Caption = Alsarel.Resources.Common.Properties.Resources.UploadPicturesBatchOperation;
				alert.Message = Alsarel.Resources.Common.Properties.Resources.UploadPicturesCancelledMessage;

				alert.ShowAlert();
			}
			else
			{
				_bIsCancelled = false;
			}

			return (_bIsCancelled);
		}

		private bool CatchErrors()
		{
			bool retVal = false;

			// Uploading ends here whatever the outcome; the branches are tried in order and only
			// the first matching one runs.
			IsUploading = false;
			// A Facebook login error or a user login error re-opens the matching login and marks
			// the share as pending, so a successful login repeats it.
			if (_uploadingOp != null && _uploadingOp.Error && _uploadingOp.ErrorCode == NGOperationError.FacebookLoginError)
			{
				retVal = true;
				DisconnectUploadOp();
				_shareInProgress = true;
				_loginViewModel.ShowFacebookLogin();
			}
			else if (_uploadingOp != null && _uploadingOp.Error && _uploadingOp.ErrorCode == NGOperationError.UserLoginError)
			{
				retVal = true;
				DisconnectUploadOp();
				_shareInProgress = true;
				_loginViewModel.ShowLogin();
			}
			else if (ReportPostErrors())
			{
				retVal = true;
				DisconnectUploadOp();

				// Call analytics
				LFWrapper.NGAnalyticsSession.GetInstance().AddEvent(LFWrapper.NGAnalyticsSession.EventType.ShareLF, false, _picsToPost.Count);
			}
			else if (!_bIsCancelled && ReportCancellation())
			{
				retVal = true;
				DisconnectUploadOp();
				_bIsCancelled = false;  // reset.
			}
			else if (!_bIsCancelled)
			{
				// Nothing bad happened and we weren't cancelled.
				// Close the dialog.
				retVal = true;
				DisconnectUploadOp();

				// Call analytics
				LFWrapper.NGAnalyticsSession.GetInstance().AddEvent(LFWrapper.NGAnalyticsSession.EventType.ShareLF, true, _picsToPost.Count);

				OpenWindow = false;
				CloseView();
			}

			return retVal;
		}

		void op_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only the State property matters, and only its change to Done.
			if (e.PropertyName.Equals("State", StringComparison.InvariantCultureIgnoreCase))
			{
				if ((sender as IOperationStatus).State == NGOperationState.Done)
				{
					// The operation may report from another thread, so CatchErrors is run
					// synchronously on the UI dispatcher.
					Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
						new Action(() =>
						{
							CatchErrors();
						}));
				}
			}
		}

		private void SharePics(AlsarelUIEventArgs eventArgs)
		{
			// Takes pictures from an event payload that is an observable picture collection, shows
			// the first as cover, clears title and description and shows the view.
			if (IsValidContext(eventArgs.Context))
			{
				if (eventArgs.Payload is ObservableCollection<IPicture>)
				{
					PicsToPost = eventArgs.Payload as ObservableCollection<IPicture>;

					if (PicsToPost != null)
					{
						CurrentPicture = PicsToPost[0];
						PictureIndex = 1;
					}

					Title = string.Empty;
					Description = string.Empty;

					View.ShowView(MyContext);
				}
			}
		}

		/// <summary>
		/// A running association is watched until Done; one already finished or a null payload
		/// updates the Facebook status and reports errors at once.
		/// </summary>
		private void OnAssociateFacebook(IOperationStatus op)
		{
			_assocOp = op;
			if (_assocOp != null)
			{
				if ((_assocOp != null) && (_assocOp.State != NGOperationState.Done))
				{
					_assocOp.PropertyChanged += _assocOpStateChangedHandler;
				}
				else
				{
					IsFacebookLoggedIn = GetFacebookStatus();
					ReportAssociateErrors();
					_assocOp.PropertyChanged -= _assocOpStateChangedHandler;
					_assocOp = null;
				}
			}
			else
			{
				IsFacebookLoggedIn = GetFacebookStatus();
				ReportAssociateErrors();
			}
		}

		private void assocOp_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals("State", StringComparison.InvariantCultureIgnoreCase))
			{
				if ((sender as IOperationStatus).State == NGOperationState.Done)
				{
					// Queued on the UI dispatcher at Send priority; the handler is detached and
					// the field cleared before the Facebook status is re-read.
					Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send,
						new Action(() =>
						{
							ReportAssociateErrors();
							_assocOp.PropertyChanged -= _assocOpStateChangedHandler; 
							_assocOp = null;
							IsFacebookLoggedIn = GetFacebookStatus();
						}));
				}
			}
		}

		/// <summary>
		/// A login already finished only resets the Facebook flags; a pending share is resumed by
		/// loginOp_PropertyChanged alone.
		/// </summary>
		private void OnLoggingIn(IOperationStatus op)
		{
			_loginOp = op;
			if (_loginOp != null)
			{
				if ((_loginOp != null) && (_loginOp.State != NGOperationState.Done))
				{
					_loginOp.PropertyChanged += _loginOpStateChangedHandler;
				}
				else
				{
					LogginInToFacebook = false;
					IsFacebookLoggedIn = GetFacebookStatus();
				}
			}
			else
			{
				LogginInToFacebook = false;
			}
		}

		private void OnLoggingInFailure(Exception ex)
		{
		}

		private void loginOp_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals("State", StringComparison.InvariantCultureIgnoreCase))
			{
				if ((sender as IOperationStatus).State == NGOperationState.Done)
				{
					Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send,
						new Action(() =>
						{
							// The handler is detached first so this completion runs only once per
							// login operation.
							_loginOp.PropertyChanged -= _loginOpStateChangedHandler;
							_loginOp = null;
							LogginInToFacebook = false;
							// The app model's logged-in flag is synced from the server library
							// before deciding what to do next.
							_appModel.LoggedIn = _appModel.ServerLibrary.LoggedIn;
							if (_appModel.ServerLibrary.LoggedIn)
							{
								IsFacebookLoggedIn = GetFacebookStatus();
								if (_shareInProgress)
								{
									// The flag is cleared before OnShareCommand runs, so a share
									// that needs another login can set it again.
									_shareInProgress = false;
									OnShareCommand(null);
								}
							}
							else
							{
								if (_bLoginFacebookFromLink)
								{
									ReportFacebookLoginErrors();
								}
							}

							// The Facebook-link marker is cleared whatever the login result.
							_bLoginFacebookFromLink = false;
						}));
				}
			}
		}

		#region IDropTarget
		public void AddNew(object parentContext, object source, object dataToDrop, bool isMove, IDragSource ds)
		{
			// The cover is reset only when the list was empty before the drop, so dropping onto a
			// filled list keeps the current cover.
			bool firstTime = ((_picsToPost == null) || (_picsToPost.Count == 0));
			if (dataToDrop is object[])
			{
				object[] arrPics = dataToDrop as object[];
				if (arrPics.Count() > 0)
				{
					// The first element's type decides how the whole array is treated: pictures
					// are added directly, albums and album covers are expanded through
					// AddAlbumPics.
					if (arrPics[0] is IPicture)
					{
						IList<IPicture> pics = new List<IPicture>();
						foreach (object pic in arrPics)
						{
							pics.Add(pic as IPicture);
						}
						AddNewPics(pics);
					}
					else if (arrPics[0] is IAlbum)
					{
						foreach (IAlbum album in arrPics)
						{
							AddAlbumPics(album);
						}
					}
					else if (arrPics[0] is IAlbumCover)
					{
						foreach (IAlbumCover albumCover in arrPics)
						{
							AddAlbumPics(albumCover.CurrentAlbum);
						}
					}

					ShareCommand.RaiseCanExecuteChanged();
					DeleteSelectionsCommand.RaiseCanExecuteChanged();
				}

				if (firstTime)
				{
					SetCoverPhoto(0);
				}
				OnPropertyChanged("ShowBoxHints");

			}
		}

		/// <summary>
		/// The dropped items are inserted in order, starting at the target's position, so they land
		/// before the target; duplicates are skipped, as in AddNew. Dropping onto the first picture
		/// makes the first dropped item the current picture.
		/// </summary>
		public void Insert(object parentContext, object target, object dataToDrop, bool isMove, IDragSource ds)
		{
			if ((dataToDrop is object[]) && (target is IPicture))
			{
				IPicture targetPic = target as IPicture;
				object[] arrPics = dataToDrop as object[];
				// The target's position is the insertion point; if the target is not in the list,
				// nothing is inserted.
				int startIdx = PicsToPost.IndexOf(targetPic);
				if (startIdx != -1)
				{
					IList<IPicture> insertPics = ToPicList(arrPics);
					if ((startIdx == 0) && (insertPics != null) && (insertPics.Count > 0))
					{
						CurrentPicture = insertPics[0];
					}

					foreach (IPicture pic in insertPics)
					{
						if (PicsToPost.Contains(pic))
						{
							continue;
						}
						// Each inserted picture advances the insertion point so the dropped order
						// is kept: with the target at 2, A goes to 2, B to 3, and the target moves
						// to 4.
						PicsToPost.Insert(startIdx, pic);
						startIdx++;
					}
				}
			}
		}

		/// <summary>
		/// This target answers false to every insert-into, insert-before, same-container and import
		/// query.
		/// </summary>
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

		object IShareUI.MyContext
		{
			// Forwards to the base view model's MyContext, which the commands pass to the view and
			// the library provider.
			get
			{
				return MyContext;
			}
			set
			{
				MyContext = value;
			}
		}
		#endregion

		#region IPasteContext
		public void Paste(IList<IPicture> clipPics, IAlbum sourceAlbum)
		{
			if (clipPics != null && clipPics.Count > 0)
			{
				// As with a drop, the cover moves to the first picture only when the list was
				// empty before the paste.
				bool firstTime = ((_picsToPost == null) || (_picsToPost.Count == 0));
				AddNewPics(clipPics);
				if (firstTime)
				{
					SetCoverPhoto(0);
				}

				ShareCommand.RaiseCanExecuteChanged();
				DeleteSelectionsCommand.RaiseCanExecuteChanged();
				OnPropertyChanged("ShowBoxHints");
			}
		}
		#endregion
	}
}
