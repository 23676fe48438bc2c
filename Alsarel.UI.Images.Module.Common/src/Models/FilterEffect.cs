/*
 * Exposes one image-adjustment node of a depth-effects document as bindable properties. The
 * constructor reads the node's enable flag and type, then loads only that type's values straight
 * into backing fields, so loading records no undo step and writes nothing back. After that, most
 * setters clamp to a range where they have one, ask the session to record undo, raise change
 * notification, write the value under the node key and ask the session to refresh. Colors travel
 * as 0–1 floats per channel, image scale as a fraction, and image position in a rotated form that
 * is converted both on write and on load. Clone copies another instance's values through these
 * same setters.
 */
namespace Alsarel.UI.Models
{
	using System.Windows;
	using System.Windows.Media;
	using System.Windows.Media.Imaging;
	using Alsarel.UI.Common;
	using Alsarel.UI.Common.Controls;
	using Alsarel.UI.Images.Module.Common.ViewModel;
	using ControlsUtils = Alsarel.UI.Common.Controls.Utils;
	
	[System.Serializable()]
	public class FilterEffect : FxData, IFilterEffect, IFxImageInsertData
	{
		private FilterEffectType _EffectType = FilterEffectType.Saturation;

		/// <summary>
		/// Setting this only notifies: it records no undo and writes nothing to the node, so
		/// changing it does not retype the underlying effect or switch which keys the other setters
		/// use.
		/// </summary>
		public FilterEffectType EffectType
		{
			get
			{
				return _EffectType;
			}
			set
			{
				if (_EffectType != value)
				{
					_EffectType = value;
					this.OnPropertyChanged("EffectType");
				}
			}
		}

		private float _HueValue;
		public float HueValue
		{
			get
			{
				return _HueValue;
			}
			set
			{
				if (_HueValue != value)
				{
					// Undo receives the old value and the requested value as given, before the
					// clamp on the next line; the field and the node then get the clamped value,
					// e.g. a request of 200 is stored and sent as 180.
					_CurrentSession.CheckUndo(this, "HueValue", _HueValue, value);
					_HueValue = ControlsUtils.Clamp(value, -180.0F, 180.0F);
					this.OnPropertyChanged("HueValue");
					this._dfxData.SetFloatProperty("degreeShift", _HueValue);
					this._CurrentSession.UpdateDfxData();
				}
			}
		}

		private float _SaturationValue;
		public float SaturationValue
		{
			get
			{
				return _SaturationValue;
			}
			set
			{
				if (_SaturationValue != value)
				{
					_CurrentSession.CheckUndo(this, "SaturationValue", _SaturationValue, value);
					// Kept in -100..100 and sent under the "saturation" key; values outside the
					// range reach the node already limited.
					_SaturationValue = ControlsUtils.Clamp(value, -100F, 100F);
					this.OnPropertyChanged("SaturationValue");
					this._dfxData.SetFloatProperty("saturation", _SaturationValue);
					this._CurrentSession.UpdateDfxData();
				}
			}
		}

		private float _contrastValue;
		public float ContrastValue
		{
			get
			{
				return _contrastValue;
			}
			set
			{
				if (_contrastValue != value)
				{
					_CurrentSession.CheckUndo(this, "ContrastValue", _contrastValue, value);
					_contrastValue = ControlsUtils.Clamp(value, -100F, 100F);
					this.OnPropertyChanged("ContrastValue");
					this._dfxData.SetFloatProperty("contrast", _contrastValue);
					this._CurrentSession.UpdateDfxData();
				}
			}
		}

		private float _BrightnessValue = 0.5F;
		public float BrightnessValue
		{
			get
			{
				return _BrightnessValue;
			}
			set
			{
				if (_BrightnessValue != value)
				{
					_CurrentSession.CheckUndo(this, "BrightnessValue", _BrightnessValue, value);
					// Sent under the "pivot" key; the 0.5 start value only lasts until
					// GetContrastData replaces it for Contrast nodes.
					_BrightnessValue = ControlsUtils.Clamp(value, -100.0F, 100.0F);
					this.OnPropertyChanged("BrightnessValue");
					this._dfxData.SetFloatProperty("pivot", _BrightnessValue);
					this._CurrentSession.UpdateDfxData();
				}
			}
		}

		private float _ExposureValue;
		public float ExposureValue
		{
			get
			{
				return _ExposureValue;
			}
			set
			{
				if (_ExposureValue != value)
				{
					_CurrentSession.CheckUndo(this, "ExposureValue", _ExposureValue, value);
					// Kept in -20..20 before reaching the node, e.g. 25 is stored and sent as 20.
					_ExposureValue = ControlsUtils.Clamp(value, -20F, 20F);
					this.OnPropertyChanged("ExposureValue");
					this._dfxData.SetFloatProperty("exposure", _ExposureValue);
					this._CurrentSession.UpdateDfxData();
				}
			}
		}

		private SolidColorBrush _ColorBrush = Brushes.White;
		public SolidColorBrush ColorBrush
		{
			get
			{
				return _ColorBrush;
			}
			set
			{
				// Brushes compare by reference, so assigning a new brush of the same color still
				// raises ColorBrush notification; the ColorValue setter then finds the color equal
				// and stops before undo or any node write.
				if (_ColorBrush != value)
				{
					_ColorBrush = value;
					this.OnPropertyChanged("ColorBrush");
					
					// Forwarding to ColorValue is what records undo and updates the node; the
					// brush itself never goes to the node.
					this.ColorValue = _ColorBrush.Color;
				}
			}
		}

		private Color _ColorValue = Colors.White;
		public Color ColorValue
		{
			get
			{
				return _ColorValue;
			}
			set
			{
				if (_ColorValue != value)
				{
					_CurrentSession.CheckUndo(this, "ColorValue", _ColorValue, value);
					_ColorValue = value;
					this.OnPropertyChanged("ColorValue");
					
					// Each byte channel is divided by 255, e.g. R 255 → 1.0 and R 51 → 0.2; alpha
					// is not sent. ColorBrush is not refreshed from here, so setting ColorValue
					// directly leaves the brush as it was.
					this._dfxData.SetFloatProperty("r", ToNorm(_ColorValue.R));
					this._dfxData.SetFloatProperty("g", ToNorm(_ColorValue.G));
					this._dfxData.SetFloatProperty("b", ToNorm(_ColorValue.B));
					this._CurrentSession.UpdateDfxData();
				}
			}
		}

		private int _ColorOpacity = 100;
		public int ColorOpacity
		{
			get
			{
				return _ColorOpacity;
			}
			set
			{
				if (_ColorOpacity != value)
				{
					// Limited to 0..100 but only notifies; it records no undo and writes nothing
					// to the node.
					_ColorOpacity = ControlsUtils.Clamp(value, 0, 100);
					this.OnPropertyChanged("ColorOpacity");
				}
			}
		}

		/// <summary>
		/// Colorize endpoint colors. GetColorizeData overwrites only their R, G and B, so alpha
		/// keeps the 255 of these initial named colors.
		/// </summary>
		private Color _BlackColor = Colors.Black;
		private Color _MidColor = Colors.Gray;
		private Color _WhiteColor = Colors.White;
		
		private SolidColorBrush _BlackBrush = new SolidColorBrush(Colors.Black);
		public SolidColorBrush BlackBrush
		{
			get
			{
				return _BlackBrush;
			}
			set
			{
				// Same pattern as ColorBrush: a reference-compared brush change forwards its color
				// to BlackColor, which alone records undo and writes the node.
				if (_BlackBrush != value)
				{
					_BlackBrush = value;
					this.OnPropertyChanged("BlackBrush");
					
					BlackColor = _BlackBrush.Color;
				}
			}
		}
		
		public Color BlackColor
		{
			get
			{
				return _BlackColor;
			}
			set
			{
				if (_BlackColor != value)
				{
					_CurrentSession.CheckUndo(this, "BlackColor", _BlackColor, value);
					_BlackColor = value;
					this.OnPropertyChanged("BlackColor");
					
					// Channels go out as 0–1 floats through ToNorm, e.g. pure black sends 0, 0, 0.
					this._dfxData.SetFloatProperty("blackClrR", ToNorm(_BlackColor.R));
					this._dfxData.SetFloatProperty("blackClrG", ToNorm(_BlackColor.G));
					this._dfxData.SetFloatProperty("blackClrB", ToNorm(_BlackColor.B));
					this._CurrentSession.UpdateDfxData();
				}
			}
		}
		
		private SolidColorBrush _MidBrush = new SolidColorBrush(Colors.Gray);
		public SolidColorBrush MidBrush
		{
			get
			{
				return _MidBrush;
			}
			set
			{
				if (_MidBrush != value)
				{
					// Forwards to MidColor the same way; the mid color only matters to the node
					// together with the "useMid" flag below.
					_MidBrush = value;
					this.OnPropertyChanged("MidBrush");
					
					MidColor = _MidBrush.Color;
				}
			}
		}
		
		public Color MidColor
		{
			get
			{
				return _MidColor;
			}
			set
			{
				if (_MidColor != value)
				{
					_CurrentSession.CheckUndo(this, "MidColor", _MidColor, value);
					_MidColor = value;
					this.OnPropertyChanged("MidColor");
					
					this._dfxData.SetFloatProperty("midClrR", ToNorm(_MidColor.R));
					this._dfxData.SetFloatProperty("midClrG", ToNorm(_MidColor.G));
					this._dfxData.SetFloatProperty("midClrB", ToNorm(_MidColor.B));
					this._CurrentSession.UpdateDfxData();
				}
			}
		}
		
		private SolidColorBrush _WhiteBrush = new SolidColorBrush(Colors.White);
		public SolidColorBrush WhiteBrush
		{
			get
			{
				return _WhiteBrush;
			}
			set
			{
				if (_WhiteBrush != value)
				{
					// Forwards to WhiteColor, which records undo and sends the whiteClr channels.
					_WhiteBrush = value;
					this.OnPropertyChanged("WhiteBrush");
					
					WhiteColor = _WhiteBrush.Color;
				}
			}
		}
		
		public Color WhiteColor
		{
			get
			{
				return _WhiteColor;
			}
			set
			{
				if (_WhiteColor != value)
				{
					_CurrentSession.CheckUndo(this, "WhiteColor", _WhiteColor, value);
					_WhiteColor = value;
					this.OnPropertyChanged("WhiteColor");
					
					this._dfxData.SetFloatProperty("whiteClrR", ToNorm(_WhiteColor.R));
					this._dfxData.SetFloatProperty("whiteClrG", ToNorm(_WhiteColor.G));
					this._dfxData.SetFloatProperty("whiteClrB", ToNorm(_WhiteColor.B));
					this._CurrentSession.UpdateDfxData();
				}
			}
		}

		private bool _IncludeMidColor;
		public bool IncludeMidColor
		{
			get
			{
				return _IncludeMidColor;
			}
			set
			{
				if (_IncludeMidColor != value)
				{
					_CurrentSession.CheckUndo(this, "IncludeMidColor", _IncludeMidColor, value);
					_IncludeMidColor = value;
					this.OnPropertyChanged("IncludeMidColor");
					
					// Sent as a bool flag; GetColorizeData reads it back under the same key.
					this._dfxData.SetBoolProperty("useMid", _IncludeMidColor);
					this._CurrentSession.UpdateDfxData();
				}
			}
		}

		private float _MidValue = 0.5F;
		public float MidValue
		{
			get
			{
				return _MidValue;
			}
			set
			{
				if (_MidValue != value)
				{
					_CurrentSession.CheckUndo(this, "MidValue", _MidValue, value);
					// Kept in 0..1 and sent as "mid", e.g. 1.2 is stored as 1.0.
					_MidValue = ControlsUtils.Clamp(value, 0.0F, 1.0F);
					this.OnPropertyChanged("MidValue");
					this._dfxData.SetFloatProperty("mid", _MidValue);
					this._CurrentSession.UpdateDfxData();
				}
			}
		}
		
		private InputChannelOption _InputChannel = InputChannelOption.Luminance;
		public InputChannelOption InputChannel
		{
			get
			{
				return _InputChannel;
			}
			set
			{
				if (_InputChannel != value)
				{
					_CurrentSession.CheckUndo(this, "InputChannel", _InputChannel, value);
					_InputChannel = value;
					this.OnPropertyChanged("InputChannel");
					// The enum's numeric value is what the node stores, and GetColorizeData casts
					// the stored int straight back, so the two must use the same numbering.
					this._dfxData.SetIntProperty("channel", (int)_InputChannel);
					this._CurrentSession.UpdateDfxData();
				}
			}
		}

		private BitmapSource _ImageBitmap;
		public BitmapSource ImageBitmap
		{
			get
			{
				return _ImageBitmap;
			}
			set
			{
				if (_ImageBitmap != value)
				{
					_CurrentSession.CheckUndo(this, "ImageBitmap", _ImageBitmap, value);
					_ImageBitmap = value;
					this.OnPropertyChanged("ImageBitmap");
					// The bitmap itself goes to the node as "insertImage"; ImagePath and
					// ImageFileValue below only notify and never reach the node.
					this._dfxData.SetImageProperty("insertImage", _ImageBitmap);
					this._CurrentSession.UpdateDfxData();
				}
			}
		}

		private string _ImagePath = string.Empty;
		public string ImagePath
		{
			get
			{
				return _ImagePath;
			}
			set
			{
				if (_ImagePath != value)
				{
					_ImagePath = value;
					this.OnPropertyChanged("ImagePath");
				}
			}
		}

		private string _ImageFileValue = string.Empty;
		public string ImageFileValue
		{
			get
			{
				return _ImageFileValue;
			}
			set
			{
				if (_ImageFileValue != value)
				{
					_ImageFileValue = value;
					this.OnPropertyChanged("ImageFileValue");
				}
			}
		}

		/// <summary>
		/// Unrotated position, held both as X/Y floats and as a Point. Every position setter keeps
		/// all three in step, while the node only ever receives the rotated form.
		/// </summary>
		private float _ImagePositionX = 0.5F;
		private float _ImagePositionY = 0.5F;
	    private Point _ImagePosition = new Point(0.5F, 0.5f);
		public Point ImagePosition
		{
			get
			{
				return _ImagePosition;
			}
			set
			{
				if (_ImagePosition != value)
				{
					_CurrentSession.CheckUndo(this, "ImagePosition", _ImagePosition, value);
					_ImagePosition = value;
			        // X and Y are refreshed from the new point before converting, so the rotated
			        // values sent below match it.
			        _ImagePositionX = (float) _ImagePosition.X;
                    _ImagePositionY = (float) _ImagePosition.Y;
			        var tempRotatedPoint =ToRotatedPosition(new Point(_ImagePositionX, _ImagePositionY));
                    _dfxData.SetFloatProperty("positionX",(float) tempRotatedPoint.X);
                    _dfxData.SetFloatProperty("positionY", (float) tempRotatedPoint.Y);

					// X and Y are notified too, since they changed together with the point.
					this.OnPropertyChanged("ImagePosition");
					this.OnPropertyChanged("ImagePositionX");
					this.OnPropertyChanged("ImagePositionY");
					this._CurrentSession.UpdateDfxData();
				}
			}
		}

		public float ImagePositionX
		{
			get
			{
				return _ImagePositionX;
			}
			set
			{
				if (_ImagePositionX != value)
				{
                    _CurrentSession.CheckUndo(this, "ImagePositionX", _ImagePositionX, value);
                    // Limited to -2..3 before the rotated pair is re-sent, e.g. 4 is stored as 3.
                    _ImagePositionX = ControlsUtils.Clamp(value, -2.0F, 3.0F);
					this.OnPropertyChanged("ImagePositionX");
					//always adjust for angle

                    // Both rotated coordinates are sent, because each depends on both unrotated
                    // ones.
                    InitImagePosition();

                    // Rebuilt from the limited fields so ImagePosition agrees with X and Y; a
                    // Point is a value, so it cannot be updated in place.
                    _ImagePosition = new Point(_ImagePositionX, _ImagePositionY);
                    this.OnPropertyChanged("ImagePosition");
				    this._CurrentSession.UpdateDfxData();
				}
			}
		}
		public float ImagePositionY
		{
			get
			{
				return _ImagePositionY;
			}
			set
			{
				if (_ImagePositionY != value)
				{
					_CurrentSession.CheckUndo(this, "ImagePositionY", _ImagePositionY, value);
					// Mirrors the X setter: limit to -2..3, re-send both rotated coordinates, then
					// rebuild the Point.
					_ImagePositionY = ControlsUtils.Clamp(value, -2.0F, 3.0F);
					this.OnPropertyChanged("ImagePositionY");

                    InitImagePosition();
				    _ImagePosition = new Point(_ImagePositionX, _ImagePositionY);
                    this.OnPropertyChanged("ImagePosition");
                    this._CurrentSession.UpdateDfxData();
                }
			}
		}

		private float _ImageScaleValue = 100;
		public float ImageScaleValue
		{
			get
			{
				return _ImageScaleValue;
			}
			set
			{
				if (_ImageScaleValue != value)
				{
					_CurrentSession.CheckUndo(this, "ImageScaleValue", _ImageScaleValue, value);
					// Stored as a percentage in -500..500; the node gets a fraction, e.g. 150 →
					// 1.5, and GetImageInsertData multiplies by 100 on load.
					_ImageScaleValue = ControlsUtils.Clamp(value, -500.0F, 500.0F);
                    // The rotated position for the current X/Y is re-sent before the new scale is
                    // written to the node.
                    InitImagePosition();
					this.OnPropertyChanged("ImageScaleValue");
					this._dfxData.SetFloatProperty("scale", _ImageScaleValue / 100);
					this._CurrentSession.UpdateDfxData();
				}
			}
		}

		private float _ImageRotationValue;
		public float ImageRotationValue
		{
			get
			{
				return _ImageRotationValue;
			}
			set
			{
				if (_ImageRotationValue != value)
				{
					_CurrentSession.CheckUndo(this, "ImageRotationValue", _ImageRotationValue, value);
					// Limited to 0..360 degrees, e.g. 400 is stored as 360.
					_ImageRotationValue = ControlsUtils.Clamp(value, 0.0F, 360.0F);

                    // Same order as in the scale setter: the position is re-sent before
                    // "angleDegrees" is written.
                    InitImagePosition();

					this.OnPropertyChanged("ImageRotationValue");
					this._dfxData.SetFloatProperty("angleDegrees", _ImageRotationValue);
					this._CurrentSession.UpdateDfxData();
				}
			}
		}

		/// <summary>
		/// GetValues fills backing fields directly, so creating an instance records no undo step
		/// and writes nothing back; only EffectType goes through its setter, for notification.
		/// </summary>
		public FilterEffect(IDepthFxData dfxData, IDepthFXSession currentSession)
			: base(dfxData, currentSession) 
		{
			GetValues();
		}

		/// <summary>
		/// Copies only the values that belong to fe's EffectType, through the public setters, so
		/// each copied value is limited, recorded for undo and written to this node. EffectType
		/// itself is not copied, so this instance keeps its own type and node keys.
		/// IsLoadingProperties stays raised for the whole copy, including the enable, solo and edit
		/// flags.
		/// </summary>
		public void Clone(FilterEffect fe)
		{
			this._CurrentSession.IsLoadingProperties = true;
			
			this.IsEnabled = fe.IsEnabled;
            this.IsSolo = fe.IsSolo;
			this.CanEdit = fe.CanEdit;

			switch (fe.EffectType)
			{
				// Types without a case of their own copy only the three shared flags.
				default:
					break;
				case FilterEffectType.Exposure:
					this.CloneExposureData(fe);
					break;
				case FilterEffectType.Saturation:
					this.CloneSaturationData(fe);
					break;
				case FilterEffectType.Color:
					this.CloneColorData(fe);
					break;
				case FilterEffectType.Contrast:
					this.CloneContrastData(fe);
					break;
				case FilterEffectType.Hue:
					this.CloneHueData(fe);
					break;
				case FilterEffectType.Colorize:
					this.CloneColorizeData(fe);
					break;
				case FilterEffectType.ImageInsert:
					this.CloneImageInsertData(fe);
					break;
			}
			this._CurrentSession.IsLoadingProperties = false;
		}

	    /// <summary>
	    /// Maps a byte channel to 0–1, e.g. 51 → 0.2 and 255 → 1.0.
	    /// </summary>
	    private float ToNorm(byte cVal, float range = 255f)
	    {
	        return cVal / range;
	    }

	    private byte FromNorm(float cVal, float range = 255f)
	    {
            // Inverse of ToNorm by truncation, not rounding: 0.5 → 127.5 → 127, while 1.0 → 255.
            return (byte)(cVal * range);
	    }

		private void GetValues() 
		{
			this._IsEnabled = this._dfxData.GetBoolProperty("enable");
            // Editing is allowed exactly when the node is enabled at load time.
            this._CanEdit = this._IsEnabled;

			// The switch below loads the values of this one type only; every other property keeps
			// its field default.
			this.EffectType = Alsarel.UI.Common.EnumMapper.TypedFilterEffectType(this._dfxData.Type);
			
			switch (this.EffectType)
			{
				default:
					break;
				case FilterEffectType.Exposure:
					this.GetExposureData();
					break;
				case FilterEffectType.Saturation:
					this.GetSaturationData();
					break;
				case FilterEffectType.Color:
					this.GetColorData();
					break;
				case FilterEffectType.Contrast:
					this.GetContrastData();
					break;
				case FilterEffectType.Hue:
					this.GetHueData();
					break;
				case FilterEffectType.Colorize:
					this.GetColorizeData();
					break;
				case FilterEffectType.ImageInsert:
					this.GetImageInsertData();
					break;
			}
		}

		private void GetImageInsertData() 
		{
			this._ImageBitmap = this._dfxData.GetImageProperty("insertImage");

		    // The node holds the rotated position; FromRotatedPosition turns it back into the
		    // unrotated X/Y pair that the properties expose.
		    var tempStoredPoint = FromRotatedPosition(new Point(this._dfxData.GetFloatProperty("positionX"), this._dfxData.GetFloatProperty("positionY")));
		    this._ImagePositionX = (float)tempStoredPoint.X;
            this._ImagePositionY = (float)tempStoredPoint.Y;
            this._ImagePosition = new Point(_ImagePositionX,_ImagePositionY);
			
			// Fraction back to percent, e.g. 1.5 → 150.
			this._ImageScaleValue = this._dfxData.GetFloatProperty("scale") * 100;

			this._ImageRotationValue = this._dfxData.GetFloatProperty("angleDegrees");
		}

		/// <summary>
		/// Each position, scale and rotation setter re-sends the rotated position, so it is
		/// recomputed after every step and last after the rotation is applied.
		/// </summary>
		private void CloneImageInsertData(FilterEffect fe)
		{
		    this.ImageBitmap = fe.ImageBitmap;
			this.ImagePositionX = fe.ImagePositionX;
			this.ImagePositionY = fe.ImagePositionY;
			this.ImageScaleValue = fe.ImageScaleValue;
			this.ImageRotationValue = fe.ImageRotationValue;
		}

		private void GetColorizeData() 
		{
			// Colors are rebuilt channel by channel from 0–1 floats and fresh brushes are made
			// from them. The setters are bypassed, so no undo is recorded and nothing is written
			// back.
			this._BlackColor.R = FromNorm(this._dfxData.GetFloatProperty("blackClrR"));
			this._BlackColor.G = FromNorm(this._dfxData.GetFloatProperty("blackClrG"));
			this._BlackColor.B = FromNorm(this._dfxData.GetFloatProperty("blackClrB"));
			this._BlackBrush = new SolidColorBrush(_BlackColor);
			
			this._WhiteColor.R = FromNorm(this._dfxData.GetFloatProperty("whiteClrR"));
			this._WhiteColor.G = FromNorm(this._dfxData.GetFloatProperty("whiteClrG"));
			this._WhiteColor.B = FromNorm(this._dfxData.GetFloatProperty("whiteClrB"));
			this._WhiteBrush = new SolidColorBrush(_WhiteColor);
			
			this._MidColor.R = FromNorm(this._dfxData.GetFloatProperty("midClrR"));
			this._MidColor.G = FromNorm(this._dfxData.GetFloatProperty("midClrG"));
			this._MidColor.B = FromNorm(this._dfxData.GetFloatProperty("midClrB"));
			this._MidBrush = new SolidColorBrush(_MidColor);
			
			this._IncludeMidColor = this._dfxData.GetBoolProperty("useMid");
			this._MidValue = this._dfxData.GetFloatProperty("mid");
			// The stored int is cast straight to the enum, matching the cast used in the
			// InputChannel setter.
			this._InputChannel = (InputChannelOption)this._dfxData.GetIntProperty("channel");
		}

		private void CloneColorizeData(FilterEffect fe)
		{
		    // Goes through the brush setters, which forward to the color setters. Brush references
		    // differ between instances, so each brush notifies, but the color setters stop early
		    // when the colors already match.
		    this.BlackBrush = fe.BlackBrush;
			this.WhiteBrush = fe.WhiteBrush;
			this.MidBrush = fe.MidBrush;
			this.IncludeMidColor = fe.IncludeMidColor;
			this.MidValue = fe.MidValue;
			this.InputChannel = fe.InputChannel;
		}


		private void GetHueData() 
		{
			this._HueValue = this._dfxData.GetFloatProperty("degreeShift");
		}

		private void CloneHueData(FilterEffect fe)
		{
			this.HueValue = fe.HueValue;
		}

		private void GetContrastData()
		{
			this._contrastValue = this._dfxData.GetFloatProperty("contrast");
			this._BrightnessValue = this._dfxData.GetFloatProperty("pivot");
		}

		private void CloneContrastData(FilterEffect fe)
		{
			this.ContrastValue = fe.ContrastValue;
			this.BrightnessValue = fe.BrightnessValue;
		}

		private void GetColorData()
		{
			byte r = FromNorm(this._dfxData.GetFloatProperty("r"));
			byte g = FromNorm(this._dfxData.GetFloatProperty("g"));
			byte b = FromNorm(this._dfxData.GetFloatProperty("b"));
			// Color.FromRgb makes the loaded color fully opaque.
			this._ColorValue = Color.FromRgb(r, g, b);
			this._ColorBrush = new SolidColorBrush(_ColorValue);
		}

		private void CloneColorData(FilterEffect fe)
		{
			// Only ColorValue is copied, so this instance's ColorBrush stays as it was.
			this.ColorValue = fe.ColorValue;
		}
		
		private void GetSaturationData()
		{
			this._SaturationValue = this._dfxData.GetFloatProperty("saturation");
		}
		
		private void CloneSaturationData(FilterEffect fe)
		{
			this.SaturationValue = fe.SaturationValue;
		}

		private void GetExposureData()
		{
			this._ExposureValue = this._dfxData.GetFloatProperty("exposure");
		}

		private void CloneExposureData(FilterEffect fe)
		{
			this.ExposureValue = fe.ExposureValue;
		}

        /// <summary>
        /// Re-sends the current unrotated point in rotated form after a change of position, scale
        /// or rotation.
        /// </summary>
        private void InitImagePosition()
        {
            // store the new values for position
            var tempStoredPoint = ToRotatedPosition(new Point(_ImagePositionX, _ImagePositionY));
            // Both keys are written even when only one unrotated coordinate changed. Callers must
            // update the X/Y fields first, because this reads the fields rather than taking
            // arguments.
            _dfxData.SetFloatProperty("positionX", (float)tempStoredPoint.X);
            _dfxData.SetFloatProperty("positionY", (float)tempStoredPoint.Y);
        }
	}
}
