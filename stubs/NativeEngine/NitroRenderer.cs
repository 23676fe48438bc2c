// Stands in for the native player behind NitroRenderer (NG.Player): it draws the picture's own
// image (ImageIO: the file itself when it is an ordinary image, else the preview the file carries,
// else a black frame) into the 32-bit BGRA surface the view hands it, with the view parameters
// that apply plainly to a flat image: orientation, crop and its angle, zoom and pan. Mouse input
// pans and zooms the view; animations play by moving zoom and pan from keyframe to keyframe;
// slideshows step from picture to picture. The histograms and the region-of-interest image are
// taken from the pixels drawn. Light-field work (refocus, depth, stereo, depth effects) is the
// native player's: here those settings are kept and have no effect on the flat image.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Alsarel.UI;
using Alsarel.UI.Models;

namespace NG.Player
{
	public partial class NitroRenderer
	{
		/// <summary>
		/// Images are held at most this long on their longer side, so that each frame draws fast.
		/// </summary>
		const int MaxImageSide = 2560;
		const float SlideshowSecondsPerPicture = 5;

		private IViewParameters m_viewParameters;
		private NGPlayerMode m_mode;
		private NGPlayerQuality m_quality;
		private NGStereoMode m_stereoMode;
		private float m_zoom = 1;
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
		private NGHistogramCollection m_histogramCollection = new NGHistogramCollection();

		private IPicture m_picture;
		private Bitmap m_image;
		private Bitmap m_orientedImage;
		private int m_orientation;
		private bool m_dirty = true;
		private bool m_adjusting;
		private bool m_edof;
		private bool m_dfxMode;
		private bool m_dfxAdjusting;
		private int m_dfxContainerIndex = -1;
		private IDepthFxData m_dfxFilter;
		private IDepthFxData m_dfxSolo;
		private NGPlayerDepthFxOutputMode m_dfxOutputMode;
		private string m_colorProfilePath;
		private Rect m_viewport;
		private int m_frameWidth;
		private int m_frameHeight;
		private System.Windows.Point m_lastMouse;
		private readonly Stopwatch m_clock = Stopwatch.StartNew();
		private bool m_isPlayingAnimation;
		private double m_playStartSeconds;
		private IList<IPicture> m_slideshow;
		private int m_slideshowIndex;
		private double m_slideStartSeconds;

		public unsafe NitroRenderer()
		{
			m = (NitroRendererPrivate*)NativeEntryPoints.@new((ulong)sizeof(NitroRendererPrivate));
			m_firstTime = true;
		}

		~NitroRenderer()
		{
			Dispose(false);
		}

		public virtual IViewParameters ViewParameters
		{
			get
			{
				return m_viewParameters;
			}
			set
			{
				m_viewParameters = value;
				m_dirty = true;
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
				m_dirty = true;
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
				m_dirty = true;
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
				m_dirty = true;
				NotifyPropertyChanged("StereoMode");
			}
		}

		/// <summary>
		/// The zoom of the view, kept in the view parameters' zoom when there are any.
		/// </summary>
		public virtual float Zoom
		{
			get
			{
				return m_zoom;
			}
			set
			{
				m_zoom = value;
				if (m_viewParameters != null)
				{
					m_viewParameters.zoom = Math.Max(m_viewParameters.zoomMin, Math.Min(m_viewParameters.zoomMax, value));
				}
				m_dirty = true;
				NotifyPropertyChanged("Zoom");
			}
		}

		/// <summary>
		/// While an animation plays, the time since it started, up to the animation's duration.
		/// </summary>
		public virtual float CurrentAnimationTime
		{
			get
			{
				if (m_isPlayingAnimation)
				{
					m_currentAnimationTime = Math.Min((float)(m_clock.Elapsed.TotalSeconds - m_playStartSeconds), GetAnimationDuration());
				}
				return m_currentAnimationTime;
			}
			set
			{
				m_currentAnimationTime = value;
				m_playStartSeconds = m_clock.Elapsed.TotalSeconds - value;
				m_dirty = true;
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
				m_dirty = true;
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
				m_dirty = true;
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
				m_dirty = true;
				NotifyPropertyChanged("RegionOfInterestMode");
			}
		}

		/// <summary>
		/// Nothing is drawn beyond the crop, so there is no overscan.
		/// </summary>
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

		/// <summary>
		/// With the automatic mode, the frame last drawn (the whole view is the region of
		/// interest); otherwise none.
		/// </summary>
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
			NativeEntryPoints.delete(m);
			m = null;
			SetPicture(null);
			SetImage(null);
			if (m_histogramCollection != null)
			{
				m_histogramCollection.Dispose();
				m_histogramCollection = null;
			}
		}

		/// <summary>
		/// The player draws on the processor: its device is its own state block.
		/// </summary>
		public virtual unsafe IntPtr GetDevice()
		{
			return (IntPtr)m;
		}

		/// <summary>
		/// Draws the view into surface, width by height 32-bit BGRA pixels. Returns an HRESULT.
		/// </summary>
		public virtual unsafe int Render(IntPtr surface, int width, int height)
		{
			if (surface == IntPtr.Zero || width <= 0 || height <= 0)
			{
				return unchecked((int)0x80004003);
			}
			IViewParameters vp = m_viewParameters;
			float zoom = vp == null ? m_zoom : vp.zoom;
			float panX = vp == null ? 0 : vp.panX;
			float panY = vp == null ? 0 : vp.panY;
			if (m_mode == NGPlayerMode.kAnimation)
			{
				GetAnimatedView(CurrentAnimationTime, ref zoom, ref panX, ref panY);
			}
			RectangleF crop = vp == null ? new RectangleF(0, 0, 1, 1) : ImageIO.GetCrop(vp.cropLeft, vp.cropTop, vp.cropRight, vp.cropBottom);
			using (Bitmap target = new Bitmap(width, height, width * 4, System.Drawing.Imaging.PixelFormat.Format32bppPArgb, surface))
			{
				RectangleF drawn = ImageIO.Render(GetOrientedImage(), target, crop, vp == null ? 0 : vp.cropAng, zoom, panX, panY, m_quality == NGPlayerQuality.High && !m_adjusting);
				m_viewport = new Rect(drawn.X, drawn.Y, drawn.Width, drawn.Height);
			}
			m_frameWidth = width;
			m_frameHeight = height;
			m_histogramCollection.Count((byte*)surface, width, height, width * 4);
			if (m_regionOfInterestMode == NGPlayerRegionOfInterestMode.NGPlayerRegionOfInterestModeAuto)
			{
				BitmapSource frame = BitmapSource.Create(width, height, 96, 96, PixelFormats.Pbgra32, null, surface, width * height * 4, width * 4);
				frame.Freeze();
				m_regionOfInterestImage = frame;
				NotifyPropertyChanged("RegionOfInterestImage");
			}
			else if (m_regionOfInterestImage != null)
			{
				m_regionOfInterestImage = null;
				NotifyPropertyChanged("RegionOfInterestImage");
			}
			m_dirty = false;
			m_firstTime = false;
			m_isFrameRenderDone = true;
			return 0;
		}

		/// <summary>
		/// Moves playback on and says whether the frame must be drawn again.
		/// </summary>
		public virtual bool UpdateFrame(int width, int height)
		{
			if (m_isPlayingAnimation)
			{
				m_dirty = true;
				if (CurrentAnimationTime >= GetAnimationDuration())
				{
					m_isPlayingAnimation = false;
				}
			}
			if (m_isSlideshowPlaying && m_clock.Elapsed.TotalSeconds - m_slideStartSeconds >= SlideshowSecondsPerPicture)
			{
				ShowSlide(m_slideshowIndex + 1);
			}
			return m_dirty || m_firstTime || width != m_frameWidth || height != m_frameHeight;
		}

		public virtual void MarkDirty()
		{
			m_dirty = true;
		}

		public virtual unsafe void ResetCachedMainSurfaces()
		{
			m_copySurface = null;
			m_copySurfaceWidth = 0;
			m_copySurfaceHeight = 0;
			m_isFrameRenderDone = false;
			m_dirty = true;
		}

		public virtual void SetFullScreenMode(bool fullScreen)
		{
			m_isFullScreenOn = fullScreen;
			m_dirty = true;
		}

		/// <summary>
		/// Kept; the frame is drawn in the image's own colours.
		/// </summary>
		public virtual void SetTargetColorspaceFile(string profilePath)
		{
			m_colorProfilePath = profilePath;
			m_dirty = true;
		}

		public virtual void LoadPicture(IPicture picture)
		{
			SetBusy(true);
			SetPicture(picture);
			SetImage(picture == null ? null : ImageIO.ReadPreview(picture.Path));
			m_currentAnimationTime = 0;
			m_isPlayingAnimation = false;
			ViewParameters = picture == null ? null : picture.ViewParameters;
			if (m_viewParameters != null)
			{
				m_zoom = m_viewParameters.zoom;
			}
			SetReadyToBeAdjusted(picture != null);
			SetBusy(false);
		}

		public virtual void OnDisplayedPictureClose()
		{
			SetPicture(null);
			SetImage(null);
			m_isPlayingAnimation = false;
			SetReadyToBeAdjusted(false);
			m_dirty = true;
		}

		/// <summary>
		/// A flat image is in focus throughout, so the extended depth of field looks the same.
		/// </summary>
		public virtual void ToggleEdof()
		{
			m_edof = !m_edof;
			m_dirty = true;
		}

		/// <summary>
		/// While adjusting, frames are drawn at preview quality.
		/// </summary>
		public virtual void BeginAdjusting()
		{
			m_adjusting = true;
		}

		public virtual void EndAdjusting()
		{
			m_adjusting = false;
			m_dirty = true;
		}

		/// <summary>
		/// Shows the picture as taken: every setting at its default but the orientation and the
		/// version (kept as the library's revert keeps it).
		/// </summary>
		public virtual void RevertToOriginal()
		{
			NGViewParameters original = new NGViewParameters();
			if (m_viewParameters != null)
			{
				original.orientation = m_viewParameters.orientation;
				original.version = m_viewParameters.version;
			}
			m_zoom = original.zoom;
			SetPictureViewParameters(original);
		}

		public virtual void ComputeCrop()
		{
			m_dirty = true;
		}

		/// <summary>
		/// A flat image has no tilt of its own: the tilt settings go back to their defaults.
		/// </summary>
		public virtual void AutoTilt(NGAutoTiltMode mode)
		{
			if (m_viewParameters != null)
			{
				m_viewParameters.tiltX = m_viewParameters.tiltXDefault;
				m_viewParameters.tiltY = m_viewParameters.tiltYDefault;
				m_viewParameters.tiltRotation = m_viewParameters.tiltRotationDefault;
				m_viewParameters.tiltAngle = m_viewParameters.tiltAngleDefault;
				SetPictureViewParameters(m_viewParameters);
			}
		}

		/// <summary>
		/// Sets the exposure that brings the mean brightness of the frame drawn to mid-grey.
		/// </summary>
		public virtual void AutoToneMap()
		{
			if (m_viewParameters == null)
			{
				return;
			}
			double sum = 0;
			double count = 0;
			foreach (NGHistogramComponent component in new[] { NGHistogramComponent.R, NGHistogramComponent.G, NGHistogramComponent.B })
			{
				using (NGHistogram histogram = (NGHistogram)m_histogramCollection.getHistogram(component))
				{
					for (int i = 0; i < histogram.GetBinCount(); i++)
					{
						sum += histogram.GetAt(i) * histogram.GetBinValue(i);
						count += histogram.GetAt(i);
					}
				}
			}
			if (count > 0 && sum > 0)
			{
				float exposure = m_viewParameters.exposure + (float)Math.Log(0.5 * count / sum, 2);
				m_viewParameters.exposure = Math.Max(m_viewParameters.exposureMin, Math.Min(m_viewParameters.exposureMax, exposure));
				SetPictureViewParameters(m_viewParameters);
			}
		}

		public virtual Rect GetViewportRect()
		{
			return m_viewport;
		}

		/// <summary>
		/// The point of the cropped picture, in its pixels, under a point of the view.
		/// </summary>
		public virtual System.Windows.Point ToModelCoordinates(System.Windows.Point viewportPoint)
		{
			if (m_viewport.Width <= 0 || m_viewport.Height <= 0)
			{
				return new System.Windows.Point();
			}
			float zoom = Math.Max(m_viewParameters == null ? m_zoom : m_viewParameters.zoom, 1);
			double margin = (1 - 1 / zoom) / 2;
			double u = (viewportPoint.X - m_viewport.X) / m_viewport.Width;
			double v = (viewportPoint.Y - m_viewport.Y) / m_viewport.Height;
			double x = 0.5 + (m_viewParameters == null ? 0 : m_viewParameters.panX) * margin - 0.5 / zoom + u / zoom;
			double y = 0.5 + (m_viewParameters == null ? 0 : m_viewParameters.panY) * margin - 0.5 / zoom + v / zoom;
			System.Windows.Size size = GetCroppedSize();
			return new System.Windows.Point(x * size.Width, y * size.Height);
		}

		public virtual void MouseDown(double x, double y, bool leftButton)
		{
			m_lastMouse = new System.Windows.Point(x, y);
		}

		public virtual void MouseUp(double x, double y, bool leftButton)
		{
			m_lastMouse = new System.Windows.Point(x, y);
			m_dirty = true;
		}

		public virtual void MouseMove(double x, double y)
		{
			m_lastMouse = new System.Windows.Point(x, y);
		}

		/// <summary>
		/// Dragging moves the perspective, as the view reads it back: the left edge is -1, the
		/// right 1, the bottom -1 and the top 1. A flat image looks the same from each.
		/// </summary>
		public virtual void MouseDrag(double x, double y)
		{
			m_lastMouse = new System.Windows.Point(x, y);
			if (m_viewParameters != null && m_frameWidth > 0 && m_frameHeight > 0)
			{
				m_viewParameters.perspectiveU = (float)Math.Max(-1, Math.Min(1, 2 * x / m_frameWidth - 1));
				m_viewParameters.perspectiveV = (float)Math.Max(-1, Math.Min(1, 1 - 2 * y / m_frameHeight));
				ViewParameters = m_viewParameters;
			}
		}

		/// <summary>
		/// Moves the shown part of the picture with the mouse.
		/// </summary>
		public virtual void MousePan(double x, double y)
		{
			if (m_viewParameters != null && m_viewport.Width > 0 && m_viewport.Height > 0 && m_viewParameters.zoom > 1)
			{
				double margin = (1 - 1 / m_viewParameters.zoom) / 2;
				double dx = (x - m_lastMouse.X) / m_viewport.Width / m_viewParameters.zoom / margin;
				double dy = (y - m_lastMouse.Y) / m_viewport.Height / m_viewParameters.zoom / margin;
				m_viewParameters.panX = (float)Math.Max(m_viewParameters.panXMin, Math.Min(m_viewParameters.panXMax, m_viewParameters.panX - dx));
				m_viewParameters.panY = (float)Math.Max(m_viewParameters.panYMin, Math.Min(m_viewParameters.panYMax, m_viewParameters.panY - dy));
				ViewParameters = m_viewParameters;
			}
			m_lastMouse = new System.Windows.Point(x, y);
		}

		/// <summary>
		/// Each notch (120) zooms in or out by a tenth.
		/// </summary>
		public virtual void MouseWheel(double x, double y, int modifiers, double delta)
		{
			m_lastMouse = new System.Windows.Point(x, y);
			Zoom = (float)(m_zoom * Math.Pow(1.1, delta / 120));
			if (m_viewParameters != null)
			{
				m_zoom = m_viewParameters.zoom;
			}
		}

		public virtual void MouseDownNormalized(double x, double y, bool leftButton)
		{
			MouseDown(x * m_frameWidth, y * m_frameHeight, leftButton);
		}

		public virtual void MouseUpNormalized(double x, double y, bool leftButton)
		{
			MouseUp(x * m_frameWidth, y * m_frameHeight, leftButton);
		}

		public virtual void MouseMoveNormalized(double x, double y)
		{
			MouseMove(x * m_frameWidth, y * m_frameHeight);
		}

		public virtual void MouseDragNormalized(double x, double y)
		{
			MouseDrag(x * m_frameWidth, y * m_frameHeight);
		}

		public virtual void MousePanNormalized(double x, double y)
		{
			MousePan(x * m_frameWidth, y * m_frameHeight);
		}

		public virtual void MouseWheelNormalized(double x, double y, int modifiers, double delta)
		{
			MouseWheel(x * m_frameWidth, y * m_frameHeight, modifiers, delta);
		}

		public virtual void PlayAnimation()
		{
			m_playStartSeconds = m_clock.Elapsed.TotalSeconds - m_currentAnimationTime;
			m_isPlayingAnimation = GetAnimationDuration() > m_currentAnimationTime;
			m_dirty = true;
		}

		public virtual void PauseAnimation()
		{
			m_currentAnimationTime = CurrentAnimationTime;
			m_isPlayingAnimation = false;
		}

		public virtual bool IsPlayingAnimation()
		{
			return m_isPlayingAnimation && CurrentAnimationTime < GetAnimationDuration();
		}

		public virtual void PlaySlideshow(IList<IPicture> pictures)
		{
			m_slideshow = pictures;
			m_isSlideshowPlaying = pictures != null && pictures.Count > 0;
			NotifyPropertyChanged("IsSlideshowPlaying");
			ShowSlide(0);
		}

		public virtual void StopSlideshow()
		{
			m_slideshow = null;
			if (m_isSlideshowPlaying)
			{
				m_isSlideshowPlaying = false;
				NotifyPropertyChanged("IsSlideshowPlaying");
			}
		}

		public virtual void EnterDfxMode()
		{
			m_dfxMode = true;
			m_dirty = true;
		}

		public virtual void ExitDfxMode()
		{
			m_dfxMode = false;
			ClearDfxSelection();
		}

		public virtual void BeginDfxAdjusting()
		{
			m_dfxAdjusting = true;
		}

		public virtual void EndDfxAdjusting()
		{
			m_dfxAdjusting = false;
			m_dirty = true;
		}

		public virtual void SelectDfxNode(int containerIndex)
		{
			SelectDfxNode(containerIndex, null);
		}

		public virtual void SelectDfxNode(int containerIndex, IDepthFxData filter)
		{
			m_dfxContainerIndex = containerIndex;
			m_dfxFilter = filter;
			m_dirty = true;
		}

		public virtual void ClearDfxSelection()
		{
			m_dfxContainerIndex = -1;
			m_dfxFilter = null;
			m_dfxSolo = null;
			m_dirty = true;
		}

		public virtual void SetDfxSolo(int containerIndex, IDepthFxData filter)
		{
			m_dfxContainerIndex = containerIndex;
			m_dfxSolo = filter;
			m_dirty = true;
		}

		public virtual void SetDfxOutputMode(NGPlayerDepthFxOutputMode mode)
		{
			m_dfxOutputMode = mode;
			m_dirty = true;
		}

		/// <summary>
		/// The picture shown; while it is, a turn of the picture turns the view.
		/// </summary>
		void SetPicture(IPicture picture)
		{
			if (m_picture != null)
			{
				m_picture.PropertyChanged -= Picture_PropertyChanged;
			}
			m_picture = picture;
			if (picture != null)
			{
				picture.PropertyChanged += Picture_PropertyChanged;
			}
		}

		void Picture_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "ViewParameters" && m_viewParameters != null)
			{
				m_viewParameters.orientation = m_picture.ViewParameters.orientation;
				m_dirty = true;
			}
		}

		/// <summary>
		/// The result of the player's own edits (revert, auto tilt, auto tone) is the picture's,
		/// as the native player's is, so the sliders and what is saved follow it.
		/// </summary>
		void SetPictureViewParameters(IViewParameters viewParameters)
		{
			ViewParameters = viewParameters;
			if (m_picture != null)
			{
				m_picture.ViewParameters = viewParameters;
			}
		}

		void SetImage(Bitmap image)
		{
			if (m_image != null)
			{
				m_image.Dispose();
			}
			if (m_orientedImage != null)
			{
				m_orientedImage.Dispose();
				m_orientedImage = null;
			}
			m_image = image;
			if (image != null && Math.Max(image.Width, image.Height) > MaxImageSide)
			{
				float scale = (float)MaxImageSide / Math.Max(image.Width, image.Height);
				m_image = new Bitmap(image, Math.Max(1, (int)(image.Width * scale)), Math.Max(1, (int)(image.Height * scale)));
				image.Dispose();
			}
			m_dirty = true;
		}

		/// <summary>
		/// The image turned by the view parameters' orientation, made again when that changes.
		/// </summary>
		Bitmap GetOrientedImage()
		{
			int orientation = m_viewParameters == null ? 0 : m_viewParameters.orientation;
			if (m_image != null && (m_orientedImage == null || orientation != m_orientation))
			{
				if (m_orientedImage != null)
				{
					m_orientedImage.Dispose();
				}
				m_orientedImage = ImageIO.Orient(m_image, orientation);
				m_orientation = orientation;
			}
			return m_orientedImage;
		}

		/// <summary>
		/// The picture's cropped size, or the size of the cropped image drawn when the picture
		/// gives none.
		/// </summary>
		System.Windows.Size GetCroppedSize()
		{
			if (m_picture != null && m_picture.CroppedImageSize.m_width > 0 && m_picture.CroppedImageSize.m_height > 0)
			{
				return new System.Windows.Size(m_picture.CroppedImageSize.m_width, m_picture.CroppedImageSize.m_height);
			}
			Bitmap image = GetOrientedImage();
			if (image == null)
			{
				return new System.Windows.Size();
			}
			RectangleF crop = m_viewParameters == null ? new RectangleF(0, 0, 1, 1) : ImageIO.GetCrop(m_viewParameters.cropLeft, m_viewParameters.cropTop, m_viewParameters.cropRight, m_viewParameters.cropBottom);
			return new System.Windows.Size(image.Width * crop.Width, image.Height * crop.Height);
		}

		float GetAnimationDuration()
		{
			IAnimation animation = m_picture == null ? null : m_picture.Animation;
			return animation == null ? 0 : animation.Duration;
		}

		/// <summary>
		/// Each keyframe lasts its time offset, during which zoom and pan move on to the next
		/// keyframe's; the last keyframe holds.
		/// </summary>
		void GetAnimatedView(float time, ref float zoom, ref float panX, ref float panY)
		{
			IAnimation animation = m_picture == null ? null : m_picture.Animation;
			if (animation == null || animation.AnimationFrames == null || animation.AnimationFrames.Count == 0)
			{
				return;
			}
			IList<IAnimationFrame> frames = animation.AnimationFrames;
			float start = 0;
			for (int i = 0; i < frames.Count; i++)
			{
				IAnimationFrame next = i + 1 < frames.Count ? frames[i + 1] : frames[i];
				float length = frames[i].TimeOffset;
				if (time < start + length || i + 1 == frames.Count)
				{
					float t = length <= 0 ? 1 : Math.Max(0, Math.Min(1, (time - start) / length));
					zoom = frames[i].ZoomFactor + (next.ZoomFactor - frames[i].ZoomFactor) * t;
					panX = frames[i].PanPoint.m_x + (next.PanPoint.m_x - frames[i].PanPoint.m_x) * t;
					panY = frames[i].PanPoint.m_y + (next.PanPoint.m_y - frames[i].PanPoint.m_y) * t;
					return;
				}
				start += length;
			}
		}

		void ShowSlide(int index)
		{
			if (m_slideshow == null || index >= m_slideshow.Count)
			{
				StopSlideshow();
				return;
			}
			m_slideshowIndex = index;
			m_slideStartSeconds = m_clock.Elapsed.TotalSeconds;
			LoadPicture(m_slideshow[index]);
			m_currentSlideshowPicture = m_slideshow[index];
			NotifyPropertyChanged("CurrentSlideshowPicture");
		}

		void SetBusy(bool busy)
		{
			m_isBusy = busy;
			NotifyPropertyChanged("IsBusy");
		}

		void SetReadyToBeAdjusted(bool ready)
		{
			if (m_readyToBeAdjusted != ready)
			{
				m_readyToBeAdjusted = ready;
				NotifyPropertyChanged("ReadyToBeAdjusted");
			}
		}
	}
}
