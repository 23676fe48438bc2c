/*
 * View-model classes that mirror an IDepthFxData object's stored properties as bindable, undoable
 * values. A setter that sees a new value records undo with the session, raises change
 * notifications, writes the converted value to the data object under a string key, then calls
 * UpdateDfxData. FxRangeData holds a depth window either as focus and spread or as low and high
 * bounds, keeps both pairs in step, and stores the bounds normalized against the session's focus
 * range; it also drives a depth picker through the session's event aggregator. FxMaskZdData and
 * FxMask3dData each build an FxRangeData over their own data object, so range and mask keys land
 * on one target. Constructors load fields without firing setters, and each Clone copies another
 * instance through the setters while the session's IsLoadingProperties flag is set.
 */
using System;

using Alsarel.UI.Common;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Common.Controls;
using Alsarel.UI.Images.Provider.Common;

namespace Alsarel.UI.Models
{
    /// <summary>
    /// Keeps one depth window in two forms, low = focus - spread and high = focus + spread; focus 5
    /// with spread 3 gives low 2 and high 8. Only the bounds reach the data object, as rangemapNear
    /// and rangemapFar, normalized by ToNormRange over FocusMinimum..FocusMaximum.
    /// </summary>
    public class FxRangeData : FxData
    {
        /// <summary>
        /// Unnormalized bounds, copied from _FocusLowValue and _FocusHighValue just before each
        /// write to the data object.
        /// </summary>
        private float _RangeMapNear;
        private float _RangeMapFar;

        /// <summary>
        /// Focus and spread are floats while the bounds are doubles, so values derived from the
        /// bounds are cast down to float.
        /// </summary>
        private float _focusValue;
        private float _SpreadValue;

        private double _FocusLowValue;
        private double _FocusHighValue;

        /// <summary>
        /// Starts on; it gates the correction in the RangeLimitOn setter and in the picker handler.
        /// </summary>
        private bool _RangeLimitOn = true;

        /// <summary>
        /// Range used to normalize the bounds, loaded from the session's VP in GetValues. Changing
        /// it does not rewrite rangemapNear or rangemapFar, so a new range only applies at the next
        /// bound write.
        /// </summary>
        private double _FocusMinimum;
        private double _FocusMaximum;

        /// <summary>
        /// The command parameter is the name of a PickerMode member; see OnDepthPickerCommand.
        /// </summary>
        public AppCommand<object> DepthPickerCommand { get; set; }

        public float FocusValue
        {
            get
            {
                return _focusValue;
            }
            set
            {
                if (_focusValue != value)
                {
                    // Undo is recorded with the old value before the field is overwritten.
                    _CurrentSession.CheckUndo(this, "FocusValue", _focusValue, value);
                    _focusValue = value;
                    OnPropertyChanged("FocusValue");

                    // Moving the focus keeps the spread and shifts both bounds: focus 5 to 6 with
                    // spread 3 moves low from 2 to 3 and high from 8 to 9.
                    _FocusLowValue = _focusValue - _SpreadValue;
                    _FocusHighValue = _focusValue + _SpreadValue;

                    OnPropertyChanged("FocusLowValue");
                    OnPropertyChanged("FocusHighValue");

                    _RangeMapFar = (float)_FocusHighValue;
                    _RangeMapNear = (float)_FocusLowValue;

                    // With FocusMinimum -10 and FocusMaximum 10, a near bound of 3 is stored as (3
                    // + 10) / 20 = 0.65.
                    _dfxData.SetFloatProperty("rangemapNear", ToNormRange(_RangeMapNear, _FocusMinimum, _FocusMaximum));
                    _dfxData.SetFloatProperty("rangemapFar", ToNormRange(_RangeMapFar, _FocusMinimum, _FocusMaximum));

                    // Called once, after both keys are written, rather than after each key.
                    _CurrentSession.UpdateDfxData();
                }
            }
        }
        public float SpreadValue
        {
            get
            {
                return _SpreadValue;
            }
            set
            {
                if (_SpreadValue != value)
                {
                    _CurrentSession.CheckUndo(this, "SpreadValue", _SpreadValue, value);
                    _SpreadValue = value;
                    OnPropertyChanged("SpreadValue");

                    // The focus stays fixed and the window widens or narrows around it: focus 5
                    // with spread going from 3 to 1 gives low 4 and high 6. A negative spread puts
                    // low above high; RangeLimitOn corrects that only when it is switched on.
                    _FocusLowValue = _focusValue - _SpreadValue;
                    _FocusHighValue = _focusValue + _SpreadValue;

                    OnPropertyChanged("FocusLowValue");
                    OnPropertyChanged("FocusHighValue");

                    _RangeMapFar = (float)_FocusHighValue;
                    _RangeMapNear = (float)_FocusLowValue;

                    _dfxData.SetFloatProperty("rangemapNear", ToNormRange(_RangeMapNear, _FocusMinimum, _FocusMaximum));
                    _dfxData.SetFloatProperty("rangemapFar", ToNormRange(_RangeMapFar, _FocusMinimum, _FocusMaximum));

                    _CurrentSession.UpdateDfxData();
                }
            }
        }
        public double FocusLowValue
        {
            get
            {
                return _FocusLowValue;
            }
            set
            {
                if (_FocusLowValue != value)
                {
                    _CurrentSession.CheckUndo(this, "FocusLowValue", _FocusLowValue, value);
                    _FocusLowValue = value;

                    // Only the near key changes; the far bound stays where it was.
                    _RangeMapNear = (float)_FocusLowValue;
                    _dfxData.SetFloatProperty("rangemapNear", ToNormRange(_RangeMapNear, _FocusMinimum, _FocusMaximum));

                    // Spread and focus are derived from the bounds: low 2 and high 8 give spread 3
                    // and focus 5. Low above high gives a negative spread, so low 9 and high 8
                    // give spread -0.5.
                    _SpreadValue = (float)(_FocusHighValue - _FocusLowValue) / 2;
                    _focusValue = (float)(_SpreadValue + _FocusLowValue);

                    // FocusHighValue is unchanged, so it gets no notification.
                    OnPropertyChanged("FocusValue");
                    OnPropertyChanged("SpreadValue");
                    OnPropertyChanged("FocusLowValue");

                    _CurrentSession.UpdateDfxData();
                }
            }
        }
        public double FocusHighValue
        {
            get
            {
                return _FocusHighValue;
            }
            set
            {
                if (_FocusHighValue != value)
                {
                    _CurrentSession.CheckUndo(this, "FocusHighValue", _FocusHighValue, value);
                    _FocusHighValue = value;
                    _RangeMapFar = (float)_FocusHighValue;
                    // Only the far key changes; the near bound keeps its value.
                    _dfxData.SetFloatProperty("rangemapFar", ToNormRange(_RangeMapFar, _FocusMinimum, _FocusMaximum));


                    // Same derivation as in FocusLowValue, using the current low: low 2 and high
                    // 10 give spread 4 and focus 6.
                    _SpreadValue = (float)(_FocusHighValue - _FocusLowValue) / 2;
                    _focusValue = (float)(_SpreadValue + _FocusLowValue);

                    OnPropertyChanged("FocusValue");
                    OnPropertyChanged("SpreadValue");
                    OnPropertyChanged("FocusHighValue");


                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        public double FocusMinimum
        {
            get
            {
                return _FocusMinimum;
            }
            set
            {
                // No undo is recorded and nothing is written to the data object; only bindings are
                // notified.
                if (_FocusMinimum != value)
                {
                    _FocusMinimum = value;
                    OnPropertyChanged("FocusMinimum");
                }
            }
        }

        public double FocusMaximum
        {
            get
            {
                return _FocusMaximum;
            }
            set
            {
                if (_FocusMaximum != value)
                {
                    _FocusMaximum = value;
                    OnPropertyChanged("FocusMaximum");
                }
            }
        }

        public bool RangeLimitOn
        {
            get
            {
                return _RangeLimitOn;
            }
            set
            {

                if (_RangeLimitOn != value)
                {
                    _RangeLimitOn = value;
                    OnPropertyChanged("RangeLimitOn");

                    // Switching the limit on while low is above high collapses the window. The
                    // write goes through the SpreadValue setter, so undo is recorded and both
                    // bounds become the focus: focus 5 with spread -2 (low 7, high 3) becomes low
                    // 5, high 5. Switching the limit off changes nothing.
                    if (_RangeLimitOn && _SpreadValue < 0)
                    {
                        SpreadValue = 0;
                    }
                }
            }
        }



        public FxRangeData(IDepthFxData dfxData, IDepthFXSession currentSession)
            : base(dfxData, currentSession)
        {
            // GetValues fills the fields directly, so construction records no undo and writes
            // nothing back to the data object.
            GetValues();

            DepthPickerCommand = new AppCommand<object>(OnDepthPickerCommand);
            // Picks are delivered on the UI thread, so the setters the handler calls and their
            // notifications run there.
            _CurrentSession.EventAggr.GetEvent<PickedDepthEvent>().Subscribe(OnPickedDepthEvent, Microsoft.Practices.Prism.Events.ThreadOption.UIThread);
        }

        /// <summary>
        /// Acts only on picks aimed at this instance within the current session's context and made
        /// on the picture in depth FX mode. Other panels share the same event, so without this
        /// filter they would also react.
        /// </summary>
        void OnPickedDepthEvent(AlsarelUIDepthPickerEventArgs eventArgs)
        {
            if (_CurrentSession.ValidContext(eventArgs.Context) && eventArgs.Payload == this)
            {
                switch (eventArgs.PictureMode)
                {
                    case PictureMode.DepthFX:
                        switch (eventArgs.DepthMode)
                        {
                            // A far-mode pick sets the low bound. With the limit on, a low above
                            // the high drags the high up to it: high 4 and a pick of 6 give low 6
                            // and high 6. Each setter records its own undo step.
                            case PickerMode.FarMode:
                                FocusLowValue = eventArgs.PickerDepth;
                                if (RangeLimitOn && _FocusLowValue > _FocusHighValue)
                                    FocusHighValue = _FocusLowValue;
                                break;
                            // A near-mode pick sets the high bound. With the limit on, a low that
                            // would exceed it is pulled down to the same value.
                            case PickerMode.NearMode:
                                FocusHighValue = eventArgs.PickerDepth;
                                if (RangeLimitOn && _FocusLowValue > _FocusHighValue)
                                    FocusLowValue = _FocusHighValue;
                                break;
                            default:
                                break;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Publishes a toggle request that carries this instance as Payload together with the
        /// session's contexts; OnPickedDepthEvent matches on both. A non-string parameter becomes
        /// null through 'as', TryParse then fails and nothing is published, as with any text that
        /// doesn't parse as a PickerMode.
        /// </summary>
        private void OnDepthPickerCommand(object param)
        {
            if (param != null)
            {
                PickerMode pickerMode = PickerMode.None;
                if (Enum.TryParse(param as string, out pickerMode))
                {
                    _CurrentSession.EventAggr.GetEvent<ToggleDepthPickerEvent>().Publish(new AlsarelUIDepthPickerEventArgs { Context = _CurrentSession.GetContexts(), Payload = this, DepthMode = pickerMode });
                }
            }
        }

        /// <summary>
        /// Inverse of ToNormRange, computed as value * (max - min) - |min|. With min -10 and max
        /// 10, 0.65 gives 0.65 * 20 - 10 = 3. With min 2 and max 10, 0.75 gives 6 - 2 = 4, and
        /// ToNormRange(4) gives (4 + 2) / 8 = 0.75 again.
        /// </summary>
        private float FromNormRange(float range, double focusMinimum, double focusMaximum)
        {
            float rangeMap = range * (float)(focusMaximum - focusMinimum) - (float)Math.Abs(focusMinimum);
            return rangeMap;
        }

        /// <summary>
        /// Adds |min| and divides by the span. When maximum equals minimum, the float division
        /// yields infinity or NaN instead of throwing.
        /// </summary>
        private float ToNormRange(float range, double focusMinimum, double focusMaximum)
        {
            float rangeMap = (float)range + (float)Math.Abs(focusMinimum);
            rangeMap = rangeMap / (float)(focusMaximum - focusMinimum);
            return rangeMap;
        }

        private void GetValues()
        {
            // The focus range is read first, because both conversions below depend on it.
            _FocusMinimum = _CurrentSession.VP.focusMin;
            _FocusMaximum = _CurrentSession.VP.focusMax;

            _RangeMapNear = FromNormRange(_dfxData.GetFloatProperty("rangemapNear"), _FocusMinimum, _FocusMaximum);
            _RangeMapFar = FromNormRange(_dfxData.GetFloatProperty("rangemapFar"), _FocusMinimum, _FocusMaximum);

            // Fields are set directly, so nothing is notified, undone or written back.
            _FocusLowValue = _RangeMapNear;
            _FocusHighValue = _RangeMapFar;
            // Focus and spread are derived from the bounds the same way the bound setters derive
            // them.
            _SpreadValue = (float)(_FocusHighValue - _FocusLowValue) / 2;
            _focusValue = (float)(_SpreadValue + _FocusLowValue);
        }

        /// <summary>
        /// Copies another range through the setters. Minimum and maximum come first so the bound
        /// setters normalize against the source's range. Setting low and then high re-derives focus
        /// and spread, so SpreadValue changes anything only if the source's spread differs from
        /// (high - low) / 2. The focus is stored last without its setter, so nothing is notified or
        /// written for it.
        /// </summary>
        public void Clone(FxRangeData fxRangeData)
        {
            _CurrentSession.IsLoadingProperties = true;

            FocusMinimum = fxRangeData.FocusMinimum;
            FocusMaximum = fxRangeData.FocusMaximum;
            FocusLowValue = fxRangeData.FocusLowValue;
            FocusHighValue = fxRangeData.FocusHighValue;
            SpreadValue = fxRangeData.SpreadValue;
            _focusValue = fxRangeData.FocusValue;
            _CurrentSession.IsLoadingProperties = false;
        }
    }

    /// <summary>
    /// Depth-range mask: an FxRangeData over the same data object, plus blend, softness, bias,
    /// falloff type, invert and combine mode, each stored under its own key.
    /// </summary>
    public class FxMaskZdData : FxData, IFxMaskData
    {
        private FxRangeData _RangeData;

        private FalloffType _Falloff;
        public AppCommand<object> ChangeDepthFalloffCommand { get; set; }

        private CombineMode _CombiningMode;

        private bool _Invert;
        private float _Bias;

        /// <summary>
        /// Percent 0..100 in the UI, stored as a 0..1 fraction under "blend".
        /// </summary>
        private int _Blend = 100;

        /// <summary>
        /// Range 0..64 in the UI, stored as blurRadius = softness / 64, so 32 is stored as 0.5.
        /// </summary>
        private float _Softness;

        public int Blend
        {
            get
            {
                return _Blend;
            }
            set
            {
                if (_Blend != value)
                {
                    // The change test runs before clamping. With Blend at 100, setting 150 still
                    // records undo, clamps back to 100 and rewrites 1.0.
                    _CurrentSession.CheckUndo<float>(this, "Blend", _Blend, value);
                    _Blend = Utils.Clamp(value, 0, 100);
                    OnPropertyChanged("Blend");

                    _dfxData.SetFloatProperty("blend", _Blend / 100f);
                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        public CombineMode CombiningMode
        {
            get
            {
                return _CombiningMode;
            }
            set
            {
                if (_CombiningMode != value)
                {
                    _CurrentSession.CheckUndo(this, "CombiningMode", _CombiningMode, value);
                    _CombiningMode = value;
                    OnPropertyChanged("CombiningMode");

                    // Enums are stored by member name, and GetValues parses the name back.
                    _dfxData.SetStringProperty("combineMode", _CombiningMode.ToString());
                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        public bool Invert
        {
            get
            {
                return _Invert;
            }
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

        public float Softness
        {
            get
            {
                return _Softness;
            }
            set
            {
                if (_Softness != value)
                {
                    _CurrentSession.CheckUndo(this, "Softness", _Softness, value);
                    // Clamped before scaling, so 80 is kept as 64 and written as 1.0.
                    _Softness = Utils.Clamp(value, 0, 64);
                    OnPropertyChanged("Softness");

                    _dfxData.SetFloatProperty("blurRadius", _Softness / 64);
                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        public FalloffType Falloff
        {
            get
            {
                return _Falloff;
            }
            set
            {
                if (_Falloff != value)
                {
                    _CurrentSession.CheckUndo(this, "Falloff", _Falloff, value);
                    _Falloff = value;
                    OnPropertyChanged("Falloff");

                    _dfxData.SetStringProperty("falloffType", _Falloff.ToString());
                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        public float Bias
        {
            get
            {
                return _Bias;
            }
            set
            {
                if (_Bias != value)
                {
                    _CurrentSession.CheckUndo(this, "Bias", _Bias, value);
                    // Clamped to -1..1 and written without scaling.
                    _Bias = Utils.Clamp(value, -1, 1);
                    OnPropertyChanged("Bias");

                    _dfxData.SetFloatProperty("bias", _Bias);
                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        public FxRangeData RangeData
        {
            get
            {
                return (FxRangeData)_RangeData;
            }
            set
            {
                if (_RangeData != value)
                {
                    // Replacing the instance only swaps the reference and notifies; nothing is
                    // written to the data object.
                    _RangeData = value;
                    OnPropertyChanged("RangeData");
                }
            }
        }

        public FxMaskZdData(IDepthFxData dfxData, IDepthFXSession currentSession)
            : base(dfxData, currentSession)
        {
            // GetValues creates RangeData, so the range is ready before any binding reads it.
            GetValues();
            ChangeDepthFalloffCommand = new AppCommand<object>(OnChangeDepthFalloffCommand, CanChangeDepthFalloffCommand);
        }

        /// <summary>
        /// The parameter must be the text of a FalloffType member. A parameter of another type
        /// makes the cast throw InvalidCastException, while null or unparsable text leaves Falloff
        /// unchanged.
        /// </summary>
        private void OnChangeDepthFalloffCommand(object param)
        {
            FalloffType falloffType;
            if (Enum.TryParse((string)param, out falloffType))
            {
                Falloff = falloffType;
            }
        }

        private bool CanChangeDepthFalloffCommand(object param)
        {
            return true;
        }

        private void GetValues()
        {
            // RangeData shares _dfxData and the session, so its range keys and these mask keys
            // live on the same data object.
            RangeData = new FxRangeData(_dfxData, _CurrentSession);

            _Invert = _dfxData.GetBoolProperty("invert");
            // The int cast truncates, so a stored blend of 0.555 reads as 55.
            _Blend = (int)(_dfxData.GetFloatProperty("blend") * 100);
            _Softness = _dfxData.GetFloatProperty("blurRadius") * 64;
            _Bias = _dfxData.GetFloatProperty("bias");

            // When a stored name doesn't parse, TryParse leaves the field at the enum's default
            // value.
            Enum.TryParse<FalloffType>(_dfxData.GetStringProperty("falloffType"), out _Falloff);
            Enum.TryParse<CombineMode>(_dfxData.GetStringProperty("combineMode"), out _CombiningMode);
        }

        public void Clone(FxMaskZdData fxMaskZdData)
        {
            // RangeData.Clone sets and then clears IsLoadingProperties itself, so the flag is set
            // again afterwards for the mask properties. Swapping the two steps would leave the
            // flag cleared while these setters run.
            RangeData.Clone(fxMaskZdData.RangeData);

            _CurrentSession.IsLoadingProperties = true;
            Invert = fxMaskZdData.Invert;
            Blend = fxMaskZdData.Blend;
            Softness = fxMaskZdData.Softness;
            Bias = fxMaskZdData.Bias;
            Falloff = fxMaskZdData.Falloff;
            CombiningMode = fxMaskZdData.CombiningMode;
            _CurrentSession.IsLoadingProperties = false;
        }
    }

    /// <summary>
    /// Radial 3D mask: a region placed by position, rotation, aspect and radius, with falloff
    /// amount, falloff offset and depth bias, combined with an FxRangeData depth window on the same
    /// data object.
    /// </summary>
    public class FxMask3dData : FxData, IFxRadialData, IFxMaskData
    {
        private FxRangeData _RangeData;

        private int _Blend = 100;

        private CombineMode _CombiningMode;

        /// <summary>
        /// Position is held both as _Position and as _PositionX/_PositionY, and every write keeps
        /// them in step. Defaults are the centre, 0.5 and 0.5. Only the values written to cx and cy
        /// pass through ToRotatedPosition.
        /// </summary>
        private float _PositionX = 0.5f;
        private float _PositionY = 0.5f;
        private System.Windows.Point _Position = new System.Windows.Point(0.5, 0.5);
        private float _Rotation;
        /// <summary>
        /// Aspect in -1..1, also exposed as width and height in 0..1. The AspectRatio setter keeps
        /// one of them at 1: a negative aspect narrows the width and a positive one shortens the
        /// height.
        /// </summary>
        private float _AspectRatio;
        private float _AspectRatioWidth = 1;
        private float _AspectRatioHeight = 1;
        private float _Radius = 0.1f;

        /// <summary>
        /// A 0..1 amount here, not an enum as in FxMaskZdData.
        /// </summary>
        private float _Falloff;
        private System.Windows.Point _FalloffOffset = new System.Windows.Point(0, 0);
        private float _FalloffY;
        private float _FalloffX;
        /// <summary>
        /// Written as "zbias" and clamped to -1..1.
        /// </summary>
        private float _DepthBias;

        private bool _Invert;
        private float _Bias;
        private float _Softness;

        public int Blend
        {
            get
            {
                return _Blend;
            }
            set
            {
                if (_Blend != value)
                {
                    _CurrentSession.CheckUndo(this, "Blend", _Blend, value);
                    _Blend = Utils.Clamp(value, 0, 100);
                    OnPropertyChanged("Blend");

                    _dfxData.SetFloatProperty("blend", (float)_Blend / 100);
                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        public CombineMode CombiningMode
        {
            get
            {
                return _CombiningMode;
            }
            set
            {
                if (_CombiningMode != value)
                {
                    _CurrentSession.CheckUndo(this, "CombiningMode", _CombiningMode, value);
                    _CombiningMode = value;
                    OnPropertyChanged("CombiningMode");

                    _dfxData.SetStringProperty("combineMode", _CombiningMode.ToString());
                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        public bool Invert
        {
            get
            {
                return _Invert;
            }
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

        public System.Windows.Point Position
        {
            get
            {
                return _Position;
            }
            set
            {
                if (_Position != value)
                {
                    _CurrentSession.CheckUndo(this, "Position", _Position, value);
                    _Position = value;
                    OnPropertyChanged("Position");

                    // Setting the point also updates and notifies the X and Y fields; the rotated
                    // mapping affects only what is written to cx and cy.
                    _PositionX = (float)_Position.X;
                    _PositionY = (float)_Position.Y;
                    var positionMap = ToRotatedPosition(new System.Windows.Point(_PositionX, _PositionY));
                    _dfxData.SetFloatProperty("cx", (float)positionMap.X);
                    _dfxData.SetFloatProperty("cy", (float)positionMap.Y);

                    OnPropertyChanged("PositionX");
                    OnPropertyChanged("PositionY");

                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        public float PositionX
        {
            get
            {
                return _PositionX;
            }
            set
            {
                if (_PositionX != value)
                {
                    _CurrentSession.CheckUndo(this, "PositionX", _PositionX, value);
                    _PositionX = value;
                    OnPropertyChanged("PositionX");

                    // Both cx and cy are sent here. Cy is still written whenever rotation or aspect
                    // change, through InitPosition.
                    var positionMap = ToRotatedPosition(new System.Windows.Point(_PositionX, _PositionY));

                    _dfxData.SetFloatProperty("cx", (float)positionMap.X);
                    _dfxData.SetFloatProperty("cy", (float)positionMap.Y);
                    _Position = new System.Windows.Point(_PositionX, _PositionY);

                    OnPropertyChanged("Position");

                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        public float PositionY
        {
            get
            {
                return _PositionY;
            }
            set
            {
                if (_PositionY != value)
                {
                    _CurrentSession.CheckUndo(this, "PositionY", _PositionY, value);
                    _PositionY = value;
                    OnPropertyChanged("PositionY");

                    // As in PositionX, the whole point goes through ToRotatedPosition and both
                    // keys are rewritten.
                    var positionMap = ToRotatedPosition(new System.Windows.Point(_PositionX, _PositionY));
                    _dfxData.SetFloatProperty("cx", (float)positionMap.X);
                    _dfxData.SetFloatProperty("cy", (float)positionMap.Y);
                    _Position = new System.Windows.Point(_PositionX, _PositionY);

                    OnPropertyChanged("Position");

                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        public float Rotation
        {
            get
            {
                return _Rotation;
            }
            set
            {
                if (_Rotation != value)
                {
                    _CurrentSession.CheckUndo(this, "Rotation", _Rotation, value);
                    // Clamped to 0..360 and stored before InitPosition, so cx and cy are rewritten
                    // after the new angle is in the field. InitPosition makes no refresh call
                    // itself; the UpdateDfxData below covers it.
                    _Rotation = Utils.Clamp(value, 0, 360);
                    InitPosition();
                    OnPropertyChanged("Rotation");

                    _dfxData.SetFloatProperty("angle", _Rotation);
                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        public float AspectRatio
        {
            get
            {
                return _AspectRatio;
            }
            set
            {
                if (_AspectRatio != value)
                {
                    _CurrentSession.CheckUndo(this, "AspectRatio", _AspectRatio, value);
                    _AspectRatio = Utils.Clamp(value, -1, 1);
                    InitPosition();
                    OnPropertyChanged("AspectRatio");

                    // Width and height follow the aspect: -0.25 gives width 0.75 and height 1, 0.4
                    // gives width 1 and height 0.6, and 0 gives 1 for both.
                    if (_AspectRatio == 0)
                    {
                        _AspectRatioWidth = 1;
                        _AspectRatioHeight = 1;
                    }
                    else if (_AspectRatio < 0)
                    {
                        // For an aspect in -1..0, |-1 - a| equals 1 + a, so -1 gives width 0.
                        _AspectRatioWidth = Math.Abs(-1 - _AspectRatio);
                        _AspectRatioHeight = 1;
                    }
                    else
                    {
                        _AspectRatioHeight = 1 - _AspectRatio;
                        _AspectRatioWidth = 1;
                    }

                    OnPropertyChanged("AspectRatioWidth");
                    OnPropertyChanged("AspectRatioHeight");

                    // The aspect passes through ConvertRotatedAspect before it is stored;
                    // GetValues applies the same call when reading.
                    _dfxData.SetFloatProperty("aspect", ConvertRotatedAspect(_AspectRatio));
                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        public float AspectRatioWidth
        {
            get
            {
                return _AspectRatioWidth;
            }
            set
            {
                if (_AspectRatioWidth != value)
                {
                    // No undo is recorded here; the AspectRatio setter called below records it. A
                    // width below 1 resets the height to 1 and makes the aspect negative: width
                    // 0.75 gives aspect -0.25, and the AspectRatio setter then derives the same
                    // width 0.75.
                    _AspectRatioWidth = Utils.Clamp(value, 0, 1);
                    OnPropertyChanged("AspectRatioWidth");

                    if (_AspectRatioWidth < 1)
                    {
                        _AspectRatioHeight = 1;
                        AspectRatio = -(1 - _AspectRatioWidth);
                        OnPropertyChanged("AspectRatioHeight");
                    }
                    else
                    {
                        // When width goes back to 1, the height takes over the aspect, so both
                        // sides at 1 give aspect 0.
                        AspectRatio = (1 - _AspectRatioHeight);
                    }
                }
            }
        }

        public float AspectRatioHeight
        {
            get
            {
                return _AspectRatioHeight;
            }
            set
            {
                if (_AspectRatioHeight != value)
                {
                    _AspectRatioHeight = Utils.Clamp(value, 0, 1);

                    OnPropertyChanged("AspectRatioHeight");

                    // A height below 1 resets the width to 1 and gives a positive aspect, so
                    // height 0.6 gives aspect 0.4. When the height returns to 1, a narrowed width
                    // takes over the aspect; with the width also at 1, the aspect is left as it
                    // is.
                    if (_AspectRatioHeight < 1)
                    {
                        _AspectRatioWidth = 1;
                        AspectRatio = (1 - _AspectRatioHeight);
                        OnPropertyChanged("AspectRatioWidth");
                    }
                    else
                    {
                        if (_AspectRatioWidth < 1)
                        {
                            AspectRatio = -(1 - _AspectRatioWidth);
                        }
                    }
                }
            }
        }

        public float Radius
        {
            get
            {
                return _Radius;
            }
            set
            {
                if (_Radius != value)
                {
                    _CurrentSession.CheckUndo(this, "Radius", _Radius, value);
                    // Clamped to 0..1 and written as "radius" without scaling.
                    _Radius = Utils.Clamp(value, 0, 1);

                    OnPropertyChanged("Radius");

                    _dfxData.SetFloatProperty("radius", _Radius);
                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        public float Falloff
        {
            get
            {
                return _Falloff;
            }
            set
            {
                if (_Falloff != value)
                {
                    _CurrentSession.CheckUndo(this, "Falloff", _Falloff, value);
                    _Falloff = Utils.Clamp(value, 0, 1);

                    OnPropertyChanged("Falloff");

                    _dfxData.SetFloatProperty("falloff", _Falloff);
                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        public System.Windows.Point FalloffOffset
        {
            get
            {
                return _FalloffOffset;
            }
            set
            {
                if (_FalloffOffset != value)
                {
                    _CurrentSession.CheckUndo(this, "FalloffOffset", _FalloffOffset, value);
                    // Setting the point writes both offset keys, while FalloffX and FalloffY each
                    // write only their own key and rebuild the point.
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

        public float FalloffX
        {
            get
            {
                return _FalloffX;
            }
            set
            {
                if (_FalloffX != value)
                {
                    _CurrentSession.CheckUndo(this, "FalloffX", _FalloffX, value);
                    _FalloffX = value;
                    OnPropertyChanged("FalloffX");

                    _dfxData.SetFloatProperty("falloffOffsetx", _FalloffX);
                    _FalloffOffset = new System.Windows.Point(_FalloffX, _FalloffY);

                    OnPropertyChanged("FalloffOffset");

                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        public float FalloffY
        {
            get
            {
                return _FalloffY;
            }
            set
            {
                if (_FalloffY != value)
                {
                    _CurrentSession.CheckUndo(this, "FalloffY", _FalloffY, value);
                    _FalloffY = value;
                    OnPropertyChanged("FalloffY");

                    _dfxData.SetFloatProperty("falloffOffsety", _FalloffY);
                    _FalloffOffset = new System.Windows.Point(_FalloffX, _FalloffY);

                    OnPropertyChanged("FalloffOffset");

                    _CurrentSession.UpdateDfxData();

                }
            }
        }

        public float Bias
        {
            get
            {
                return _Bias;
            }
            set
            {
                if (_Bias != value)
                {
                    _CurrentSession.CheckUndo(this, "Bias", _Bias, value);
                    _Bias = Utils.Clamp(value, -1, 1);
                    OnPropertyChanged("Bias");

                    _dfxData.SetFloatProperty("bias", _Bias);
                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        public float Softness
        {
            get
            {
                return _Softness;
            }
            set
            {
                if (_Softness != value)
                {
                    _CurrentSession.CheckUndo(this, "Softness", _Softness, value);
                    _Softness = Utils.Clamp(value, 0, 64);
                    OnPropertyChanged("Softness");

                    _dfxData.SetFloatProperty("blurRadius", _Softness / 64);
                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        public float DepthBias
        {
            get
            {
                return _DepthBias;
            }
            set
            {
                if (_DepthBias != value)
                {
                    _CurrentSession.CheckUndo(this, "DepthBias", _DepthBias, value);
                    _DepthBias = Utils.Clamp(value, -1, 1);
                    OnPropertyChanged("DepthBias");

                    _dfxData.SetFloatProperty("zbias", _DepthBias);
                    _CurrentSession.UpdateDfxData();
                }
            }
        }

        public FxRangeData RangeData
        {
            get
            {
                return (FxRangeData)_RangeData;
            }
            set
            {
                if (_RangeData != value)
                {
                    _RangeData = value;
                    OnPropertyChanged("RangeData");
                }
            }
        }

        public FxMask3dData(IDepthFxData dfxData, IDepthFXSession currentSession)
            : base(dfxData, currentSession)
        {
            // Fields, RangeData included, are loaded without firing setters.
            GetValues();
        }

        public void Clone(FxMask3dData fxMask3dData)
        {
            // RangeData.Clone clears IsLoadingProperties when it finishes, so the flag is set
            // after that call. Each setter runs only if its value differs. PositionX and PositionY
            // each rewrite cx and cy. AspectRatio and Rotation come last and call InitPosition, so
            // the final cx and cy are computed with the copied aspect and angle in the fields.
            // Width and height are not copied; the AspectRatio setter derives them.
            RangeData.Clone(fxMask3dData.RangeData);
            _CurrentSession.IsLoadingProperties = true;
            Invert = fxMask3dData.Invert;
            Blend = fxMask3dData.Blend;
            Bias = fxMask3dData.Bias;
            CombiningMode = fxMask3dData.CombiningMode;
            Softness = fxMask3dData.Softness;
            DepthBias = fxMask3dData.DepthBias;
            PositionX = fxMask3dData.PositionX;
            PositionY = fxMask3dData.PositionY;
            Radius = fxMask3dData.Radius;
            Falloff = fxMask3dData.Falloff;
            FalloffX = fxMask3dData.FalloffX;
            FalloffY = fxMask3dData.FalloffY;
            AspectRatio = fxMask3dData.AspectRatio;
            Rotation = fxMask3dData.Rotation;
            _CurrentSession.IsLoadingProperties = false;
        }

        private void GetValues()
        {
            _Invert = _dfxData.GetBoolProperty("invert");
            // The int cast truncates the scaled fraction, as in FxMaskZdData.
            _Blend = (int)(_dfxData.GetFloatProperty("blend") * 100);
            Enum.TryParse<CombineMode>(_dfxData.GetStringProperty("combineMode"), out _CombiningMode);
            _Bias = _dfxData.GetFloatProperty("bias");
            _Softness = _dfxData.GetFloatProperty("blurRadius") * 64;
            _DepthBias = _dfxData.GetFloatProperty("zbias");

            // Shares _dfxData and the session, so the range keys sit on the same object as the
            // mask keys.
            RangeData = new FxRangeData(_dfxData, _CurrentSession);

            // cx and cy are read through FromRotatedPosition, the counterpart of the
            // ToRotatedPosition call the setters apply, so the fields hold the unmapped position.
            System.Windows.Point unrotatedPoisiton = FromRotatedPosition(new System.Windows.Point(_dfxData.GetFloatProperty("cx"), _dfxData.GetFloatProperty("cy")));
            _PositionX = (float)unrotatedPoisiton.X;
            _PositionY = (float)unrotatedPoisiton.Y;

            _Position = new System.Windows.Point(_PositionX, _PositionY);
            _Radius = _dfxData.GetFloatProperty("radius");
            _Falloff = _dfxData.GetFloatProperty("falloff");
            _FalloffX = _dfxData.GetFloatProperty("falloffOffsetx");
            _FalloffY = _dfxData.GetFloatProperty("falloffOffsety");

            _FalloffOffset = new System.Windows.Point(_FalloffX, _FalloffY);
            _AspectRatio =ConvertRotatedAspect(_dfxData.GetFloatProperty("aspect"));

            // Fills _AspectRatioWidth and _AspectRatioHeight by reference from the converted
            // aspect.
            FilterMask.SetAspectWidthHeight(_AspectRatio, ref _AspectRatioWidth, ref _AspectRatioHeight);
            
            _Rotation = _dfxData.GetFloatProperty("angle");
        }

        private void InitPosition()
        {
            // Re-sends cx and cy from the unmapped fields, without notifying or refreshing;
            // Rotation and AspectRatio call this and then call UpdateDfxData themselves.
            var positionMap = ToRotatedPosition(new System.Windows.Point(_PositionX, _PositionY));

            _dfxData.SetFloatProperty("cx", (float)positionMap.X);
            _dfxData.SetFloatProperty("cy", (float)positionMap.Y);
    }
    }
}
