/*
 * A change-notifying container for histogram results: the pixel total, minimum and maximum values,
 * and a combined array plus one array per colour channel. It only stores what callers assign and
 * computes nothing itself. It also does not check that the counts and arrays agree.
 */
namespace Alsarel.UI.Common.Controls.Ink
{
    public class HistogramData : ModelBase
    {
        private int _TotalPixels;
        private int _MaxValue;
        private int _MinValue;
        /// <summary>
        /// Each array setter compares references. Replacing the array with a new instance raises a
        /// change notification, but editing elements of the current array in place does not.
        /// Listeners will not see in-place edits unless a new array is assigned.
        /// </summary>
        private int[] _Values;
        private int[] _BlueValues;
        private int[] _GreenValues;
        private int[] _RedValues;

        /// <summary>
        /// Stored as given. Nothing here ties it to the sum of any of the value arrays.
        /// </summary>
        public int TotalPixels
        {
            get { return _TotalPixels; }
            set
            {
                if (_TotalPixels != value)
                {
                    _TotalPixels = value;
                    OnPropertyChanged("TotalPixels");
                }
            }
        }


        /// <summary>
        /// Like MinValue, it is independent of the arrays. The class never updates either value
        /// when the arrays change.
        /// </summary>
        public int MaxValue
        {
            get { return _MaxValue; }
            set
            {
                if (_MaxValue != value)
                {
                    _MaxValue = value;
                    OnPropertyChanged("MaxValue");
                }
            }
        }

        public int MinValue
        {
            get { return _MinValue; }
            set
            {
                if (_MinValue != value)
                {
                    _MinValue = value;
                    OnPropertyChanged("MinValue");
                }
            }
        }

        public int[] Values
        {
            get { return _Values; }
            set
            {
                if (_Values != value)
                {
                    _Values = value;
                    OnPropertyChanged("Values");
                }
            }
        }

        public int[] BlueValues
        {
            get { return _BlueValues; }
            set
            {
                if (_BlueValues != value)
                {
                    _BlueValues = value;
                    OnPropertyChanged("BlueValues");
                }
            }
        }


        public int[] GreenValues
        {
            get { return _GreenValues; }
            set
            {
                if (_GreenValues != value)
                {
                    _GreenValues = value;
                    OnPropertyChanged("GreenValues");
                }
            }
        }

        public int[] RedValues
        {
            get { return _RedValues; }
            set
            {
                if (_RedValues != value)
                {
                    _RedValues = value;
                    OnPropertyChanged("RedValues");
                }
            }
        }

        public HistogramData()
            : base()
        {
        }
    }
}
