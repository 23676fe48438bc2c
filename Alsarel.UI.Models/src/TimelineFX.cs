/*
 * Serializable timeline item for an effect, carrying a name, a length and an animation duration,
 * and raising PropertyChanged itself. Every setter checks for a real change before it stores and
 * notifies. The defaults are an empty name, a length of 200 and a two-second animation.
 */
using System;
using System.ComponentModel;
using Alsarel.UI.Common;

namespace Alsarel.UI.Models
{
	/// <summary>
	/// This class models effects that will be applied to pictures in our project.
	/// </summary>
	[Serializable]
    public class TimelineFX : ITimelineItem, INotifyPropertyChanged
	{
        /// <summary>
        /// Applies NonSerialized to the event's backing field, so subscribers such as bound views
        /// are not written out when the item is serialized.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name when there are subscribers; each setter calls
        /// it after storing the new value.
        /// </summary>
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
                // Equality is judged by TotalSeconds: setting 00:00:02 again, or 2000 ms, leaves
                // the field alone and raises nothing.
                if(_animationTime.TotalSeconds!=value.TotalSeconds)
                {
                    _animationTime = value;
                    OnPropertyChanged("AnimationTime");
                }
            }
        }

		public double FXLength
        {
            get
            {
                return _fxLength;
            }
            set
            {
                if (_fxLength != value)
                {
                    _fxLength = value;
                    OnPropertyChanged("FXLength");
                }
            }
        }

		public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }
        
        //----------------------------------------------------------------------
        // Member variables
        //----------------------------------------------------------------------		
		private double _fxLength = 200;		// length in seconds
		private string _name = string.Empty;
        private TimeSpan _animationTime = new TimeSpan(0, 0, 2);
	}
}
