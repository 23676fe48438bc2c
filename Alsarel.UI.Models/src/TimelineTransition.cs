/*
 * Serializable timeline item for a transition between pictures, holding its length, overlap,
 * animation duration and transition type. OverlapLength and TransitionStart are computed from
 * TransitionLength and Overlap rather than read from their fields, so the setters of those two
 * inputs also raise notifications for the derived names. AnimationTime can only change through
 * TypeOfTransition, which moves it between 500 ms and zero around the Cut type.
 */
using System;
using System.ComponentModel;
using Alsarel.UI.Common;

namespace Alsarel.UI.Models
{
	/// <summary>
	/// This class represents a transition between Pictures on the Timeline.
	/// </summary>
	[Serializable]
    public class TimelineTransition : ITimelineItem, INotifyPropertyChanged
	{
        /// <summary>
        /// NonSerialized on the backing field stops subscribed handlers from being serialized with
        /// the transition.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        //----------------------------------------------------------------------
		// Properties
		//----------------------------------------------------------------------
		private double	_transitionLength = 50;		// seconds
		private double	_transitionEnd;
		private double	_transitionStart;
        /// <summary>
        /// With TransitionLength at 50 and Overlap at 20 by default, OverlapLength starts at 30 and
        /// TransitionStart at -10.
        /// </summary>
        private double  _overlap = 20;
        private double  _overlapLength;

        private NGPlaylistItemTransition _typeOfTransition;
        /// <summary>
        /// Order matters here. Leaving Cut sets AnimationTime to 500 ms before the type changes.
        /// Entering Cut zeroes it after "TypeOfTransition" is raised. So Cut to another type
        /// gives 500 ms, and any type to Cut gives 0.
        /// </summary>
        public NGPlaylistItemTransition TypeOfTransition
        {
            get { return _typeOfTransition; }
            set
            {
                if (_typeOfTransition != value)
                {
                    if (_typeOfTransition==NGPlaylistItemTransition.Cut)
                    {
                        AnimationTime = new TimeSpan(0, 0, 0, 0, 500);
                    }
                    _typeOfTransition = value;
                    OnPropertyChanged("TypeOfTransition");
                    if (_typeOfTransition == NGPlaylistItemTransition.Cut)
                    {
                        AnimationTime = new TimeSpan(0, 0, 0);
                    }
                }
            }
        }

		public double Overlap
        {
            get
            {
                return _overlap;
            }
            set
            {
                if (_overlap != value)
                {
                    _overlap = value;
                    OnPropertyChanged("Overlap");
                    // OverlapLength and TransitionStart both depend on Overlap, so bindings to
                    // them are told to re-read after it changes.
                    OnPropertyChanged("OverlapLength");
                    OnPropertyChanged("TransitionStart");
                }
            }
        }

        public double OverlapLength
        {
            // Derived on each read; the defaults give 50 - 20 = 30.
            get { return TransitionLength-Overlap; }
            set
            {
                if (_overlapLength != value)
                {
                    _overlapLength = value;
                    OnPropertyChanged("OverlapLength");
                }
            }
        }

		public double TransitionLength
        {
            get
            {
                return _transitionLength;
            }
            set
            {
                if (_transitionLength != value)
                {
                    _transitionLength = value;
                    OnPropertyChanged("TransitionLength");
                    // OverlapLength depends on TransitionLength, so its listeners are told to
                    // re-read as well.
                    OnPropertyChanged("OverlapLength");
                    OnPropertyChanged("AnimationTime");
                }
            }
        }

        /// <summary>
        /// Starts at 500 ms, the same value TypeOfTransition sets when leaving Cut.
        /// </summary>
        private TimeSpan            _animationTime = new TimeSpan(0, 0, 0, 0, 500);
        public TimeSpan             AnimationTime
        {
            get { return _animationTime; }
            private set
            {
                // Negative durations are ignored, and an equal value raises nothing.
                if (_animationTime != value && value.TotalSeconds>=0)
                {
                    _animationTime = value;
                    OnPropertyChanged("AnimationTime");
                }
            }
        }

		public double TransitionStart
        {
            get
            {
                // Because OverlapLength is TransitionLength - Overlap, this reduces to -Overlap /
                // 2: with Overlap at 20 it yields -10, whatever TransitionLength is.
                return -(TransitionLength-OverlapLength)/2;
            }
            set
            {
                if (_transitionStart != value)
                {
                    _transitionStart = value;
                    OnPropertyChanged("TransitionStart");
                }
            }
        }

		public double TransitionEnd
        {
            get
            {
                // Unlike TransitionStart, this returns the stored field, which stays 0 until
                // assigned.
                return _transitionEnd;
            }
            set
            {
                if (_transitionEnd != value)
                {
                    _transitionEnd = value;
                    OnPropertyChanged("TransitionEnd");
                }
            }
        }
	}
}
