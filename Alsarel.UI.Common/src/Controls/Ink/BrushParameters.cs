/*
 * Holds the settings a brush paints with: size, hardness, opacity, fade length, colour level and
 * blur. It is a change-notifying model, so bound views and renderers see edits. Most setters clamp
 * the incoming value to the public Min/Max constants before storing it. Opacity and colour are not
 * clamped.
 */
using System;

namespace Alsarel.UI.Common.Controls.Ink
{
    public class BrushParameters : ModelBase
    {
        #region public Properties

        /// <summary>
        /// GetBrush and the draw loop use fade as a stamp count. Each stamp lowers the fade level
        /// by 1/BrushFade, so a value of 100 reaches zero after 100 stamps. At FadeMax, IsFading is
        /// false and no fading is applied.
        /// </summary>
        public const int FadeMax = 300;
        public const int FadeMin = 1;
        public const int SizeMax = 180;
        public const int SizeMin = 1;

        public const int BlurMin = 1;
        public const int BlurMax = 40;
        public const double HardnessMin = 1.0;
        public const double HardnessMax = 100.0;

        /// <summary>
        /// The defaults give a 50-unit, fully hard, opaque, non-fading brush with colour level 195
        /// and blur 5.
        /// </summary>
        private int _BrushSize = 50;
        private double _BrushHardness = HardnessMax;
        private double _BrushOpacity = 1;
        private int _BrushFade = FadeMax;
        private byte _BrushColor = 195;
        private int _BrushBlur = 5;

        public int BrushBlur
        {
            get { return _BrushBlur; }
            set
            {
                // The comparison is made against the raw value before clamping. Setting 500 while
                // the blur is already BlurMax therefore stores the same 40 and still raises
                // BrushBlur.
                if (_BrushBlur != value)
                {
                    _BrushBlur = value < BlurMin ? BlurMin : value > BlurMax ? BlurMax : value;
                    OnPropertyChanged("BrushBlur");
                }
            }
        }

        public int BrushFade
        {
            get { return _BrushFade; }
            set
            {
                if (_BrushFade != value)
                {
                    // A value of 0 is stored as FadeMin (1), which makes IsFading true and the
                    // fade step 1.0. IsFading is also raised here because it is derived from this
                    // field.
                    _BrushFade = value < FadeMin ? FadeMin : value > FadeMax ? FadeMax : value;
                    OnPropertyChanged("BrushFade");
                    OnPropertyChanged("IsFading");
                }
            }
        }

        public double BrushOpacity
        {
            get { return _BrushOpacity; }
            set
            {
                if (_BrushOpacity != value)
                {
                    // Opacity is stored unclamped. SetOpacity only pushes it when it is below 1,
                    // so values of 1 or more draw fully opaque.
                    _BrushOpacity = value;
                    OnPropertyChanged("BrushOpacity");
                }
            }
        }

        public double BrushHardness
        {
            get { return _BrushHardness; }
            set
            {
                if (_BrushHardness != value)
                {
                    _BrushHardness = value < HardnessMin ? HardnessMin : value > HardnessMax ? HardnessMax : value;
                    OnPropertyChanged("BrushHardness");
                }
            }
        }

        public int BrushSize
        {
            get { return _BrushSize; }
            set
            {
                if (_BrushSize != value)
                {
                    _BrushSize = value < SizeMin ? SizeMin : value > SizeMax ? SizeMax : value;
                    OnPropertyChanged("BrushSize");
                }
            }
        }

        /// <summary>
        /// GetBrush uses this single byte for the red, green and blue channels alike.
        /// </summary>
        public byte BrushColor
        {
            get
            {
                return _BrushColor;
            }

            set
            {
                if (_BrushColor != value)
                {
                    _BrushColor = value;
                    OnPropertyChanged("BrushColor");
                }
            }
        }

        /// <summary>
        /// Computed from _BrushFade, not stored, so the BrushFade setter is what raises its change
        /// notification.
        /// </summary>
        public Boolean IsFading
        {
            get { return _BrushFade < FadeMax; }

        }
        #endregion

        #region constructors
        public BrushParameters()
            : base()
        {

        }

        /// <summary>
        /// Copies through the public setters, so values are clamped again and change notifications
        /// fire. A null argument throws on the first read.
        /// </summary>
        public BrushParameters(BrushParameters brushSettings)
            : base()
        {
            BrushSize = brushSettings.BrushSize;
            BrushOpacity = brushSettings.BrushOpacity;
            BrushHardness = brushSettings.BrushHardness;
            BrushFade = brushSettings.BrushFade;
            BrushColor = brushSettings.BrushColor;
            BrushBlur = brushSettings.BrushBlur;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Builds a default instance and assigns each setting through its setter. The result
        /// matches this object but shares no state with it.
        /// </summary>
        public BrushParameters Clone()
        {
            BrushParameters ret = new BrushParameters();
            ret.BrushColor = BrushColor;
            ret.BrushFade = BrushFade;
            ret.BrushHardness = BrushHardness;
            ret.BrushOpacity = BrushOpacity;
            ret.BrushSize = BrushSize;
            ret.BrushBlur = BrushBlur;
            return ret;
        }
        #endregion
    }

}
