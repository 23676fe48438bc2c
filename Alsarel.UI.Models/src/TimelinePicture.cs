/*
 * Serializable timeline item that pairs a picture with a rotation, a length, an animation duration
 * and a nested collection of further timeline items. Every setter checks for a real change and
 * then raises PropertyChanged by name. Construction draws the length and the animation duration
 * from one Random shared by all instances, so each new item starts with different values.
 * AnimationTime and PictureSource have private setters and can only be changed inside the class.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Alsarel.UI.Common;

namespace Alsarel.UI.Models
{
	/// <summary>
	/// This class represents a keyframe which also features a specified picture.
	/// </summary>
	[Serializable]
    public class TimelinePicture : ITimelineItem, INotifyPropertyChanged
	{
        /// <summary>
        /// Keeps event handlers out of the serialized data by marking the event's backing field
        /// NonSerialized.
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

        private ObservableCollection<ITimelineItem> _timelineItems = new ObservableCollection<ITimelineItem>();

		/// <summary>
		/// Starts as an empty collection, not null; assigning a different collection instance
		/// raises "TimelineItems".
		/// </summary>
		public ObservableCollection<ITimelineItem> TimelineItems
        {
            get
            {
                return _timelineItems;
            }
            set
            {
                if(_timelineItems!=value)
                {
                    _timelineItems = value;
                    OnPropertyChanged("TimelineItems");
                }
            }
        }

        private string _pictureSource;
        private float _rotation;
        public float Rotation
        {
            get
            {
                return _rotation;
            }
            set
            {
                if (_rotation != value)
                {
                    _rotation = value;
                    OnPropertyChanged("Rotation");
                }
            }
        }
        
        private double _pictureLength = 200;	// in seconds

		public double PictureLength
        {
            get
            {
                return _pictureLength;
            }
            set
            {
                if (_pictureLength != value)
                {
                    _pictureLength = value;
                    OnPropertyChanged("PictureLength");
                }
            }
        }

		private TimeSpan            _animationTime;
        private static System.Random _rand;
        


        /// <summary>
        /// Runs once before the first instance is built, so every constructor call shares this one
        /// generator.
        /// </summary>
        static TimelinePicture()
        {
            _rand = new System.Random();
        }
        public TimelinePicture()
        {
            // NextDouble is below 1, so the length falls in [0, 200) and always replaces the
            // default of 200.
            PictureLength = _rand.NextDouble() * 200;
            // Next excludes its upper bound, which gives 0 to 4 whole seconds plus 100 to 998 ms;
            // for example, 3 and 250 yield 3.25 s.
            AnimationTime = new TimeSpan(0, 0, 0, _rand.Next(0, 5), _rand.Next(100, 999));
        }

        public TimeSpan             AnimationTime
        {
            get { return _animationTime; }
            private set
            {
                if (_animationTime != value)
                {
                    _animationTime = value;
                    OnPropertyChanged("AnimationTime");
                }
            }
        }

        public string PictureSource
        {
            get { return _pictureSource; }
            private set
            {
                if (_pictureSource != value)
                {
                    _pictureSource = value;
                    OnPropertyChanged("PictureSource");
                }
            }
        }

        private  IPicture _picture;
        public IPicture Picture
        {
            get { return _picture; }
            set
            {
                if (_picture != value)
                {
                    _picture = value;
                    OnPropertyChanged("Picture");
                }
            }
        }
	}
}
