/*
 * Runs a fullscreen stereo 3D picture viewer: it holds the current picture and stereo mode,
 * forwards commands, mouse input and mode changes to the view and its renderer, and publishes
 * events for navigation, closing, rejecting and deleting. One Show3DView overload links it to a
 * picture view model, whose renderer it shares, whose CurrentPicture it follows and with which it
 * exchanges stereo mode through SyncPlayerModes; the other opens straight from a picture.
 * Animation playback and slideshow are two modes, and starting one stops the other; a 100 ms
 * dispatcher timer and renderer property notifications drive them. CloseView detaches handlers and
 * stops either mode before closing the view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Threading;
using System.Windows;

using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.UI.Models;
using NG.Player;
using NGAnalyticsSession= LFWrapper.NGAnalyticsSession;
using LFWrapper;
using System.Collections.ObjectModel;
using Unity;

namespace Alsarel.UI.Images.Module.Common.ViewModel
{
	using Alsarel.Resources.Common.Properties;

	public class Fullscreen3DViewModel : ViewModelBase, IFullscreen3DViewModel
	{
		public IFullscreen3DView View { get; set; }
		public AppCommand<object> CloseCommand { get; set; }
		public AppCommand<object> DeleteSelectionsCommand { get; set; }
		public AppCommand<object> RejectCommand { get; set; }
		public AppCommand<object> SetRatingCommand { get; set; }
		public AppCommand<object> ToggleFlagCommand { get; set; }
		public AppCommand<object> NextPictureCommand { get; set; }
		public AppCommand<object> PreviousPictureCommand { get; set; }
		public AppCommand<object> ChangeStereoBaselineCommand { get; set; }
		public AppCommand<object> ToggleAutoPlayCommand { get; set; }
		public AppCommand<object> ShowFullScreen3DCommand { get; set; }
		public AppCommand<object> ShowEDOFCommand { get; set; }
		public AppCommand<object> TogglePlaybackCommand { get; set; }
		public AppCommand<object> ToggleSlideshowCommand { get; set; }

		private Alsarel.UI.Models.IPicture _currentPicture;
		public Alsarel.UI.Models.IPicture CurrentPicture
		{
			get { return _currentPicture; }
			set
			{
				// Only a real change does any work, so setting the same picture again neither
				// reloads it nor moves the filmstrip.
				if (_currentPicture != value)
				{
					_currentPicture = value;
					OnPropertyChanged("CurrentPicture");
					if (_currentPicture != null)
					{
						// While a stopped slideshow hands back its last picture,
						// _bSlideshowSetting is true, so the view skips reloading but the
						// filmstrip still moves to that picture.
						if (!_bSlideshowSetting)
						{
							View.LoadPicture(_currentPicture);
						}
						View.ShowPicInFilmstrip(_currentPicture);
					}
				}
			}
		}

		private NGStereoMode _playerMode;
		public NGStereoMode PlayerMode
		{
			get
			{
				return _playerMode;
			}
			set
			{
				if (_playerMode != value)
				{
					_playerMode = value;
					// The view is switched before analytics, sync and the change notification, so
					// listeners always see a view already in the new mode.
					View.SetViewMode(PlayerMode);

					// Only the stereo modes are logged to analytics. Switching to kOff records
					// nothing.
					if (PlayerMode == NGStereoMode.kAnaglyph)
						NGAnalyticsSession.GetInstance().AddEvent(NGAnalyticsSession.EventType.SingleLeftAnaglyphView, true);
					else if (PlayerMode == NGStereoMode.kSXS)
						NGAnalyticsSession.GetInstance().AddEvent(NGAnalyticsSession.EventType.SingleLeftStereoView, true);

					// Mode changes made here are forwarded to the picture view model, except while
					// SyncPlayerModes is applying a mode that came from that side, or when the view
					// was opened from a picture list without one.
					if (!_bSyncMode && _pictureViewModel != null)
					{
						_pictureViewModel.SyncPlayerModes(PlayerMode);
					}          

					OnPropertyChanged("PlayerMode");
				}
			}
		}

		/// <summary>
		/// Linked picture view model; it is set only by the first Show3DView overload and stays set
		/// after later calls.
		/// </summary>
		IPictureViewModel _pictureViewModel;
		/// <summary>
		/// True only inside SyncPlayerModes; it stops a mode that came from the picture view model
		/// from being sent back to it.
		/// </summary>
		private bool _bSyncMode;
		private IAppModel _appModel;
		private IUnityContainer _container;
		private ILibraryProvider _libraryProvider;

		private bool _openFilmstrip = false;
		public bool OpenFilmstrip
		{
			get
			{
				return _openFilmstrip;
			}
			set
			{
				if (_openFilmstrip != value)
				{
					_openFilmstrip = value;
					OnPropertyChanged("OpenFilmstrip");
				}
			}
		}

		private bool _isPlaying;
		private bool _IsPlayingSlideshow;
		public bool IsPlayingSlideshow
		{
			get { return _IsPlayingSlideshow; }
			set
			{
				if (_IsPlayingSlideshow != value)
				{
					_IsPlayingSlideshow = value;
					OnPropertyChanged("IsPlayingSlideshow");
				}
			}
		}
		public bool IsPlaying
		{
			get { return _isPlaying; }
			set
			{
				if (_isPlaying != value)
				{
					_isPlaying = value;
					OnPropertyChanged("IsPlaying");
				}
			}
		}

		/// <summary>
		/// Created in the constructor and ticking every 100 ms only while playback or slideshow
		/// runs.
		/// </summary>
		private DispatcherTimer _playbackTimer;
		/// <summary>
		/// Renderer animation time, refreshed on each tick and whenever playback or slideshow
		/// starts or stops.
		/// </summary>
		private float _playheadPosition;
		/// <summary>
		/// Sum of the current picture's frame offsets, recomputed by UpdateDuration each time
		/// playback or slideshow starts.
		/// </summary>
		private float _AnimationDuration;

		/// <summary>
		/// Last non-null picture the renderer reported during a slideshow; cleared when a slideshow
		/// starts.
		/// </summary>
		private IPicture _currentSlideshowPicture;
		/// <summary>
		/// Set only around the CurrentPicture assignment made when a slideshow stops, so the setter
		/// skips View.LoadPicture.
		/// </summary>
		private bool _bSlideshowSetting;

		public Fullscreen3DViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IFullscreen3DView view,
			IAppModel appModel, IUnityContainer container, ILibraryProvider libraryProvider)
			: base(eventAggr, regMgr)
		{
			_playbackTimer = new DispatcherTimer();

			_appModel = appModel;
			_container = container;
			_libraryProvider = libraryProvider;
			View = view;
			// The view gets its back reference before anything else can reach it through the view
			// model.
			View.ViewModel = this;
			_appModel.PropertyChanged += _appModel_PropertyChanged;

			UpdatePictureStartMode();

			CloseCommand = new AppCommand<object>(OnCloseCommand);
			SetRatingCommand = new AppCommand<object>(OnSetRatingCommand);
			ToggleFlagCommand = new AppCommand<object>(OnToggleFlagCommand);
			NextPictureCommand = new AppCommand<object>(OnNextPictureCommand);
			PreviousPictureCommand = new AppCommand<object>(OnPreviousPictureCommand);
			DeleteSelectionsCommand = new AppCommand<object>(OnDeleteSelectionsCommand);
			RejectCommand = new AppCommand<object>(OnRejectCommand);
			ChangeStereoBaselineCommand = new AppCommand<object>(OnChangeStereoBaselineCommand, CanChangeStereoBaselineCommand);
			ToggleAutoPlayCommand = new AppCommand<object>(OnToggleAutoPlayCommand);
			ShowFullScreen3DCommand = new AppCommand<object>(OnShowFullScreen3DCommand);
			ShowEDOFCommand = new AppCommand<object>(OnShowEDOFCommand, CanShowEDOFCommand);
			TogglePlaybackCommand = new AppCommand<object>(OnTogglePlaybackCommand);
			ToggleSlideshowCommand = new AppCommand<object>(OnToggleSlideshowCommand);

			// Preview events are handled on the UI thread, and with the Prism flag false the
			// subscription is held weakly, so the aggregator does not keep this view model alive.
			EventAggregator.GetEvent<StartPicturePreviewModeEvent>().Subscribe(OnStartPicturePreviewModeEvent, ThreadOption.UIThread, false);
			EventAggregator.GetEvent<StopPicturePreviewModeEvent>().Subscribe(OnStopPicturePreviewModeEvent, ThreadOption.UIThread, false);
			_playbackTimer.Tick += PlaybackTimer_Tick;
			_playbackTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
		}

		public override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			if (disposing)
			{
				if (View != null)
				{
					(View as IDisposable).Dispose();
					View = null;
				}
			}
		}

		public void EnterPreviewMode()
		{
			View.EnterPreviewMode();
		}

		public void ExitPreviewMode()
		{
			View.ExitPreviewMode();
		}

		/// <summary>
		/// The flag is set before and cleared after the assignment, so the PlayerMode setter
		/// updates the view and analytics but does not call back into the picture view model.
		/// </summary>
		public void SyncPlayerModes(NGStereoMode playerMode)
		{
			_bSyncMode = true;
			PlayerMode = playerMode;
			_bSyncMode = false;
		}

		public void Show3DView(NGStereoMode mode, IPictureViewModel pictureViewModel, int screenNum , float stereoStrength)
		{
			// The handler is detached from the old picture view model first, so a second call does
			// not leave two models steering CurrentPicture.
			if (_pictureViewModel != null)
			{
				_pictureViewModel.PropertyChanged -= _pictureViewModel_PropertyChanged;
			}

			_pictureViewModel = pictureViewModel;
			_pictureViewModel.PropertyChanged += _pictureViewModel_PropertyChanged;

			// The renderer is borrowed from the picture view's renderer, so quality, stereo
			// baseline and animation state are shared with that view.
			View.Renderer = _pictureViewModel.View.Renderer;
			View.Renderer.Quality = _appModel.ViewerQuality;
			View.Renderer.PropertyChanged += Renderer_PropertyChanged;
			PlayerMode = mode;
			CurrentPicture = _pictureViewModel.CurrentPicture;

			int whichScreen = 0;

			// With -1 the index of the first non-primary screen is used: for screens [primary,
			// secondary] the loop counts the primary, stops at the secondary and picks 1. With one
			// screen it stays 0.
			if (screenNum == -1)
			{
				if (System.Windows.Forms.Screen.AllScreens.Count() > 1)
				{
					foreach (var screen in System.Windows.Forms.Screen.AllScreens)
					{
						if (!screen.Primary)
						{
							break;
						}
						whichScreen++;
					}
				}
			}
			else
			{
				whichScreen = screenNum;
			}

			View.ShowView(MyContext, whichScreen);
			// The stereo strength is applied only after the view is shown.
			View.Renderer.StereoBaselineLength = stereoStrength;
		}

		void _pictureViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The view follows the picture view model; when its CurrentPicture changes, this view
			// shows the same picture.
			if (e.PropertyName.Equals("CurrentPicture", StringComparison.InvariantCultureIgnoreCase))
			{
				// Next and previous move the picture view model; rating and flag act on this one.
				CurrentPicture = _pictureViewModel.CurrentPicture;
			}
		}

		/// <summary>
		/// No picture view model is linked here, and the screen is always the first non-primary one
		/// when there is more than one, else 0.
		/// </summary>
		public void Show3DView(NGStereoMode mode, IPicture picToView, System.ComponentModel.ICollectionView sortedPics)
		{
			PlayerMode = mode;
			CurrentPicture = picToView;

			int whichScreen = 0;

			if (System.Windows.Forms.Screen.AllScreens.Count() > 1)
			{
				foreach (var screen in System.Windows.Forms.Screen.AllScreens)
				{
					if (!screen.Primary)
					{
						break;
					}
					whichScreen++;
				}
			}

			View.ShowView(MyContext, whichScreen);
		}

		public void CloseView()
		{
			_appModel.PropertyChanged -= _appModel_PropertyChanged;
			// Handlers on the picture view model and renderer exist only when a picture view model
			// was linked.
			if (_pictureViewModel != null)
			{
				_pictureViewModel.PropertyChanged -= _pictureViewModel_PropertyChanged;
				View.Renderer.PropertyChanged -= Renderer_PropertyChanged;
			}

			// Playback or slideshow is stopped through its own toggle, so the timer and renderer
			// are halted before the view closes.
			if (IsPlaying)
			{
				OnTogglePlaybackCommand(null);
			}
			if (IsPlayingSlideshow)
			{
				OnToggleSlideshowCommand(null);
			}
			View.CloseView();
		}

		public void ShowEDOF(bool turnOnEDOF)
		{
			View.ShowEDOF();
		}

		public void MouseUp(double normX, double normY)
		{
			View.PlayerMouseUp(normX, normY);
		}

		public void MouseDown(double normX, double normY)
		{
			View.PlayerMouseDown(normX, normY);
		}

		public void MouseMove(double normX, double normY)
		{
			View.PlayerMouseMove(normX, normY);
		}

		public void MouseDrag(double normX, double normY)
		{
			View.PlayerMouseDrag(normX, normY);
		}

		public void MouseWheel(double normX, double normY, double delta)
		{
			View.PlayerMouseWheel(normX, normY, delta);
		}

		public void MousePan(double normX, double normY)
		{
			View.PlayerMousePan(normX, normY);
		}

		private void OnShowEDOFCommand(object arg)
		{
			View.ShowEDOF();
		}

		private bool CanShowEDOFCommand(object arg)
		{
			return _currentPicture != null;
		}

		private void OnShowFullScreen3DCommand(object arg)
		{
			// Both the picture and the view are always given the stereo mode this command chose.
			string param = (string)arg;
			// Matching is case-insensitive. Any value other than SideBySide or Anaglyph selects
			// kOff.
			if (param.Equals("SideBySide", StringComparison.InvariantCultureIgnoreCase))
			{
				PlayerMode = NGStereoMode.kSXS;
			}
			else if (param.Equals("Anaglyph", StringComparison.InvariantCultureIgnoreCase))
			{
				PlayerMode = NGStereoMode.kAnaglyph;
			}
			else
			{
				PlayerMode = NGStereoMode.kOff;
			}
		}

		private void OnToggleAutoPlayCommand(object arg)
		{
			EventAggregator.GetEvent<ToggleAutoPlayEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext });
		}

		public void OnChangeStereoBaselineCommand(object arg)
		{
			// A null argument, or any text other than Up or Down in any case, leaves the baseline
			// unchanged.
			if (arg != null)
			{
				string param = (string)arg;
				if (param.Equals("Up", StringComparison.InvariantCultureIgnoreCase))
				{
					// larger stereo shift -> increment
					View.IncrementStereoBaseline();
				}
				else if (param.Equals("Down", StringComparison.InvariantCultureIgnoreCase))
				{
					// smaller stereo shift -> decrement
					View.DecrementStereoBaseline();
				}
			}
		}

		private bool CanChangeStereoBaselineCommand(object arg)
		{
			return true;
		}

		private void OnCloseCommand(object param)
		{
			// Closing is requested by publishing ShowFullscreenEvent with this context, not by
			// calling CloseView here.
			EventAggregator.GetEvent<ShowFullscreenEvent>().Publish(new AlsarelUIEventArgs(){Context = MyContext});
		}

		private void OnToggleFlagCommand(object arg)
		{
			_currentPicture.FlagStatus = !_currentPicture.FlagStatus;
		}

		private void OnSetRatingCommand(object arg)
		{
			if (_currentPicture != null)
			{
				sbyte rating = 0;
				// Text that is not a signed byte is ignored: "3" sets rating 3, while "200" or
				// "abc" fail to parse and leave the rating as it was.
				if (SByte.TryParse(arg.ToString(), out rating))
				{
					_currentPicture.Rating = rating;
				}
			}
		}

		private void OnNextPictureCommand(object arg)
		{
			EventAggregator.GetEvent<NextPictureEvent>().Publish(new AlsarelUIEventArgs(){Context=MyContext});
		}

		private void OnPreviousPictureCommand(object arg)
		{
			EventAggregator.GetEvent<PrevPictureEvent>().Publish(new AlsarelUIEventArgs(){Context=MyContext});
		}

		/// <summary>
		/// As the picture view's delete: once confirmed, the picture shown leaves the library, and
		/// the picture view moves on from it first.
		/// </summary>
		private void OnDeleteSelectionsCommand(object arg)
		{
			// Delete is offered only when the picture has no operations listed in
			// OperationStatuses.
			if (_currentPicture != null && _currentPicture.Operations.OperationStatuses.Count == 0)
			{
				IAlertViewModel alert = _container.Resolve<IAlertViewModel>();
				alert.MyContext = MyContext;
				alert.AlertButtons = AlertButton.YesNo;
				alert.Caption = Resources.DeleteCaption;
				alert.Message = string.Format(Resources.DeletePictureMessage, Resources.SinglePicture);
				alert.ShowAlert();
				// The result is read right after ShowAlert returns; only a Yes answer goes on to
				// delete.
				if (alert.SelectResult)
				{
					IList<IPicture> pics = new List<IPicture> { _currentPicture };
					EventAggregator.GetEvent<PictureDeletedEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = pics });
					_libraryProvider.DeletePictures(MyContext, pics);
				}
			}
		}

		/// <summary>
		/// As the window's reject in the picture view: the picture view rejects its picture and
		/// moves on.
		/// </summary>
		private void OnRejectCommand(object arg)
		{
			// The payload is the linked picture view model, not a picture.
			EventAggregator.GetEvent<RejectPicturesEvent>().Publish(new AlsarelUIEventArgs { Context = MyContext, Payload = _pictureViewModel });
		}

		private void OnToggleSlideshowCommand(object arg)
		{
			// stop the play back
			if (IsPlaying)
			{
				OnTogglePlaybackCommand(null);
			}

			IsPlayingSlideshow = !IsPlayingSlideshow;

			if (IsPlayingSlideshow)
			{
				UpdateDuration();
				// Cleared so that a picture left from an earlier slideshow is not restored when
				// this one stops.
				_currentSlideshowPicture = null;

				// At or past the end the animation time is rewound to 0, so a finished animation
				// starts over.
				if (View.Renderer.CurrentAnimationTime >= _AnimationDuration)
				{
					View.Renderer.CurrentAnimationTime = 0.0f;
				}
				_playheadPosition = View.Renderer.CurrentAnimationTime;

				IList<IPicture> slideshowPics = GetSlideshowPictures();
				View.Renderer.PlaySlideshow(slideshowPics);
				_playbackTimer.Start();

				NGAnalyticsSession.GetInstance().AddAnimationsPlayedEvent(true, 1, true);

			}
			else
			{
				_playbackTimer.Stop();
				View.Renderer.StopSlideshow();
				_playheadPosition = View.Renderer.CurrentAnimationTime;
				
				// The picture the renderer last showed becomes CurrentPicture; if it never
				// reported one, the current picture is kept.
				if (_currentSlideshowPicture != null)
				{
					// update current pic so that a side-sided pic isnt left open
					_bSlideshowSetting = true;
					CurrentPicture = _currentSlideshowPicture;
					_bSlideshowSetting = false;
				}
			}
		}

		private void OnTogglePlaybackCommand(object arg)
		{
			//Play back pictures within the current animation frames;
			//Toggling playback will dynamically update the player/model and always start and stop on the current pic
			if (IsPlayingSlideshow)
			{
				OnToggleSlideshowCommand(null);
			}

			IsPlaying = !IsPlaying;

			if (IsPlaying)
			{
				UpdateDuration();
				View.Renderer.PauseAnimation();			// fix issue of time timer being off after a playback stoppage occurs

				//check playhead pos and update current time since timer has not updated time to play till end
				if (View.Renderer.CurrentAnimationTime >= _AnimationDuration)
				{
					View.Renderer.CurrentAnimationTime = 0.0f;
				}
				_playheadPosition = View.Renderer.CurrentAnimationTime;

				View.Renderer.PlayAnimation();
				_playbackTimer.Start();

				NGAnalyticsSession.GetInstance().AddAnimationsPlayedEvent(true, 1, false);

			}
			else
			{
				_playbackTimer.Stop();
				View.Renderer.PauseAnimation();
				_playheadPosition = View.Renderer.CurrentAnimationTime;
			}
		}

		private void PlaybackTimer_Tick(object sender, EventArgs e)
		{
			// Playhead is updated on every tick in either mode; ending is checked here only for
			// playback, and a slideshow's end is caught in Renderer_PropertyChanged.
			_playheadPosition = View.Renderer.CurrentAnimationTime;

			if (IsPlaying)
			{
				// check for player end
				if (!View.Renderer.IsPlayingAnimation())
				{
					_playheadPosition = _AnimationDuration;
					OnTogglePlaybackCommand(null);
				}
				else
				{
					OnPropertyChanged("PlayheadPosition");
				}
			}
		}

		private void _appModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
		}

		private void Renderer_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals("IsSlideshowPlaying", StringComparison.InvariantCultureIgnoreCase))
			{
				// when last picture animation completed
				// stop the slideshow player
				if (!View.Renderer.IsSlideshowPlaying && IsPlayingSlideshow)
				{
					OnToggleSlideshowCommand(null);
				}
			}
			// store off current slideshow picture
			else if (e.PropertyName.Equals("CurrentSlideshowPicture", StringComparison.InvariantCultureIgnoreCase))
			{
				// Null reports are ignored, so the last real slideshow picture is kept for when
				// the slideshow stops.
				if (View.Renderer.CurrentSlideshowPicture != null)
				{
					_currentSlideshowPicture = View.Renderer.CurrentSlideshowPicture;
				}
			}
		}

		#region ISubscriber implementation
		private void OnStartPicturePreviewModeEvent(AlsarelUIEventArgs eventArgs)
		{
			// Preview mode is entered only when the event's picture collection holds the picture
			// shown here.
			if (eventArgs.Payload != null && (eventArgs.Payload as ObservableCollection<IPicture>).Contains(_currentPicture))
			{
				EnterPreviewMode();
			}
		}

		private void OnStopPicturePreviewModeEvent(AlsarelUIEventArgs eventArgs)
		{
			// Leaves preview mode only for a collection that holds the shown picture, as entry
			// does.
			if (eventArgs.Payload != null && (eventArgs.Payload as ObservableCollection<IPicture>).Contains(_currentPicture))
			{
				ExitPreviewMode();
			}
		}
		#endregion

		private void UpdateDuration()
		{
			_AnimationDuration = 0;
			// Frame offsets are added up: offsets 0.5, 1.0 and 1.5 give a duration of 3.0. With no
			// frames the duration is 0, so the rewind check resets any non-negative time to 0.
			foreach (var afr in _currentPicture.Animation.AnimationFrames)
			{
				_AnimationDuration += afr.TimeOffset;
			}
		}

		private bool IsLastPic()
		{
			IWindowModel contextModel = MyContext as IWindowModel;
			// The current picture is last when its index in the context's picture list equals
			// Count - 1.
			int currIndex = contextModel.Pictures.GetIndexOf(_currentPicture);
			return (currIndex == contextModel.Pictures.Count - 1);
		}

		private IList<IPicture> GetSlideshowPictures()
		{
			// If animation haven't been played, want to start slideshow on the current clicked photo
			IList<IPicture> resPics = new List<IPicture>();
			IWindowModel contextModel = MyContext as IWindowModel;
			// Starting with the flag already set when the current picture is last makes the loop
			// wrap around to the list's beginning.
			bool bFoundCurrent = IsLastPic();

			foreach (IPicture pic in contextModel.Pictures)
			{
				// The current picture is never added: with [A, B, C, D] and B current the result
				// is [C, D], and with D current it is [A, B, C].
				if (bFoundCurrent && pic != _currentPicture)
				{
					resPics.Add(pic);
				}
				else if (pic == _currentPicture)
				{
					bFoundCurrent = true;
				}
			}
			return resPics;
		}

		private void UpdatePictureStartMode()
		{
		}

		#region IFullscreen3DViewModel Members


		/// <summary>
		/// Explicit interface member that reads and writes the base MyContext, so callers through
		/// the interface share the context used by every event this class publishes.
		/// </summary>
		object IFullscreen3DViewModel.MyContext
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

		#endregion
	}
}
