/*
 * Holds the editable settings of a 2D radial mask effect and keeps them in step with a backing
 * data object that stores them under string keys. The constructor loads the fields through
 * GetValues, which bypasses the setters. After that, each public setter checks for a change,
 * records undo through the session, clamps where a range applies, raises change notifications,
 * writes its key and asks the session to refresh. Paired properties keep each other current:
 * Position with PositionX and PositionY, FalloffOffset with FalloffX and FalloffY, and AspectRatio
 * with its width and height. The centre point and the aspect pass through rotation conversion
 * helpers on the way in and on the way out.
 */
using System;
using System.Windows;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Controls;
using Alsarel.UI.Images.Module.Common.ViewModel;

namespace Alsarel.UI.Models
{
    /// <summary>
    /// The _dfxData store and _CurrentSession are not declared here; they come from FxData through
    /// the constructor.
    /// </summary>
    public class FxMask2dData : FxData, IFxRadialData, IFxMaskData
    {
        #region public properties.

        /// <summary>
        /// Blend is kept as an integer percentage in 0..100 but stored in the data object as a
        /// fraction, so 75 is written as 0.75 under the key blend.
        /// </summary>
        public int Blend
        {
            get { return _Blend; }
            set
            {
                if (_Blend != value)
                {
                    // Undo is recorded before the field changes, so it receives the old value
                    // together with the requested one.
                    _CurrentSession.CheckUndo(this, "Blend", _Blend, value);
                    _Blend = value.Clamp(0, 100);
                    OnPropertyChanged("Blend");
                    _dfxData.SetFloatProperty("blend", _Blend / 100.0f);
                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        public CombineMode CombiningMode
        {
            get { return _CombiningMode; }
            set
            {
                if (_CombiningMode != value)
                {
                    _CurrentSession.CheckUndo(this, "CombiningMode", _CombiningMode, value);
                    _CombiningMode = value;
                    OnPropertyChanged("CombiningMode");
                    // The enum member name is stored as text, and GetValues reads it back with
                    // Enum.TryParse.
                    _dfxData.SetStringProperty("combineMode", _CombiningMode.ToString());
                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        public Boolean Invert
        {
            get { return _Invert; }
            set
            {
                if (_Invert != value)
                {
                    _CurrentSession.CheckUndo(this, "Invert", _Invert, value);
                    _Invert = value;
                    OnPropertyChanged("Invert");
                    _dfxData.SetBoolProperty("invert", _Invert);
                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        /// <summary>
        /// Position is the unrotated point. Only the result of ToRotatedPosition goes to cx and cy,
        /// and that result is built from the X and Y fields, so they are updated first.
        /// </summary>
        public Point Position
        {
            get { return _Position; }
            set
            {
                if (_Position != value)
                {
                    _CurrentSession.CheckUndo(this, "Position", _Position, value);
                    _Position = value;

                    _PositionX = (float)_Position.X;
                    _PositionY = (float)_Position.Y;

                    Point p = ToRotatedPosition(new Point(_PositionX, _PositionY));
                    _dfxData.SetFloatProperty("cx", (float)p.X);
                    _dfxData.SetFloatProperty("cy", (float)p.Y);
                    // All three names are raised because one assignment also changes both
                    // component properties.
                    OnPropertyChanged("Position");
                    OnPropertyChanged("PositionX");
                    OnPropertyChanged("PositionY");
                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        public float PositionX
        {
            get { return _PositionX; }
            set
            {
                if (_PositionX != value)
                {
                    _CurrentSession.CheckUndo(this, "PositionX", _PositionX, value);
                    _PositionX = value;
                    OnPropertyChanged("PositionX");

                    // Both cx and cy are written here, taken from the rotated point built from the
                    // new X and the current Y.
                    Point p = ToRotatedPosition(new Point(_PositionX, _PositionY));
                    _dfxData.SetFloatProperty("cx", (float)p.X);
                    _dfxData.SetFloatProperty("cy", (float)p.Y);

                    // _Position is rebuilt so the Point view stays equal to the two components.
                    _Position = new Point(_PositionX, _PositionY);
                    OnPropertyChanged("Position");

                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        public float PositionY
        {
            get { return _PositionY; }
            set
            {
                if (_PositionY != value)
                {
                    _CurrentSession.CheckUndo(this, "PositionY", _PositionY, value);
                    _PositionY = value;
                    OnPropertyChanged("PositionY");

                    // This mirrors PositionX: cx and cy are rewritten from the rotated point of
                    // the current X and the new Y.
                    Point p = ToRotatedPosition(new Point(_PositionX, _PositionY));
                    _dfxData.SetFloatProperty("cx", (float)p.X);
                    _dfxData.SetFloatProperty("cy", (float)p.Y);

                    _Position = new Point(_PositionX, _PositionY);
                    OnPropertyChanged("Position");

                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        public float Rotation
        {
            get { return _Rotation; }
            set
            {
                if (_Rotation != value)
                {
                    _CurrentSession.CheckUndo(this, "Rotation", _Rotation, value);
                    // The clamp runs after the change check, so a request of 400 is stored as 360.
                    _Rotation = value.Clamp(0, 360);
                    OnPropertyChanged("Rotation");
                    // InitPosition runs after the new angle is stored and rewrites cx and cy from
                    // the unrotated position fields, which themselves stay unchanged.
                    InitPosition();
                    _dfxData.SetFloatProperty("angle", _Rotation);
                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        public float AspectRatio
        {
            get { return _AspectRatio; }
            set
            {
                if (_AspectRatio != value)
                {
                    _CurrentSession.CheckUndo(this, "AspectRatio", _AspectRatio, value);
                    _AspectRatio = value.Clamp(-1, 1);
                    // The aspect is written through ConvertRotatedAspect, and GetValues applies
                    // the same conversion when reading it.
                    _dfxData.SetFloatProperty("aspect", ConvertRotatedAspect(_AspectRatio));
                    InitPosition();

                    // At most one side drops below 1. A ratio of -0.25 gives width 0.75 and height
                    // 1, 0.4 gives height 0.6 and width 1, and -1 gives width 0.
                    if (_AspectRatio == 0)
                    {
                        _AspectRatioWidth = 1;
                        _AspectRatioHeight = 1;
                    }
                    else if (_AspectRatio < 0)
                    {
                        _AspectRatioWidth = Math.Abs(-1 - _AspectRatio);
                        _AspectRatioHeight = 1;
                    }
                    else
                    {
                        _AspectRatioHeight = 1 - _AspectRatio;
                        _AspectRatioWidth = 1;
                    }
                    OnPropertyChanged("AspectRatio");
                    OnPropertyChanged("AspectRatioWidth");
                    OnPropertyChanged("AspectRatioHeight");
                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        /// <summary>
        /// Width records no undo of its own. It routes the change through the AspectRatio setter,
        /// which records undo, writes aspect and recomputes both sides.
        /// </summary>
        public float AspectRatioWidth
        {
            get { return _AspectRatioWidth; }
            set
            {
                if (_AspectRatioWidth != value)
                {
                    _AspectRatioWidth = value.Clamp(0, 1);
                    OnPropertyChanged("AspectRatioWidth");

                    if (_AspectRatioWidth < 1)
                    {
                        _AspectRatioHeight = 1;
                        // A width of 0.75 gives AspectRatio -0.25, and that setter then recomputes
                        // the width as 0.75, matching the clamped input.
                        AspectRatio = -(1 - _AspectRatioWidth);
                        OnPropertyChanged("AspectRatioHeight");
                    }
                    else
                    {
                        // With width at 1, the ratio comes from the height: a height of 0.6 gives
                        // 0.4, and a height of 1 gives 0.
                        AspectRatio = 1 - _AspectRatioHeight;
                    }
                }
            }
        }

        public float AspectRatioHeight
        {
            get { return _AspectRatioHeight; }
            set
            {
                if (_AspectRatioHeight != value)
                {
                    _AspectRatioHeight = value.Clamp(0, 1);
                    OnPropertyChanged("AspectRatioHeight");

                    if (_AspectRatioHeight < 1)
                    {
                        _AspectRatioWidth = 1;
                        // A height of 0.6 gives AspectRatio 0.4, and the width is forced to 1 so
                        // that only one side is narrowed.
                        AspectRatio = 1 - _AspectRatioHeight;
                        OnPropertyChanged("AspectRatioWidth");
                    }
                    else if (_AspectRatioWidth < 1)
                    {
                        // When the height returns to 1 while the width is still narrowed, the
                        // negative ratio is derived again from the width, so 0.75 gives -0.25.
                        AspectRatio = -(1 - _AspectRatioWidth);
                    }
                }
            }
        }

        public float Radius
        {
            get { return _Radius; }
            set
            {
                if (_Radius != value)
                {
                    _CurrentSession.CheckUndo(this, "Radius", _Radius, value);
                    // Radius is clamped to 0..1 and written unchanged under radius.
                    _Radius = value.Clamp(0, 1);
                    OnPropertyChanged("Radius");
                    _dfxData.SetFloatProperty("radius", _Radius);
                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        public float Falloff
        {
            get { return _Falloff; }
            set
            {
                if (_Falloff != value)
                {
                    _CurrentSession.CheckUndo(this, "Falloff", _Falloff, value);
                    _Falloff = value.Clamp(0, 1);
                    OnPropertyChanged("Falloff");
                    _dfxData.SetFloatProperty("falloff", _Falloff);
                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        /// <summary>
        /// Unlike Position, the falloff offset is written to falloffOffsetx and falloffOffsety as
        /// it is, with no rotation conversion.
        /// </summary>
        public Point FalloffOffset
        {
            get { return _FalloffOffset; }
            set
            {
                if (_FalloffOffset != value)
                {
                    _CurrentSession.CheckUndo(this, "FalloffOffset", _FalloffOffset, value);
                    _FalloffOffset = value;

                    _FalloffX = (float)_FalloffOffset.X;
                    _FalloffY = (float)_FalloffOffset.Y;

                    _dfxData.SetFloatProperty("falloffOffsetx", _FalloffX);
                    _dfxData.SetFloatProperty("falloffOffsety", _FalloffY);
                    OnPropertyChanged("FalloffOffset");
                    OnPropertyChanged("FalloffX");
                    OnPropertyChanged("FalloffY");
                    _CurrentSession.UpdateDfxData();
                }
            }
        }
        
        /// <summary>
        /// FalloffX and FalloffY are not clamped. Each one rebuilds _FalloffOffset so the Point
        /// view matches the components.
        /// </summary>
        public float FalloffX
        {
            get { return _FalloffX; }
            set
            {
                if (_FalloffX != value)
                {
                    _CurrentSession.CheckUndo(this, "FalloffX", _FalloffX, value);
                    _FalloffX = value;
                    OnPropertyChanged("FalloffX");
                    _dfxData.SetFloatProperty("falloffOffsetx", _FalloffX);
                    _FalloffOffset = new Point(_FalloffX, _FalloffY);
                    OnPropertyChanged("FalloffOffset");
                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        public float FalloffY
        {
            get { return _FalloffY; }
            set
            {
                if (_FalloffY != value)
                {
                    _CurrentSession.CheckUndo(this, "FalloffY", _FalloffY, value);
                    _FalloffY = value;
                    OnPropertyChanged("FalloffY");
                    _dfxData.SetFloatProperty("falloffOffsety", _FalloffY);
                    _FalloffOffset = new Point(_FalloffX, _FalloffY);
                    OnPropertyChanged("FalloffOffset");
                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        public float Bias
        {
            get { return _Bias; }
            set
            {
                if (_Bias != value)
                {
                    _CurrentSession.CheckUndo(this, "Bias", _Bias, value);
                    // Like AspectRatio, bias may be negative and is clamped to -1..1.
                    _Bias = value.Clamp(-1, 1);
                    OnPropertyChanged("Bias");
                    _dfxData.SetFloatProperty("bias", _Bias);
                    _CurrentSession.UpdateDfxData();
                }
            }
        }        
        #endregion

        #region Private members
        
        /// <summary>
        /// GetValues replaces these initial values in the constructor for every field it assigns
        /// directly. The aspect width and height fields are passed by ref to
        /// FilterMask.SetAspectWidthHeight instead.
        /// </summary>
        private float _PositionX = 0.5f;
        private float _PositionY = 0.5f;
        private Point _Position = new Point(.5, .5);
        private float _Rotation = 0;
        private float _AspectRatio = 0;
        private float _AspectRatioWidth = 1;
        private float _AspectRatioHeight = 1;
        private float _Radius = 0.1f;
        private float _Falloff = 0f;
        private float _FalloffY = 0f;
        private float _FalloffX = 0f;
        private Point _FalloffOffset = new Point(0, 0);
        private CombineMode _CombiningMode;
        private Boolean _Invert = false;
        private int _Blend = 100;
        private float _Bias = 0.0f;
        
        #endregion

        #region Constructor

        /// <summary>
        /// The base constructor receives the data object and the session first, so GetValues can
        /// read from _dfxData.
        /// </summary>
        public FxMask2dData(IDepthFxData dfxData, IDepthFXSession currentSession)
            :
            base(dfxData, currentSession)
        {
            GetValues();
        }

        /// <summary>
        /// Copies another instance's settings into this one through the public setters, so each
        /// differing value records undo, writes its key and refreshes the session while
        /// IsLoadingProperties is set. Rotation is copied last because the AspectRatio and Rotation
        /// setters call InitPosition, which leaves cx and cy computed with the copied angle. Values
        /// that are already equal are skipped by the setters' change checks.
        /// </summary>
        public void Clone(FxMask2dData fxMask2dData)
        {
            _CurrentSession.IsLoadingProperties = true;
            Invert = fxMask2dData.Invert;
            Blend = fxMask2dData.Blend;
            Bias = fxMask2dData.Bias;
            CombiningMode = fxMask2dData.CombiningMode;
            PositionX = fxMask2dData.PositionX;
            PositionY = fxMask2dData.PositionY;
            Radius = fxMask2dData.Radius;
            Falloff = fxMask2dData.Falloff;
            FalloffX = fxMask2dData.FalloffX;
            FalloffY = fxMask2dData.FalloffY;
            AspectRatio = fxMask2dData.AspectRatio;
            Rotation = fxMask2dData.Rotation;
            _CurrentSession.IsLoadingProperties = false;
        }

        #endregion

        /// <summary>
        /// Fills the fields straight from the data object without going through the setters, so
        /// construction triggers no undo, no notifications and no write-backs.
        /// </summary>
        private void GetValues()
        {
            _Invert = _dfxData.GetBoolProperty("invert");

            // The stored fraction is scaled and then truncated by the int cast, so 0.355 becomes
            // 35.
            _Blend = (int)(_dfxData.GetFloatProperty("blend") * 100);
            // If the stored text is not a member name, TryParse leaves _CombiningMode at the
            // enum's default value.
            Enum.TryParse(_dfxData.GetStringProperty("combineMode"), out _CombiningMode);
            _Bias = _dfxData.GetFloatProperty("bias");

            // cx and cy hold the rotated point, and FromRotatedPosition turns them back into the
            // unrotated position that the properties expose.
            Point p = FromRotatedPosition(new Point(_dfxData.GetFloatProperty("cx"), _dfxData.GetFloatProperty("cy")));
            _PositionX = (float)p.X;
            _PositionY = (float)p.Y;
            _Position = new Point(_PositionX, _PositionY);

            _Radius = _dfxData.GetFloatProperty("radius");
            _Falloff = _dfxData.GetFloatProperty("falloff");
            _FalloffX = _dfxData.GetFloatProperty("falloffOffsetx");
            _FalloffY = _dfxData.GetFloatProperty("falloffOffsety");
            _FalloffOffset = new Point(_FalloffX, _FalloffY);
            _AspectRatio = ConvertRotatedAspect(_dfxData.GetFloatProperty("aspect"));
            // The width and height are derived from the converted ratio rather than read from keys
            // of their own.
            FilterMask.SetAspectWidthHeight(_AspectRatio, ref _AspectRatioWidth, ref _AspectRatioHeight);
            _Rotation = _dfxData.GetFloatProperty("angle");
        }
        
        /// <summary>
        /// Writes only cx and cy from the current unrotated position. It raises no notifications
        /// and does not call UpdateDfxData, leaving both to the calling setter.
        /// </summary>
        private void InitPosition()
        {
            Point p = ToRotatedPosition(new Point(_PositionX, _PositionY));
            _dfxData.SetFloatProperty("cx", (float)p.X);
            _dfxData.SetFloatProperty("cy", (float)p.Y);
        }
    }
}
