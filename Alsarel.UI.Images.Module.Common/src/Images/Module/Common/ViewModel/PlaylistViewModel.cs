/*
 * Keeps the timeline of one playlist: the current playlist and picture, the selected items and
 * their transition names, the total duration, and a playhead that a 100 ms DispatcherTimer moves
 * forward during playback. Setting PlayheadPosition clamps the value and then looks up the picture
 * under it, and setting CurrentPlaylist resets CurrentPicture to the last item's picture. The
 * drag-and-drop members (AddNew, Insert) turn dropped pictures or albums into playlist items,
 * apply dropped transitions or reorder items. After an edit the code recomputes TotalTime and asks
 * the view to refresh its playhead. The constructor links itself into the given view as its
 * ViewModel.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Unity;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System.Windows.Threading;
using Alsarel.UI.Models;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Events;
using System.ComponentModel;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Common.Behaviors;

namespace Alsarel.UI.Images.Module.Common.ViewModel
{
	public interface IPlaylistViewModel
	{
		IPlaylistView View { get; set; }
		IPlaylist CurrentPlaylist { get; set; }
		object MyContext { get; set; }
		void UpdateMenuContext(IPicture menuContext);
		/// <summary>
		/// Implemented below as the sum of all item durations of CurrentPlaylist.
		/// </summary>
		TimeSpan TimelineTime();
		TimeSpan PlayheadPosition { get; set; }
	}
    //
    // Summary:
    //     PlaylistViewModel is the view model for a single playlist page (IPlaylist)
    //     
    public class PlaylistViewModel : ViewModelBase, IDropTarget, IDragSource, IPlaylistViewModel
    {
		/// <summary>
		/// Assigned in the constructor, whose view then points back to this instance through
		/// View.ViewModel.
		/// </summary>
		public IPlaylistView View { get; set; }
		private IUnityContainer _container;
		private IPlaylist _currentPlaylist;
		private IPicture _currentPicture;
		private ILibraryProvider _libraryProvider;
		private IPicture _menuContext;
		private bool _isSelectingThumbs;
		private bool _changingPlaylist;
		private IAppModel _appModel;
		private bool _playlistNameChanging;
		private TimeSpan _playheadPosition;
		private bool _isPlaying;
		

        public IAppModel AppModel { get { return _appModel; } set { if (_appModel != value) { _appModel = value; OnPropertyChanged("AppModel"); } } }
		public IPlaylist CurrentPlaylist
		{
			get { return _currentPlaylist; }
			set
			{ 
                if (_currentPlaylist != value)
                {
                    _currentPlaylist = value;
                    _changingPlaylist = true;
                    OnPropertyChanged("CurrentPlaylist");
					
                    // Cleared first, so a null or empty playlist leaves CurrentPicture null rather
                    // than a picture from the previous playlist.
                    CurrentPicture = null;
                    if (_currentPlaylist != null && _currentPlaylist.PlaylistItems != null && _currentPlaylist.PlaylistItems.Count > 0)
                    {
                        //using marked iterator so we get the LAST item in the collection.
                        foreach (var p in _currentPlaylist.PlaylistItems)
                        {
                            // Each pass raises CurrentPicture's change notification only when the
                            // picture differs from the one before.
                            CurrentPicture = p.Animation.Picture;
                        }
                    }
                    _changingPlaylist = false;
                }
			}
		}

	    public IPicture CurrentPicture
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

		public ObservableCollection<IPicture> SelectedPics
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
	    /// StartDate and EndDate start at construction time; UpdateDateRange later sets them to the
	    /// earliest and latest capture date of the items.
	    /// </summary>
	    public DateTime StartDate
		{
			get { return _startDate; }
			set { if (_startDate != value) { _startDate = value; OnPropertyChanged("StartDate"); } }
		}

	    public DateTime EndDate
		{
			get { return _endDate; }
			set { if (_endDate != value) { _endDate = value; OnPropertyChanged("EndDate"); } }
		}

	    public IPicture MenuContext
	    {
		    get { return _menuContext; }
		    set { if (_menuContext != value) { _menuContext = value; OnPropertyChanged("MenuContext"); } }
	    }

	    public bool IsSelectingThumbs
		{
		    get { return _isSelectingThumbs; }
		    set { if (_isSelectingThumbs != value) { _isSelectingThumbs = value; OnPropertyChanged("IsSelectingThumbs"); } }
		}

	    public bool PlaylistNameChanging
	    {
		    get { return _playlistNameChanging; }
		    set 
			{ 
				if (_playlistNameChanging != value)
				{ 
					_playlistNameChanging = value; 
					OnPropertyChanged("PlaylistNameChanging"); 
				} 
			}
	    }

	    public ObservableCollection<string> SelectedTransitions
		{
			get { return _selectedTransitions; }
			set { if (_selectedTransitions != value) { _selectedTransitions = value; OnPropertyChanged("SelectedTransitions"); } }
		}

		public ObservableCollection<IPlaylistItem> SelectedItems
		{
			get { return _selectedItems; }
			set { if (_selectedItems != value) { _selectedItems = value; OnPropertyChanged("SelectedItems"); } }
		}
	    /// <summary>
	    /// Recomputed with TimelineTime after each edit; it is the upper bound for PlayheadPosition
	    /// and the point where playback stops.
	    /// </summary>
	    public TimeSpan TotalTime
		{
			get { return _totalTime; }
			set
			{
				if (_totalTime != value)
				{
					_totalTime = value;
					OnPropertyChanged("TotalTime");
				}
			}
		}

	    public bool IsPlaying
	    {
		    get { return _isPlaying; }
		    set { if (_isPlaying != value) { _isPlaying = value; OnPropertyChanged("IsPlaying"); } }
		}

	    public TimeSpan PlayheadPosition
	    {
		    get { return _playheadPosition; }
			set 
			{
				if (_playheadPosition != value)
				{
					//Playhead postition cannot exceed total timeline time.
                    _playheadPosition = value > TotalTime ? TotalTime : (value.TotalSeconds < 0 ? new TimeSpan() : value);
					OnPropertyChanged("PlayheadPosition");
					// Runs after every stored change, so the picture always follows the playhead,
					// including during playback ticks; it reads CurrentPlaylist's items.
					UpdateCurrentPicture();
				} 
			}
	    }

        public AppCommand<object> OpenPictureCommand { get; set; }
		public AppCommand<object> RemoveFromPlaylistCommand { get; set; }
		public AppCommand<object> GoBackCommand { get; set; }
		public AppCommand<object> UpdateSelectionCommand { get; set; }
		public AppCommand<object> TogglePlaybackCommand { get; set; }
		public AppCommand<object> SetTransitionCommand { get; set; }
		#region Private
		private ObservableCollection<IPicture> _selections = new ObservableCollection<IPicture>();
		private DateTime _startDate = DateTime.Now;
		private DateTime _endDate = DateTime.Now;
		private TimeSpan _totalTime = new TimeSpan();
		/// <summary>
		/// Started and stopped only by OnTogglePlaybackCommand; its Tick handler is attached in the
		/// constructor.
		/// </summary>
		private DispatcherTimer _playbackTimer = new DispatcherTimer();
		private Random _rand = new Random();
		private ObservableCollection<IPlaylistItem> _selectedItems = new ObservableCollection<IPlaylistItem>();
		private ObservableCollection<string> _selectedTransitions = new ObservableCollection<string>();
		
		#endregion
        public PlaylistViewModel(IEventAggregator eventAggr, IRegionManager regMgr, IUnityContainer container, IPlaylistView view, ILibraryProvider libraryProvider, IAppModel appModel)
            : base(eventAggr, regMgr)
        {
            _appModel = appModel;
			IsReadOnly = false;
			CanMove = true;
            View = view;
            // Gives the view its back-reference, so the view must be passed in already built.
            View.ViewModel = this;
            _container = container;
			_libraryProvider = libraryProvider;
			OpenPictureCommand = new AppCommand<object>(OnShowPictureCommand); 
			GoBackCommand = new AppCommand<object>(OnGoBackCommand);
			RemoveFromPlaylistCommand = new AppCommand<object>(OnRemoveFromPlaylistCommand);
			UpdateSelectionCommand = new AppCommand<object>(OnUpdateSelectionCommand);
			TogglePlaybackCommand = new AppCommand<object>(OnTogglePlaybackCommand);
			SetTransitionCommand = new AppCommand<object>(OnSetTransitionCommand);
			_playbackTimer.Tick += PlaybackTimer_Tick;
			// The 100 ms interval matches the 100 ms step added in PlaybackTimer_Tick, so the
			// playhead advances at roughly real time.
			_playbackTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
        }

		public void SetContext(object newContext)
		{
			MyContext = newContext;
		}

        public void UpdateMenuContext(IPicture menuContext)
		{
			MenuContext = menuContext;
		}

        /// <summary>
        /// Adds each item's Animation.Duration as seconds: durations 2.5 and 4 give 6.5 s. It reads
        /// CurrentPlaylist.PlaylistItems directly.
        /// </summary>
        public TimeSpan TimelineTime()
        {
            TimeSpan t = new TimeSpan(0, 0, 0);
            foreach (IPlaylistItem pi in CurrentPlaylist.PlaylistItems)
            {
                t += TimeSpan.FromSeconds(pi.Animation.Duration);
            }
            return t;
        }

        /// <summary>
        /// targetIndex is raised before each insert, so the pictures land after that index in list
        /// order: targetIndex 2 with three pictures puts them at 3, 4 and 5. Each new item gets a
        /// Cut transition.
        /// </summary>
        private void AddPicturesToTimeline(object target, int targetIndex, IList<IPicture> picList)
        {
            foreach (IPicture p in picList)
            {
                // create a playlist item
                targetIndex++;
                IPlaylistItem _item = _currentPlaylist.CreatePlaylistItem(p.Animation, NGPlaylistItemTransition.Cut, (float)0.5);
                _currentPlaylist.InsertPlaylistItem(targetIndex, _item);
            }
            TotalTime = TimelineTime();
            // The view is told only after all pictures are inserted and TotalTime is updated.
            View.UpdatePlayhead();
        }

        /// <summary>
        /// Flattens a drop into pictures: loose pictures are kept and albums are expanded in their
        /// own order, so [picture, album of 2] yields 3 pictures. Any other object is skipped.
        /// </summary>
        private IList<IPicture> GetPicturesToAdd(object[] timelineItems)
        {
            IList<IPicture> picList = new List<IPicture>();
            foreach (object o in timelineItems)
            {
                if (o is IPicture)
                {
                    picList.Add(o as IPicture);
                }
                else if (o is IAlbum)
                {
                    foreach (IPicture p in (o as IAlbum).Pictures)
                    {
                        picList.Add(p);
                    }
                }
            }
            return picList;
        }

		private void PlaybackTimer_Tick(object sender, EventArgs e)
		{
			// After this step the setter has already clamped the position to TotalTime, so
			// reaching the end shows up as equality.
			PlayheadPosition = PlayheadPosition.Add(new TimeSpan(0, 0, 0, 0, 100));
			if (PlayheadPosition >= TotalTime)
			{
				PlayheadPosition = TotalTime;
				// IsPlaying is true here, so the toggle flips it to false and stops the timer.
				OnTogglePlaybackCommand(null);
			}
			// Called on every tick, including the one that ends playback.
			View.KeepPlayheadInView();
        }


        /// <summary>
        /// Sets the 'current' picture to the picture of the playlist item under the playhead.
        /// </summary>
        private void UpdateCurrentPicture()
        {
            // Items follow each other for their animation's duration; at the end of the timeline
            // the last item is taken. An empty playlist leaves CurrentPicture unchanged.
            TimeSpan itemEnd = new TimeSpan();
            // With durations 3, 2 and 5 s (TotalTime 10), a playhead at 4 s skips the first item
            // (end 3) and picks the second (end 5). At 10 s no end exceeds the playhead, and the
            // last item is taken because its end reaches TotalTime.
            foreach (IPlaylistItem pi in CurrentPlaylist.PlaylistItems)
            {
                itemEnd += TimeSpan.FromSeconds(pi.Animation.Duration);
                if (PlayheadPosition < itemEnd || itemEnd >= TotalTime)
                {
                    CurrentPicture = pi.Animation.Picture;
                    break;
                }
            }
        }

		private void UpdateDateRange()
		{
			// Dates come from each item's Animation.Picture.CaptureDate; an empty or missing item
			// list resets both dates to now.
			if (_currentPlaylist.PlaylistItems != null && _currentPlaylist.PlaylistItems.Count > 0)
			{
				IEnumerable<DateTime> test = from p in _currentPlaylist.PlaylistItems
												  select p.Animation.Picture.CaptureDate;
				StartDate = test.Min<DateTime>();
				EndDate = test.Max<DateTime>();
			}
			else
			{
				StartDate = DateTime.Now;
				EndDate = DateTime.Now;
			}
		}

		/// <summary>
		/// Maps the display name to a transition; an unrecognised name falls through to Cut. The
		/// result goes to every selected item, and TotalTime is not recomputed here.
		/// </summary>
		private void OnSetTransitionCommand(object arg)
		{
			if (_selectedItems != null)
			{
				NGPlaylistItemTransition item = NGPlaylistItemTransition.Cut;
				switch ((string)arg)
				{
					case "Cut":
						item = NGPlaylistItemTransition.Cut;
						break;
					case "Crossfade":
						item = NGPlaylistItemTransition.Crossfade;
						break;
					case "Fade In":
						item = NGPlaylistItemTransition.FadeIn;
						break;
					case "Fade Out":
						item = NGPlaylistItemTransition.FadeOut;
						break;
					case "Slide Left":
						item = NGPlaylistItemTransition.SlideLeft;
						break;
					case "Slide Right":
						item = NGPlaylistItemTransition.SlideRight;
						break;
					default:
						break;
				}
				foreach (IPlaylistItem pi in _selectedItems)
				{
					pi.Transition = item;
				}
			}
		}

		private void OnTogglePlaybackCommand(object arg)
		{
			IsPlaying = !IsPlaying;
			if (IsPlaying)
			{
				// Starting again at or past the end rewinds to zero, so play after a finished run
				// restarts from the beginning.
				if (PlayheadPosition >= TotalTime)
					PlayheadPosition = new TimeSpan(0, 0, 0);
				_playbackTimer.Start();
			}
			else
			{
				_playbackTimer.Stop();
			}
		}

		private void OnGoBackCommand(object arg)
		{
			// Sends this view model's context with the event so whoever handles GoBackEvent knows
			// which page it came from.
			EventAggregator.GetEvent<GoBackEvent>().Publish(new AlsarelUIEventArgs()
			{
				Context = MyContext,
			});
		}
		
		private void OnUpdateSelectionCommand(object selections)
		{
            
			if (selections != null)
			{
				ObservableCollection<IPlaylistItem> tempList = new ObservableCollection<IPlaylistItem>();
				var selList = selections as IEnumerable<object>;
				// Each selected element is cast to IPlaylistItem as it is copied into a new
				// collection, which then replaces SelectedItems as a whole.
				foreach (IPlaylistItem p in selList)
					tempList.Add(p);
				SelectedItems = tempList;
				// One entry per distinct transition: two Cut items and one Crossfade give "Cut"
				// and "Crossfade".
				SelectedTransitions = new ObservableCollection<string>((from item in SelectedItems
                                                                 select item.Transition.ToString())
                                                                  .Distinct().ToList());
			}
		}
       
		private void OnShowPictureCommand( object arg )
		{
		}

        /// <summary>
        /// Removes every selected item from the playlist, then clears the selection and refreshes
        /// the date range, TotalTime and the view's playhead in that order.
        /// </summary>
        private void OnRemoveFromPlaylistCommand(object arg)
        {
            if (_selectedItems != null)
            {
                foreach (IPlaylistItem p in _selectedItems)
                {
                    _currentPlaylist.RemovePlaylistItem(p);
                }
				SelectedItems.Clear();
				UpdateDateRange();
                TotalTime = TimelineTime();
                View.UpdatePlayhead();
            }
        }
		
        /// <summary>
        /// Update timeline dependent members when the playlist items's transition changes.
        /// </summary>
		void TimelineTransition_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Reacts only to an "AnimationTime" property change, compared without regard to case;
			// other property changes are ignored.
			if (e.PropertyName.Equals("AnimationTime", StringComparison.InvariantCultureIgnoreCase))
			{
				TotalTime = TimelineTime();
				View.UpdatePlayhead();
			}
			
		}

		#region IDragSource Members

		/// <summary>
		/// Only the first dropped element's type is checked before the drop is flattened into
		/// pictures.
		/// </summary>
		public void AddNew(object parentContext, object source, object dataToDrop, bool isMove, IDragSource ds)
		{
			if (dataToDrop is object[])
			{
				object[] dta = (dataToDrop as object[]);
				if (dta[0] is IPicture || dta[0] is IAlbum)
				{
					IList<IPicture> picList = GetPicturesToAdd(dta);
                    object o = CurrentPlaylist.PlaylistItems.GetItemAtIndex(CurrentPlaylist.PlaylistItems.Count - 1);
					int currentIndex = CurrentPlaylist.PlaylistItems.Count - 1;
					// Starting from the last index means the first new item is inserted at Count,
					// so the pictures are appended to the end of the timeline.
					AddPicturesToTimeline(o, currentIndex, picList);
				}
			}
		}
        #endregion
        #region IDropTarget Members

        /// <summary>
        /// Handles three kinds of drop in turn: a transition onto an item, pictures or albums
        /// inserted after the target, or existing items being reordered.
        /// </summary>
        public void Insert(object parentContext, object target, object dataToDrop, bool isMove, IDragSource ds)
		{
			if (dataToDrop is object[])
			{
				object[] dta = (dataToDrop as object[]);
				if (dta[0] is IAnimTransition)
				{
					IAnimTransition i = dta[0] as IAnimTransition;
					if (target is IPlaylistItem)
					{
						(target as IPlaylistItem).Transition = i.TypeOfTransition;
					    // A Cut transition gets a zero transition duration; other dropped
					    // transitions keep the item's existing duration.
					    if (i.TypeOfTransition == NGPlaylistItemTransition.Cut)
					        (target as IPlaylistItem).TransitionDuration = 0;
					}
					TotalTime = TimelineTime();
					View.UpdatePlayhead();

					return;
				}

				if (dta[0] is IPicture || dta[0] is IAlbum)
				{
                    IList<IPicture> picList = GetPicturesToAdd(dta);
		            // Pictures are inserted right after the target's index.
		            int currentIndex = CurrentPlaylist.PlaylistItems.GetIndexOf<IPlaylistItem>(target as IPlaylistItem);
					AddPicturesToTimeline(target, currentIndex, picList);
				}
                else
                {
                    //Check if we're reordering
                    bool bReordering = false;
                    foreach (object o in dta)
                    {
                        // A drop counts as a reorder when any dropped object is already in the
                        // playlist.
                        if (CurrentPlaylist.PlaylistItems.Contains(o))
                        {
                            bReordering = true;
                            break;
                        }
                    }

                    // Moving needs at least two items and a target that is not itself among the
                    // dragged items; the view's playhead is refreshed either way.
                    if (bReordering && CurrentPlaylist.PlaylistItems.Count > 1 && !dta.Contains(target))
                        CurrentPlaylist.MovePlaylistItems((from IPlaylistItem pid in dta select pid).ToList<IPlaylistItem>(), target as IPlaylistItem);
                    View.UpdatePlayhead();
                }
			}
		}

		/// <summary>
		/// Fixed answers for the drag-and-drop behaviour: drops always go into this target, never
		/// before it, and never count as same-container drops.
		/// </summary>
		public bool IsInsertInto(object parentContext, object dataToDrop)
		{
			return true;
		}

		public bool IsInsertBefore
		{
			get { return false; }
		}

		public bool IsSameContainerDrop() { return false; }

		#endregion

		#region IDragSource Members

        /// <summary>
        /// Set to false in the constructor and not changed afterwards in this class.
        /// </summary>
        public bool IsReadOnly
        {
            get;
            private set;
        }

        /// <summary>
        /// Set to true in the constructor, allowing items to be moved out of this source.
        /// </summary>
        public bool CanMove
        {
            get;
            private set;
        }

        #endregion

        #region IDragSource Members

        public void RemoveItems(object dataToMove)
		{
			
		}

		/// <summary>
		/// Always false, so no drag source context is treated as this one.
		/// </summary>
		public bool IsSameContext(object sourceContext)
		{
			return false;
		}

		#endregion
		#region IDropTarget Members


		/// <summary>
		/// Importing into this target is always refused, whatever the source.
		/// </summary>
		public bool CanImportInto { get { return false; } }

		public bool IsImportInto(IDragSource ds) { return false; }

		#endregion

		#region IPlaylistViewModel Members

		/// <summary>
		/// The interface member forwards to the MyContext inherited from ViewModelBase, so both
		/// read and write the same value that SetContext sets.
		/// </summary>
		object IPlaylistViewModel.MyContext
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
