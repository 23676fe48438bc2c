/*
 * A NitroRenderer owned by the view draws the picture into directXImage: the constructor hands the
 * image the renderer's draw, dirty-marking, frame and surface callbacks, and OnRender asks for a
 * draw once for each distinct WPF rendering time while the view is loaded. The view keeps the
 * current picture, a cached depth map and the picker flags. Mouse input goes to the picker that is
 * on, or to the view model's fullscreen handlers with positions as fractions of the border, or to
 * the renderer in pixels. Size changes resize the drawing surface and move the radial and
 * image-insert hosts onto the renderer's viewport.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Models;
using LFWrapper;
using NG.Player;

namespace Alsarel.UI.Images.Module
{
    /// <summary>
    /// One picture, drawn by the view's own renderer, with the overlays and editors of the picture
    /// modes (crop, depth map, depth effects, animation) laid over it.
    /// </summary>
    public partial class PictureView : UserControl, IPictureView, IDisposable
    {
        public PictureView()
        {
            this.InitializeComponent();

            this.imageBorder.SizeChanged += this.OnImageBorderSizeChanged;
            // Each delegate routes one of the image's requests to the renderer; SetDevice then
            // gives the image the renderer's device.
            this.directXImage.RenderFunc = this._renderer.Render;
            this.directXImage.MarkDirtyFunc = this._renderer.MarkDirty;
            this.directXImage.UpdateRendFrameFunc = this._renderer.UpdateFrame;
            this.directXImage.ResetCachedSurfacesFunc = this._renderer.ResetCachedMainSurfaces;
            this.directXImage.CopyScreenGpuTimeFunc = this._renderer.GetCopyScreenGpuTime;
            this.directXImage.SetDevice(this._renderer.GetDevice());

            this._autoPlayTimer.Tick += this._autoPlayTimer_Tick;
            // Each tick moves 5 degrees, so a full circle is 72 ticks; a DispatcherTimer never
            // fires early, so a circle takes at least 720 ms.
            this._autoPlayTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);
        }

        public IPictureViewModel ViewModel
        {
            get { return this.DataContext as IPictureViewModel; }
            set { this.DataContext = value; }
        }

        public INitroRenderer Renderer
        {
            get { return this._renderer; }
        }

        public void LoadPicture(IPicture picture)
        {
            this._picture = picture;
            // The cached depth map belongs to the previous picture; GetDepthAt loads the new one
            // at the first depth pick.
            this._depthMap = null;
            this.HandleSizeChanged();
            this._renderer.LoadPicture(picture);
        }

        public void ClearPreviousPicture()
        {
            this._picture = null;
            this._depthMap = null;
            // With no picture kept, the pickers find no settings and return their empty results
            // until the next LoadPicture.
            this._renderer.MarkDirty();
        }

        /// <summary>
        /// Filters go to the picture as the library's filters do; its thumbnail is drawn anew.
        /// </summary>
        public void ApplyFilter(string filterName)
        {
            if (this._picture != null)
            {
                // Only the current picture is passed, as a one-item list; nothing happens when no
                // picture is loaded.
                NGLoader.ApplyFilterToPictures(filterName, new List<IPicture> { this._picture });
                this._renderer.MarkDirty();
            }
        }

        /// <summary>
        /// The filmstrip lists the window's pictures, with this one chosen and in view.
        /// </summary>
        public void ShowPicInFilmstrip(IPicture picture)
        {
            var windowModel = this.ViewModel == null ? null : this.ViewModel.MyContext as IWindowModel;
            // The flag is up while the filmstrip is changed here, so filmstrip_SelectionChanged
            // does not hand this selection back to the view model as a new current picture.
            this._selectingThumb = true;
            // The source is replaced only when it is a different collection, so the list is not
            // rebuilt on every call.
            if (windowModel != null && this.filmstrip.ItemsSource != windowModel.Pictures)
            {
                this.filmstrip.ItemsSource = windowModel.Pictures;
            }
            this.filmstrip.SelectedItem = picture;
            if (picture != null)
            {
                this.filmstrip.ScrollIntoView(picture);
            }
            this._selectingThumb = false;
        }

        /// <summary>
        /// Active while the view is shown with a picture in it.
        /// </summary>
        public bool IsActive()
        {
            return this.IsVisible && this._picture != null;
        }

        public void ShowDepthMap(bool isVisible)
        {
            this._renderer.DepthMapMode = isVisible ? NGDepthMapMode.DepthMapAsGuides : NGDepthMapMode.DepthMapOff;
        }

        public void SetViewMode(NGStereoMode PlayerMode)
        {
            this._renderer.StereoMode = PlayerMode;
        }

        /// <summary>
        /// Steps by 0.1 up to 1.0, as the fullscreen view does.
        /// </summary>
        public void IncrementStereoBaseline()
        {
            // For example, 0.95 becomes 1.0 rather than 1.05.
            this._renderer.StereoBaselineLength = Math.Min(this._renderer.StereoBaselineLength + 0.1f, 1.0f);
        }

        public void DecrementStereoBaseline()
        {
            // For example, 0.05 becomes 0.0 rather than -0.05.
            this._renderer.StereoBaselineLength = Math.Max(this._renderer.StereoBaselineLength - 0.1f, 0.0f);
        }

        public void AutoPlay(bool autoPlaying)
        {
            if (autoPlaying)
            {
                this._autoPlayTimer.Start();
            }
            else
            {
                this._autoPlayTimer.Stop();
            }
        }

        public void ShowEDOF()
        {
            this._renderer.ToggleEdof();
        }

        /// <summary>
        /// All three preview modes bracket an adjustment on the renderer in the same way: Enter
        /// calls BeginAdjusting and Exit calls EndAdjusting.
        /// </summary>
        public void EnterPreviewMode()
        {
            this._renderer.BeginAdjusting();
        }

        public void ExitPreviewMode()
        {
            this._renderer.EndAdjusting();
        }

        public void EnterCpuPreviewMode()
        {
            this._renderer.BeginAdjusting();
        }

        public void ExitCpuPreviewMode()
        {
            this._renderer.EndAdjusting();
        }

        public void EnterVirtualCameraPreviewMode()
        {
            this._renderer.BeginAdjusting();
        }

        public void ExitVirtualCameraPreviewMode()
        {
            this._renderer.EndAdjusting();
        }

        public void UpdateViewProperties(IViewParameters viewProps)
        {
            this._renderer.ViewParameters = viewProps;
        }

        /// <summary>
        /// Shown at once; the picture keeps its settings until they are saved.
        /// </summary>
        public void UpdateViewProperty(SetViewParameterPropertyDelegate setPropertyOnViewParameters)
        {
            // The renderer's parameters are changed in place and then assigned back, so the
            // renderer's setter sees the change; without parameters nothing happens.
            IViewParameters viewParameters = this._renderer.ViewParameters;
            if (viewParameters != null)
            {
                setPropertyOnViewParameters(viewParameters);
                this._renderer.ViewParameters = viewParameters;
            }
        }

        /// <summary>
        /// The changes are written to the picture's settings together, and shown.
        /// </summary>
        public void SaveViewProperties(IList<SetViewParameterPropertyDelegate> props)
        {
            if (this._picture != null)
            {
                // The delegates run in list order on one parameter object, so where two of them
                // set the same property the later one wins.
                IViewParameters viewParameters = this._picture.ViewParameters;
                foreach (SetViewParameterPropertyDelegate setProperty in props)
                {
                    setProperty(viewParameters);
                }
                this._picture.ViewParameters = viewParameters;
                this._renderer.ViewParameters = viewParameters;
            }
        }

        public void ReloadAnimation()
        {
            this._renderer.MarkDirty();
        }

        public void RevertToOriginal()
        {
            this._renderer.RevertToOriginal();
        }

        public void RefreshColorPicker()
        {
            this._renderer.MarkDirty();
        }

        public void ColorPicking(bool isColorPicking)
        {
            this._colorPicking = isColorPicking;
            this.UpdateCursor();
        }

        public void ZoomPicking(bool isZoomPicking)
        {
            this._zoomPicking = isZoomPicking;
            this.UpdateCursor();
        }

        public void DepthPicking(bool isDepthPicking)
        {
            this._depthPicking = isDepthPicking;
            this.UpdateCursor();
        }

        public void SetColorProfile(string profileFileName)
        {
            this._renderer.SetTargetColorspaceFile(profileFileName);
        }

        private void UpdateCursor()
        {
            // A null cursor lets the border fall back to its inherited cursor once no picker is
            // on.
            this.imageBorder.Cursor = (this._colorPicking || this._zoomPicking || this._depthPicking) ? Cursors.Cross : null;
        }

        private void PictureView_Loaded(object sender, RoutedEventArgs e)
        {
            // GetWindow is null when the view is not hosted in a Window, and the handle is then
            // left as it was.
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                this.directXImage.WindowHandle = new WindowInteropHelper(window).Handle;
            }
            // Hooking on load and unhooking on unload keeps a view that is out of the visual tree
            // from drawing; Dispose unhooks too, and removing a handler that is not hooked does
            // nothing.
            CompositionTarget.Rendering += this.OnRender;
            this.HandleSizeChanged();
        }

        private void PictureView_Unloaded(object sender, RoutedEventArgs e)
        {
            CompositionTarget.Rendering -= this.OnRender;
        }

        private void OnRender(object sender, EventArgs e)
        {
            var renderingArgs = (RenderingEventArgs)e;
            // WPF can raise Rendering more than once for the same frame with the same
            // RenderingTime; comparing against the last time draws each frame once.
            if (!renderingArgs.RenderingTime.Equals(this._lastRenderTime))
            {
                this._lastRenderTime = renderingArgs.RenderingTime;
                this.directXImage.DrawImage();
            }
        }

        private void OnImageBorderSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.HandleSizeChanged();
        }

        /// <summary>
        /// The frame is drawn at the size shown, in whole pixels; the overlays follow the part of
        /// the frame the picture takes.
        /// </summary>
        private void HandleSizeChanged()
        {
            // Sizes are rounded up so the surface covers the whole border, e.g. 640.4 by 480 gives
            // 641 by 480; a zero size before layout keeps the previous surface.
            var columns = (int)Math.Ceiling(this.imageBorder.ActualWidth);
            var rows = (int)Math.Ceiling(this.imageBorder.ActualHeight);
            if (rows > 0 && columns > 0)
            {
                this.directXImage.ImageSize = new Size(columns, rows);
            }

            // Only the hosts' top-left corner follows the viewport.
            Rect viewport = this._renderer.GetViewportRect();
            foreach (var host in new[] { this.radialHost, this.imageInsHost })
            {
                Canvas.SetLeft(host, viewport.X);
                Canvas.SetTop(host, viewport.Y);
            }
            if (this.ViewModel != null)
            {
                this.ViewModel.SizeUpdated();
            }
        }

        private void filmstrip_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var picture = this.filmstrip.SelectedItem as IPicture;
            // The current picture is changed only by a user's choice: the view's own selection, a
            // cleared selection and a choice of the picture already shown are ignored.
            if (!this._selectingThumb && picture != null && this.ViewModel != null && picture != this.ViewModel.CurrentPicture)
            {
                this.ViewModel.CurrentPicture = picture;
            }
        }

        #region Mouse

        /// <summary>
        /// A click picks a depth, a white point or a point to zoom to when a picker is on;
        /// otherwise it starts a drag of the view. While the picture is shown fullscreen, the
        /// mouse drives the fullscreen view.
        /// </summary>
        private void ImageHost_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var p = e.GetPosition(this.imageBorder);
            // Only one picker acts per click, depth first, then colour, then zoom, even when
            // several flags are on.
            if (this._depthPicking)
            {
                this.ViewModel.SetDepthPicker(this.GetDepthAt(p));
            }
            else if (this._colorPicking)
            {
                NGWhiteBalanceInfo whiteBalance = this.GetWhiteBalanceAt(p);
                if (whiteBalance != null)
                {
                    this.ViewModel.UpdateWhiteBalance(whiteBalance);
                }
            }
            else if (this._zoomPicking)
            {
                // The zoom picker acts as a single wheel step of 120 at the click point.
                this._renderer.MouseWheel(p.X, p.Y, 0, 120);
            }
            else
            {
                if (this.ViewModel.ShowingFullscreen)
                {
                    // Fullscreen handlers take fractions of the border: a click at (320, 240) in a
                    // 640 by 480 border becomes (0.5, 0.5).
                    this.ViewModel.MouseDown(p.X / this.imageBorder.ActualWidth, p.Y / this.imageBorder.ActualHeight);
                }
                else
                {
                    this._renderer.MouseDown(p.X, p.Y, true);
                }
                // Only clicks that start a drag capture the mouse, so MouseUp ignores picker
                // clicks, and moves and the release still arrive when the pointer leaves the
                // border.
                this.imageBorder.CaptureMouse();
            }
        }

        private void ImageHost_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!this.imageBorder.IsMouseCaptured)
            {
                return;
            }
            this.imageBorder.ReleaseMouseCapture();
            var p = e.GetPosition(this.imageBorder);
            if (this.ViewModel.ShowingFullscreen)
            {
                this.ViewModel.MouseUp(p.X / this.imageBorder.ActualWidth, p.Y / this.imageBorder.ActualHeight);
            }
            else if (!this._renderer.IsBusy)
            {
                this._renderer.MouseUp(p.X, p.Y, true);
            }
        }

        /// <summary>
        /// Dragging with the space bar held pans the view; dragging alone moves the perspective.
        /// </summary>
        private void ImageHost_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.ViewModel == null)
            {
                return;
            }
            var p = e.GetPosition(this.imageBorder);
            // A move counts as a drag only while the mouse is captured and the left button is
            // held; panning is checked first, so it takes precedence over the drag in both
            // branches.
            bool dragging = this.imageBorder.IsMouseCaptured && e.LeftButton == MouseButtonState.Pressed;
            bool panning = Utilities.InPanMode(dragging);
            if (this.ViewModel.ShowingFullscreen)
            {
                double x = p.X / this.imageBorder.ActualWidth;
                double y = p.Y / this.imageBorder.ActualHeight;
                if (panning)
                {
                    this.ViewModel.MousePan(x, y);
                }
                else if (dragging)
                {
                    this.ViewModel.MouseDrag(x, y);
                }
                else
                {
                    this.ViewModel.MouseMove(x, y);
                }
            }
            else if (panning)
            {
                this._renderer.MousePan(p.X, p.Y);
            }
            else if (dragging)
            {
                this._renderer.MouseDrag(p.X, p.Y);
            }
            else
            {
                this._renderer.MouseMove(p.X, p.Y);
            }
        }

        private void ImageHost_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var p = e.GetPosition(this.imageBorder);
            if (this.ViewModel.ShowingFullscreen)
            {
                this.ViewModel.MouseWheel(p.X / this.imageBorder.ActualWidth, p.Y / this.imageBorder.ActualHeight, e.Delta);
            }
            else
            {
                this._renderer.MouseWheel(p.X, p.Y, 0, e.Delta);
            }
            // A wheel turn can move the renderer's viewport, so the overlay hosts are placed
            // again.
            this.HandleSizeChanged();
        }

        #endregion

        #region Pickers

        /// <summary>
        /// The depth under a point of the view: the picture's depth map there (0 to 255) scaled
        /// onto the picture's focus range, as the depth editor saves it.
        /// </summary>
        private float GetDepthAt(Point viewPoint)
        {
            IViewParameters vp = this._picture == null ? null : this._picture.ViewParameters;
            if (vp == null)
            {
                return 0;
            }
            // The map is converted to Gray8, so each pixel is one byte; the conversion is kept for
            // later picks on this picture.
            if (this._depthMap == null)
            {
                BitmapSource depthMap = this._picture.LoadDepthMap();
                this._depthMap = depthMap == null ? null : new FormatConvertedBitmap(depthMap, PixelFormats.Gray8, null, 0);
            }
            if (this._depthMap == null)
            {
                // A picture without a depth map gives its focus value, and the load is tried again
                // at the next pick because the cache stays null.
                return vp.focus;
            }

            // The point in the cropped picture, as a fraction of it, then in the whole picture.
            Point model = this._renderer.ToModelCoordinates(viewPoint);
            // For example, crop left 0.2 and right 0.8 with model X 300 in a cropped width of 600
            // gives u = 0.2 + 0.6 * 0.5 = 0.5; Max(1, ...) keeps a zero cropped size from dividing
            // by zero.
            double u = vp.cropLeft + (vp.cropRight - vp.cropLeft) * model.X / Math.Max(1, this._picture.CroppedImageSize.m_width);
            double v = vp.cropTop + (vp.cropBottom - vp.cropTop) * model.Y / Math.Max(1, this._picture.CroppedImageSize.m_height);
            // The depth map is stored as taken; the picture is shown turned by its orientation.
            double x = u, y = v;
            // Case 3 mirrors both axes, a half turn; cases 6 and 8 swap the axes, one each way, so
            // u = 0.25 and v = 0.1 under 6 give x = 0.1 and y = 0.75; any other value leaves the
            // point as it is.
            switch (vp.orientation)
            {
                case 3: x = 1 - u; y = 1 - v; break;
                case 6: x = v; y = 1 - u; break;
                case 8: x = 1 - v; y = u; break;
            }
            // Clamping keeps an edge point inside the map: x = 1.0 on a 400-pixel map gives 400,
            // clamped to 399.
            int px = (int)Math.Max(0, Math.Min(this._depthMap.PixelWidth - 1, x * this._depthMap.PixelWidth));
            int py = (int)Math.Max(0, Math.Min(this._depthMap.PixelHeight - 1, y * this._depthMap.PixelHeight));
            var value = new byte[1];
            this._depthMap.CopyPixels(new Int32Rect(px, py, 1, 1), value, 1, 0);

            // For example, focusMin 0.5, focusMax 10 and a byte of 51 give 0.5 + 9.5 * 51 / 255 =
            // 2.4.
            return vp.focusMin + (vp.focusMax - vp.focusMin) * value[0] / 255f;
        }

        /// <summary>
        /// The white balance that makes the point grey: a bluish point warms the picture, a
        /// greenish one moves the tint towards magenta. Null when no frame is shown.
        /// </summary>
        private NGWhiteBalanceInfo GetWhiteBalanceAt(Point viewPoint)
        {
            var frame = this.ImageHost.Source as BitmapSource;
            IViewParameters vp = this._picture == null ? null : this._picture.ViewParameters;
            if (frame == null || frame is D3DImage || vp == null)
            {
                return null;
            }
            // The point is scaled from the border to the frame's pixels: x = 400 in an 800-wide
            // border over a 1600-pixel frame reads column 800.
            int px = (int)Math.Max(0, Math.Min(frame.PixelWidth - 1, viewPoint.X * frame.PixelWidth / this.imageBorder.ActualWidth));
            int py = (int)Math.Max(0, Math.Min(frame.PixelHeight - 1, viewPoint.Y * frame.PixelHeight / this.imageBorder.ActualHeight));
            var bgra = new byte[4];
            frame.CopyPixels(new Int32Rect(px, py, 1, 1), bgra, 4, 0);
            // Blue and red are floored at 1 so the blue-to-red ratio never divides by zero; green
            // needs no floor because it is only subtracted.
            double blue = Math.Max(1, (int)bgra[0]), green = bgra[1], red = Math.Max(1, (int)bgra[2]);

            // The temperature scales by the blue-to-red ratio, e.g. 5000 with blue 200 and red 100
            // gives 10000 before clamping; for the tint, green 180 against red and blue of 100
            // over a range of -150 to 150 adds 80 / 255 * 300 / 2, about 47.
            int temperature = (int)(vp.temperature * blue / red);
            int tint = vp.tint + (int)((green - (red + blue) / 2) / 255 * (vp.tintMax - vp.tintMin) / 2);

            // The Daylight preset is the starting point, and only its temperature and tint are
            // replaced, each clamped to the picture's own range.
            NGWhiteBalanceInfo whiteBalance = NGWhiteBalanceInfo.FromMode(NGWhiteBalanceMode.Daylight);
            whiteBalance.temperature = Math.Max(vp.temperatureMin, Math.Min(vp.temperatureMax, temperature));
            whiteBalance.tint = Math.Max(vp.tintMin, Math.Min(vp.tintMax, tint));
            return whiteBalance;
        }

        #endregion

        /// <summary>
        /// Auto-play looks around the picture: the pointer goes round a circle, 5 degrees a tick.
        /// </summary>
        private void _autoPlayTimer_Tick(object sender, EventArgs e)
        {
            // The radius is half the shorter side and the circle is centred in the border, so an
            // 800 by 600 border gives radius 300 around (400, 300).
            double radius = Math.Min(this.imageBorder.ActualWidth, this.imageBorder.ActualHeight) / 2;
            // The angle wraps at 360, so it never grows without bound.
            this._currentAngle = (this._currentAngle + 5) % 360;
            this._renderer.MouseMove(radius * Math.Cos(this._currentAngle * Math.PI / 180) + this.imageBorder.ActualWidth / 2,
                                     radius * Math.Sin(this._currentAngle * Math.PI / 180) + this.imageBorder.ActualHeight / 2);
        }

        public void Dispose()
        {
            // The flag turns a second Dispose into a no-op, so the image and renderer are released
            // once.
            if (!this._disposed)
            {
                this._disposed = true;
                this._autoPlayTimer.Stop();
                CompositionTarget.Rendering -= this.OnRender;
                this.directXImage.Dispose();
                this._renderer.Dispose();
            }
        }

        /// <summary>
        /// The renderer is created with the view and released in Dispose.
        /// </summary>
        private readonly NitroRenderer _renderer = new NitroRenderer();
        private readonly DispatcherTimer _autoPlayTimer = new DispatcherTimer();
        private IPicture _picture;
        /// <summary>
        /// Gray8 copy of the current picture's depth map; null until the first depth pick and after
        /// each picture change.
        /// </summary>
        private BitmapSource _depthMap;
        private bool _colorPicking;
        private bool _zoomPicking;
        private bool _depthPicking;
        /// <summary>
        /// Up only inside ShowPicInFilmstrip, while it changes the filmstrip's selection.
        /// </summary>
        private bool _selectingThumb;
        private bool _disposed;
        /// <summary>
        /// The angle in degrees is kept when auto-play stops, so a restart carries on from the same
        /// point of the circle.
        /// </summary>
        private double _currentAngle;
        /// <summary>
        /// The RenderingTime of the last frame drawn, compared against in OnRender.
        /// </summary>
        private TimeSpan _lastRenderTime;
    }
}
