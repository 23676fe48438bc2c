/*
 * Wraps one mask node of a depth-effects document. The constructor reads the node's enable flag
 * and type, then creates a single mask-data object of the matching kind over the same node and
 * session, leaving the other two null. GetMaskData and GetRadialData hand out whichever object the
 * current MaskType selects. Clone copies the shared flags and delegates the rest to that object's
 * own Clone.
 */
namespace Alsarel.UI.Models
{
	using System;
	using Alsarel.UI.Common;
	using Alsarel.UI.Images.Module.Common.ViewModel;

	[Serializable()]
	public class FilterMask : FxData, IFilterMask
	{
		private FilterMaskType _MaskType = FilterMaskType.Depth;
		/// <summary>
		/// Setting this only notifies and creates no mask object, so the property matching a newly
		/// set type may be null.
		/// </summary>
		public FilterMaskType MaskType
		{
			get
			{
				return _MaskType;
			}
			set
			{
				if (_MaskType != value)
				{
					this._MaskType = value;
					this.OnPropertyChanged("MaskType");
				}
			}
		}

        private FxMask2dData _Mask2DRadial;
		public FxMask2dData Mask2DRadial
		{
			get
			{
				return _Mask2DRadial;
			}
			set
			{
				if (_Mask2DRadial != value)
				{
					_Mask2DRadial = value;
					this.OnPropertyChanged("Mask2DRadial");
				}
			}
		}

		private FxMask3dData _Mask3DRadial;
		public FxMask3dData Mask3DRadial
		{
			get
			{
				return _Mask3DRadial;
			}
			set
			{
				if (_Mask3DRadial != value)
				{
					_Mask3DRadial = value;
					this.OnPropertyChanged("Mask3DRadial");
				}
			}
		}

		private FxMaskZdData _MaskDepth;

		public FxMaskZdData MaskDepth
		{
			get
			{
				return _MaskDepth;
			}
			set
			{
				if (_MaskDepth != value)
				{
					_MaskDepth = value;
					this.OnPropertyChanged("MaskDepth");
				}
			}
		}

		public FilterMask(IDepthFxData dfxData, IDepthFXSession currentSession)
			: base(dfxData, currentSession)
		{
			GetValues();
		}

		public void Clone(FilterMask fm)
		{
		    _CurrentSession.IsLoadingProperties = true;
			this.IsEnabled = fm.IsEnabled;
            IsSolo = fm.IsSolo;
			CanEdit = fm.CanEdit;
		    _CurrentSession.IsLoadingProperties = false;

		    // This instance must have the same mask type as fm, since only the object for its own
		    // load-time type exists. The loading flag is already cleared here, so it covers only
		    // the shared flags.
		    switch (fm.MaskType)
			{
				case FilterMaskType.Depth:
					this.MaskDepth.Clone(fm.MaskDepth);
					break;
				case FilterMaskType.Shape2D:
					this.Mask2DRadial.Clone(fm.Mask2DRadial);
					break;
				case FilterMaskType.Shape3D:
                    this.Mask3DRadial.Clone(fm.Mask3DRadial);
					break;
				default:
					break;
			}
		}
        
        /// <summary>
        /// Returns null for Depth, which has no radial data.
        /// </summary>
        public IFxRadialData GetRadialData()
        {
            IFxRadialData maskData=null;
            if(MaskType == FilterMaskType.Shape2D){
                maskData = Mask2DRadial;
            } else if(MaskType == FilterMaskType.Shape3D){
                maskData = Mask3DRadial;
            }
            return maskData;
        }

		/// <summary>
		/// Returns null for any type outside the three handled here.
		/// </summary>
		public IFxMaskData GetMaskData()
		{
			IFxMaskData maskData=null;
			if(MaskType == FilterMaskType.Shape2D){
				maskData = Mask2DRadial;
			} else if(MaskType == FilterMaskType.Shape3D){
				maskData = Mask3DRadial;
			} else if(MaskType == FilterMaskType.Depth){
				maskData = MaskDepth;
			}
			return maskData;
		}

		private void GetValues()
		{
			this._IsEnabled = this._dfxData.GetBoolProperty("enable");
            // Editable exactly when enabled at load time.
            _CanEdit = _IsEnabled;

			this.MaskType = Alsarel.UI.Common.EnumMapper.TypedFilterMaskType(this._dfxData.Type);
			
			switch (this.MaskType)
			{
				case FilterMaskType.Depth:
					this.MaskDepth = new FxMaskZdData(this._dfxData, this._CurrentSession);
					break;
				case FilterMaskType.Shape2D:
                    this.Mask2DRadial = new FxMask2dData(this._dfxData, this._CurrentSession);
					break;
				case FilterMaskType.Shape3D:
					this.Mask3DRadial = new FxMask3dData(this._dfxData, this._CurrentSession);
					break;
				default:
					break;
			}
		}

        /// <summary>
        /// Turns a signed ratio into width/height factors. A ratio of 0 gives 1 and 1. Negative
        /// ratios set the width to |-1 - ratio| and the height to 1, e.g. -0.5 → width 0.5.
        /// Positive ratios keep the width at 1 and set the height to 1 - ratio, e.g. 0.25 → height
        /// 0.75.
        /// </summary>
        public static void SetAspectWidthHeight(float aspectRatio, ref float aspectRatioWidth, ref float aspectRatioHeight)
        {
            if (aspectRatio == 0f)
            {
                aspectRatioWidth = 1f;
                aspectRatioHeight = 1f;
                return;
            }
            if (aspectRatio < 0)
            {
                aspectRatioWidth = Math.Abs(-1 - aspectRatio);
                aspectRatioHeight = 1f;
                return;
            }
            aspectRatioHeight = 1f - (aspectRatio);
            aspectRatioWidth = 1f;   
        }
    }

}
