// Stands in for the native player behind NitroRenderer (NG.Player): the settings a view reads and
// writes are kept here and reported through PropertyChanged; drawing, input and playback are the
// native player's.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using Alsarel.UI;
using Alsarel.UI.Models;

namespace NG.Player
{
	public partial class NitroRenderer
	{
		private IViewParameters m_viewParameters;
		private NGPlayerMode m_mode;
		private NGPlayerQuality m_quality;
		private NGStereoMode m_stereoMode;
		private float m_zoom;
		private float m_currentAnimationTime;
		private NGDepthMapMode m_depthMapMode;
		private float m_depthMapOpacity;
		private NGPlayerRegionOfInterestMode m_regionOfInterestMode;
		private float m_overscanX;
		private float m_overscanY;
		private bool m_isBusy;
		private bool m_readyToBeAdjusted;
		private bool m_isSlideshowPlaying;
		private IPicture m_currentSlideshowPicture;
		private BitmapSource m_regionOfInterestImage;
		private IHistogramCollection m_histogramCollection;

		public virtual IViewParameters ViewParameters
		{
			get
			{
				return m_viewParameters;
			}
			set
			{
				m_viewParameters = value;
				NotifyPropertyChanged("ViewParameters");
			}
		}

		public virtual NGPlayerMode Mode
		{
			get
			{
				return m_mode;
			}
			set
			{
				m_mode = value;
				NotifyPropertyChanged("Mode");
			}
		}

		public virtual NGPlayerQuality Quality
		{
			get
			{
				return m_quality;
			}
			set
			{
				m_quality = value;
				NotifyPropertyChanged("Quality");
			}
		}

		public virtual NGStereoMode StereoMode
		{
			get
			{
				return m_stereoMode;
			}
			set
			{
				m_stereoMode = value;
				NotifyPropertyChanged("StereoMode");
			}
		}

		public virtual float Zoom
		{
			get
			{
				return m_zoom;
			}
			set
			{
				m_zoom = value;
				NotifyPropertyChanged("Zoom");
			}
		}

		public virtual float CurrentAnimationTime
		{
			get
			{
				return m_currentAnimationTime;
			}
			set
			{
				m_currentAnimationTime = value;
				NotifyPropertyChanged("CurrentAnimationTime");
			}
		}

		public virtual NGDepthMapMode DepthMapMode
		{
			get
			{
				return m_depthMapMode;
			}
			set
			{
				m_depthMapMode = value;
				NotifyPropertyChanged("DepthMapMode");
			}
		}

		public virtual float DepthMapOpacity
		{
			get
			{
				return m_depthMapOpacity;
			}
			set
			{
				m_depthMapOpacity = value;
				NotifyPropertyChanged("DepthMapOpacity");
			}
		}

		public virtual NGPlayerRegionOfInterestMode RegionOfInterestMode
		{
			get
			{
				return m_regionOfInterestMode;
			}
			set
			{
				m_regionOfInterestMode = value;
				NotifyPropertyChanged("RegionOfInterestMode");
			}
		}

		public virtual float OverscanX
		{
			get
			{
				return m_overscanX;
			}
		}

		public virtual float OverscanY
		{
			get
			{
				return m_overscanY;
			}
		}

		public virtual bool IsBusy
		{
			get
			{
				return m_isBusy;
			}
		}

		public virtual bool ReadyToBeAdjusted
		{
			get
			{
				return m_readyToBeAdjusted;
			}
		}

		public virtual bool IsSlideshowPlaying
		{
			get
			{
				return m_isSlideshowPlaying;
			}
		}

		public virtual IPicture CurrentSlideshowPicture
		{
			get
			{
				return m_currentSlideshowPicture;
			}
		}

		public virtual BitmapSource RegionOfInterestImage
		{
			get
			{
				return m_regionOfInterestImage;
			}
		}

		public virtual IHistogramCollection HistogramCollection
		{
			get
			{
				return m_histogramCollection;
			}
		}

		private unsafe void Shutdown()
		{
			Module1.delete(m);
			m = null;
		}

		public virtual IntPtr GetDevice()
		{
			throw new NotImplementedException();
		}

		public virtual int Render(IntPtr surface, int width, int height)
		{
			throw new NotImplementedException();
		}

		public virtual bool UpdateFrame(int width, int height)
		{
			throw new NotImplementedException();
		}

		public virtual void MarkDirty()
		{
			throw new NotImplementedException();
		}

		public virtual void ResetCachedMainSurfaces()
		{
			throw new NotImplementedException();
		}

		public virtual void SetFullScreenMode(bool fullScreen)
		{
			throw new NotImplementedException();
		}

		public virtual void SetTargetColorspaceFile(string profilePath)
		{
			throw new NotImplementedException();
		}

		public virtual void LoadPicture(IPicture picture)
		{
			throw new NotImplementedException();
		}

		public virtual void OnDisplayedPictureClose()
		{
			throw new NotImplementedException();
		}

		public virtual void ToggleEdof()
		{
			throw new NotImplementedException();
		}

		public virtual void BeginAdjusting()
		{
			throw new NotImplementedException();
		}

		public virtual void EndAdjusting()
		{
			throw new NotImplementedException();
		}

		public virtual void RevertToOriginal()
		{
			throw new NotImplementedException();
		}

		public virtual void ComputeCrop()
		{
			throw new NotImplementedException();
		}

		public virtual void AutoTilt(NGAutoTiltMode mode)
		{
			throw new NotImplementedException();
		}

		public virtual void AutoToneMap()
		{
			throw new NotImplementedException();
		}

		public virtual Rect GetViewportRect()
		{
			throw new NotImplementedException();
		}

		public virtual Point ToModelCoordinates(Point viewportPoint)
		{
			throw new NotImplementedException();
		}

		public virtual void MouseDown(double x, double y, bool leftButton)
		{
			throw new NotImplementedException();
		}

		public virtual void MouseUp(double x, double y, bool leftButton)
		{
			throw new NotImplementedException();
		}

		public virtual void MouseMove(double x, double y)
		{
			throw new NotImplementedException();
		}

		public virtual void MouseDrag(double x, double y)
		{
			throw new NotImplementedException();
		}

		public virtual void MousePan(double x, double y)
		{
			throw new NotImplementedException();
		}

		public virtual void MouseWheel(double x, double y, int modifiers, double delta)
		{
			throw new NotImplementedException();
		}

		public virtual void MouseDownNormalized(double x, double y, bool leftButton)
		{
			throw new NotImplementedException();
		}

		public virtual void MouseUpNormalized(double x, double y, bool leftButton)
		{
			throw new NotImplementedException();
		}

		public virtual void MouseMoveNormalized(double x, double y)
		{
			throw new NotImplementedException();
		}

		public virtual void MouseDragNormalized(double x, double y)
		{
			throw new NotImplementedException();
		}

		public virtual void MousePanNormalized(double x, double y)
		{
			throw new NotImplementedException();
		}

		public virtual void MouseWheelNormalized(double x, double y, int modifiers, double delta)
		{
			throw new NotImplementedException();
		}

		public virtual void PlayAnimation()
		{
			throw new NotImplementedException();
		}

		public virtual void PauseAnimation()
		{
			throw new NotImplementedException();
		}

		public virtual bool IsPlayingAnimation()
		{
			throw new NotImplementedException();
		}

		public virtual void PlaySlideshow(IList<IPicture> pictures)
		{
			throw new NotImplementedException();
		}

		public virtual void StopSlideshow()
		{
			throw new NotImplementedException();
		}

		public virtual void EnterDfxMode()
		{
			throw new NotImplementedException();
		}

		public virtual void ExitDfxMode()
		{
			throw new NotImplementedException();
		}

		public virtual void BeginDfxAdjusting()
		{
			throw new NotImplementedException();
		}

		public virtual void EndDfxAdjusting()
		{
			throw new NotImplementedException();
		}

		public virtual void SelectDfxNode(int containerIndex)
		{
			throw new NotImplementedException();
		}

		public virtual void SelectDfxNode(int containerIndex, IDepthFxData filter)
		{
			throw new NotImplementedException();
		}

		public virtual void ClearDfxSelection()
		{
			throw new NotImplementedException();
		}

		public virtual void SetDfxSolo(int containerIndex, IDepthFxData filter)
		{
			throw new NotImplementedException();
		}

		public virtual void SetDfxOutputMode(NGPlayerDepthFxOutputMode mode)
		{
			throw new NotImplementedException();
		}
	}
}
