/*
 * Serializable keyframe item on the timeline whose only state is an animation duration, starting
 * at zero. It implements change notification itself; the setter raises "AnimationTime" only when
 * the TimeSpan value differs.
 */
using System;
using System.ComponentModel;
using Alsarel.UI.Common;

namespace Alsarel.UI.Models
{
	/// <summary>
	/// This class represents a keyframe on the timeline.
	/// </summary>
	[Serializable]
    public class TimelineKF : ITimelineItem, INotifyPropertyChanged
    {
        /// <summary>
        /// The event's backing field is excluded from serialization, so handlers attached by bound
        /// views are not serialized along with the keyframe.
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
        
        public TimeSpan AnimationTime
        {
            get
            {
                return _animationTime;
            }
            set
            {
                if (_animationTime != value)
                {
                    _animationTime = value;
                    OnPropertyChanged("AnimationTime");
                }
            }
        }
        private TimeSpan _animationTime = new TimeSpan();
	}
}
