/*
 * Shows a picture full screen on a chosen monitor. An INitroRenderer draws the picture into a
 * DirectX-backed image, and mouse input, auto-play and stereo settings drive it. The caller sets
 * Renderer first, which binds the thumbnail, hooks the renderer's property changes and hands its
 * device to the image. ShowView then shows and positions the window and fills two mirrored
 * filmstrips, and LoadPicture loads a picture and seeds the drag position from its view
 * parameters. Once the image host loads, WPF's per-frame Rendering event redraws the image through
 * callbacks that forward to the renderer, while size, "Mode" and monitor changes keep image size
 * and colour profile current.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Common.Controls;
using Alsarel.UI.Common.Extension;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Models;
using NG.Player;
using Application = System.Windows.Application;
using Control = System.Windows.Controls.Control;
using Cursors = System.Windows.Input.Cursors;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using Matrix = System.Windows.Media.Matrix;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using Point = System.Windows.Point;

namespace Alsarel.UI.Images.Module
{
    public partial class Fullscreen3DView : Window, IFullscreen3DView, IDisposable
    {
        /// <summary>
        /// Wires the size, timer and filmstrip handlers. Each filmstrip's scroll viewer is looked
        /// up in its visual tree, and its scroll handler is attached only when that lookup finds
        /// one.
        /// </summary>
        public Fullscreen3DView()
        {
            this.InitializeComponent();

            this.imageBorder.SizeChanged += new SizeChangedEventHandler(this.OnImageBorderSizeChanged);

            this._autoPlayTimer.Tick += _autoPlayTimer_Tick;
            // Each auto-play tick advances the orbit by 5 degrees, so a full circle takes 72
            // ticks, roughly 0.72 s at this nominal interval.
            this._autoPlayTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);

            this._hideCursorTimer.Tick += _hideCursorTimer_Tick;
            // imgGrid_MouseMove restarts this timer on every move, so the cursor hides 400 ms
            // after the mouse stops over the image grid.
            this._hideCursorTimer.Interval = new TimeSpan(0, 0, 0, 0, 400);


            //scrollviewwer that has information
            this._sc1 = Utilities.FindVisualChild<ScrollViewer>(this.PictureThumbs);
            if (this._sc1 != null)
            {
                this._sc1.ScrollChanged += sc1_ScrollChanged;
            }

            //second scrollviewer, must mimic
            this._sc2 = Utilities.FindVisualChild<ScrollViewer>(this.PictureThumbs2);
            if (this._sc2 != null)
            {
                this._sc2.ScrollChanged += sc2_ScrollChanged;
            }

            //open filmstrip if cursor over it
            this.filmstripBorder.MouseLeave += filmstripBorder_MouseLeave;
            this.filmstripBorder.MouseEnter += filmstripBorder_MouseEnter;
        }

        /// <summary>
        /// The getter returns null whenever the DataContext is not an IFullscreen3DViewModel.
        /// </summary>
        public IFullscreen3DViewModel ViewModel
        {
            get
            {
                return this.DataContext as IFullscreen3DViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        /// <summary>
        /// The setter dereferences the value, so it must be non-null. Set it before LoadPicture
        /// runs or the image host loads, because both call straight into the renderer.
        /// </summary>
        public INitroRenderer Renderer
        {
            get
            {
                return this._renderer;
            }
            set
            {
                this._renderer = value;
                // A later "Mode" change re-runs HandleSizeChanged through this subscription.
                this._renderer.PropertyChanged += this.OnRendererPropertyChanged;

                this.thumbImg.DataContext = this._renderer;

                // The image draws with the renderer's device; Dispose disposes the image before
                // the renderer for this reason.
                this.directXImage.SetDevice(this._renderer.GetDevice());
            }
        }

        public bool ShowView(object vmContext, int screen)
        {
            // Show comes before SetWindowPosition because positioning needs the window's
            // PresentationSource, which a window only has once it has been shown.
            this.Show();
            this.SetWindowPosition(screen);

            // The filmstrips are only filled when the context is an IWindowModel; both lists share
            // the same Pictures collection. The method returns true in every case.
            var windowModel = vmContext as IWindowModel;
            if (windowModel != null)
            {
                this.PictureThumbs.ItemsSource = windowModel.Pictures;
                this.PictureThumbs2.ItemsSource = windowModel.Pictures;
                // If LoadPicture has not run yet, _picture is null, so this clears both selections
                // without scrolling.
                this.ShowPicInFilmstrip(this._picture);
            }

            return true;
        }

        public void LoadPicture(IPicture picture)
        {
            this._picture = picture;
            // The image size is brought up to date before the renderer loads the new picture.
            this.HandleSizeChanged();

            this._renderer.LoadPicture(picture);
            this._renderer.Zoom = 1;

            var viewParams = picture.ViewParameters;

            // Maps the perspective values from the range -1..1 into unit space 0..1, with V
            // inverted. For example, perspectiveU 0.5 gives (0.5+1)/2 = 0.75, and perspectiveV 0.5
            // gives (-0.5+1)/2 = 0.25, so a positive V lands nearer the top.
            var convertU = ((viewParams.perspectiveU + 1) / 2);
            var convertV = ((-viewParams.perspectiveV + 1) / 2);

            this._canonicalMouseUnitPoint = new Point(convertU, convertV);
        }

        public void ShowEDOF()
        {
            this.Renderer.ToggleEdof();
        }

        /// <summary>
        /// Side-by-side shows a filmstrip under each half of the window.
        /// </summary>
        public void SetViewMode(NGStereoMode PlayerMode)
        {
            this._renderer.StereoMode = PlayerMode;

            // Any mode other than kSXS collapses the second strip and lets the first strip span
            // both grid columns again.
            bool sideBySide = PlayerMode == NGStereoMode.kSXS;
            this.FilmstripPanel2.Visibility = sideBySide ? Visibility.Visible : Visibility.Collapsed;
            Grid.SetColumnSpan(this.FilmstripPanel, sideBySide ? 1 : 2);
        }

        public void ShowPicInFilmstrip(IPicture picture)
        {
            // While this flag is set, PictureThumbs_SelectionChanged ignores the selection changes
            // made below, so showing a picture never pushes it back into the view model.
            this._selectingThumb = true;
            foreach (var thumbs in new[] { this.PictureThumbs, this.PictureThumbs2 })
            {
                thumbs.SelectedItem = picture;
                if (picture != null)
                {
                    thumbs.ScrollIntoView(picture);
                }
            }
            this._selectingThumb = false;
        }

        /// <summary>
        /// Adds 0.1 while the baseline is below 1.0 and otherwise sets it to exactly 1.0. For
        /// example, 0.3 becomes 0.4, and 1.0 stays 1.0.
        /// </summary>
        public void IncrementStereoBaseline()
        {
            this._renderer.StereoBaselineLength =
                (this._renderer.StereoBaselineLength < 1.0f) ?
                (float)this._renderer.StereoBaselineLength + 0.1f : 1.0f;
        }

        /// <summary>
        /// Mirror of the increment: subtracts 0.1 while the baseline is above 0.0 and otherwise
        /// pins it at 0.0.
        /// </summary>
        public void DecrementStereoBaseline()
        {
            this._renderer.StereoBaselineLength =
                (this._renderer.StereoBaselineLength > 0.0f) ?
                (float)this._renderer.StereoBaselineLength - 0.1f : 0.0f;
        }

        public void CloseView()
        {
            // Cleanup runs before Close so the renderer leaves full-screen mode and the handlers
            // are detached first. Unloaded may call Cleanup again; the null check on the renderer
            // covers that second call.
            this.Cleanup();
            this.Close();
        }

        public void AutoPlay(bool autoPlaying)
        {
            if (autoPlaying)
                this._autoPlayTimer.Start();
            else
                this._autoPlayTimer.Stop();

            this._autoPlaying = autoPlaying;
        }

        /// <summary>
        /// These Player* methods take coordinates the caller has already normalized. The
        /// ImageHost_* handlers below pass canvas pixel positions instead.
        /// </summary>
        public void PlayerMouseUp(double normX, double normY)
        {
            this._renderer.MouseUpNormalized(normX, normY, true);
        }

        public void PlayerMouseDown(double normX, double normY)
        {
            this._renderer.MouseDownNormalized(normX, normY, true);
        }

        public void PlayerMouseMove(double normX, double normY)
        {
            this._renderer.MouseMoveNormalized(normX, normY);
        }

        public void PlayerMouseDrag(double normX, double normY)
        {
            this._renderer.MouseDragNormalized(normX, normY);
        }

        public void PlayerMouseWheel(double normX, double normY, double delta)
        {
            // The third argument is 0 here, as in ImageHost_MouseWheel.
            this._renderer.MouseWheelNormalized(normX, normY, 0, delta);
        }

        public void PlayerMousePan(double normX, double normY)
        {
            this._renderer.MousePanNormalized(normX, normY);
        }

        /// <summary>
        /// Callers pair EnterPreviewMode with ExitPreviewMode, which bracket renderer adjustments
        /// with BeginAdjusting and EndAdjusting.
        /// </summary>
        public void EnterPreviewMode()
        {
            this._renderer.BeginAdjusting();
        }

        public void ExitPreviewMode()
        {
            this._renderer.EndAdjusting();
        }

        public void RevertToOriginal()
        {
            this._renderer.RevertToOriginal();
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            // A move can take the window to another monitor. UpdateProfileInfo only acts when the
            // screen number actually changes.
            this.UpdateProfileInfo();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.UpdateProfileInfo();
        }

        private void filmstripBorder_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Hovering over the filmstrip border opens the filmstrip through the view model, and
            // leaving closes it.
            this.ViewModel.OpenFilmstrip = true;
        }

        private void filmstripBorder_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.ViewModel.OpenFilmstrip = false;
        }

        /// <summary>
        /// The filmstrip opens once its storyboard ends: the current picture is brought into view.
        /// </summary>
        private void Storyboard_Completed(object sender, EventArgs e)
        {
            this.ShowPicInFilmstrip(this._picture);
        }

        /// <summary>
        /// A picture chosen in the filmstrip becomes the window's current picture: the picture view
        /// model shown in the window loads it, and this view follows it.
        /// </summary>
        private void PictureThumbs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var picture = ((ListBox)sender).SelectedItem as IPicture;
            var windowModel = this.ViewModel == null ? null : this.ViewModel.MyContext as IWindowModel;
            var pictureViewModel = windowModel == null ? null : windowModel.CurrentContext as IPictureViewModel;
            // Skips selections made by ShowPicInFilmstrip, cleared selections, reselection of the
            // current picture, and contexts that are not an IWindowModel holding an
            // IPictureViewModel.
            if (!this._selectingThumb && picture != null && picture != this._picture && pictureViewModel != null)
            {
                pictureViewModel.CurrentPicture = picture;
            }
        }

        #region code to synchronize the selected scroller

        /// <summary>
        /// Copies the second strip's offsets onto the first. The inequality checks end the round
        /// trip: the resulting sc1 event finds equal offsets and scrolls nothing back.
        /// </summary>
        void sc2_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (this._sc1.VerticalOffset != this._sc2.VerticalOffset)
            {
                this._sc1.ScrollToVerticalOffset(this._sc2.VerticalOffset);
            }

            if (this._sc1.HorizontalOffset != this._sc2.HorizontalOffset)
            {
                this._sc1.ScrollToHorizontalOffset(this._sc2.HorizontalOffset);
            }
        }

        void sc1_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (this._sc1.VerticalOffset != this._sc2.VerticalOffset)
            {
                this._sc2.ScrollToVerticalOffset(this._sc1.VerticalOffset);
            }

            if (this._sc1.HorizontalOffset != this._sc2.HorizontalOffset)
            {
                this._sc2.ScrollToHorizontalOffset(this._sc1.HorizontalOffset);
            }
        }

        #endregion

        // allow mouse wheel scrolling on thumbnail box to go to next image
        private void PictureThumbs_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // Wheel down (negative Delta) scrolls the strip one line right and wheel up one line
            // left. The selection is left unchanged, and scroll synchronization carries the move
            // to the other strip.
            var SV = Utilities.FindVisualChild<ScrollViewer>(this.PictureThumbs);
            if (SV != null)
            {
                if (e.Delta < 0)
                {
                    SV.LineRight();
                }
                else
                {
                    SV.LineLeft();
                }
            }
        }

        private void PictureThumbs2_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            var SV = Utilities.FindVisualChild<ScrollViewer>(this.PictureThumbs2);
            if (SV != null)
            {
                if (e.Delta < 0)
                {
                    SV.LineRight();
                }
                else
                {
                    SV.LineLeft();
                }
            }
        }

        #region rendering

        private void OnRender(object sender, System.EventArgs e)
        {
            // WPF can raise Rendering more than once per frame with the same RenderingTime.
            // Comparing against the last time draws at most once per distinct frame time.
            var vbParam = (RenderingEventArgs)e; // if this indicates that the screen wasn't updated since the last call, then don't do anything
            if (vbParam.RenderingTime.Equals(this.lastRenderTime))
            {
                return;
            }

            this.lastRenderTime = vbParam.RenderingTime; // reset this value so that we can see if the screen needs to be updated
            this.directXImage.DrawImage();
        }

        private double GetCopyScreenGpuTime()
        {
            return this._renderer.GetCopyScreenGpuTime();
        }

        #endregion

        private void OnImageHostLoaded(object sender, RoutedEventArgs e)
        {
            // The handle comes from the window exposed by the view model context's View property,
            // not from this window itself.
            this.directXImage.WindowHandle = new WindowInteropHelper(this.GetViewWindow()).Handle;
            // The callbacks are installed before the Rendering subscription and the first
            // DrawImage, so every draw can already reach the renderer.
            this.directXImage.RenderFunc = RenderContent;
            this.directXImage.MarkDirtyFunc = MarkContentDirty;
            this.directXImage.UpdateRendFrameFunc = UpdateFrame;
            this.directXImage.ResetCachedSurfacesFunc = ResetCachedSurfaces;
            this.directXImage.CopyScreenGpuTimeFunc = this.GetCopyScreenGpuTime;

            CompositionTarget.Rendering += this.OnRender;

            this._renderer.SetFullScreenMode(true);
            this.directXImage.DrawImage();

            var icmProfile = Utilities.GetICMProfile(this);
        }

        private void OnImageBorderSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.HandleSizeChanged();
        }

        private void OnRendererPropertyChanged(object send, PropertyChangedEventArgs e)
        {
            // Only a "Mode" change affects layout size; every other renderer property is ignored
            // here.
            if (e.PropertyName.Equals("Mode"))
                this.HandleSizeChanged();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            this.Cleanup();
        }

        #region Mouse and touch handlers

        private void ImageHost_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Mouse-up is dropped while the renderer is busy; mouse-down and moves are not gated
            // this way. Positions are taken relative to overlayCanvas.
            if (this._renderer.IsBusy)
                return;

            var p = e.GetPosition(this.overlayCanvas);

            this._renderer.MouseUp(p.X, p.Y, true);
        }

        private void ImageHost_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var p = e.GetPosition(this.overlayCanvas);

            this._renderer.MouseDown(p.X, p.Y, true);
            // Stores the press position as the starting point for drag deltas in
            // ImageHost_MouseMove.
            this._lastMousePos = p;
        }

        private void ImageHost_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var p = e.GetPosition(this.overlayCanvas);

            this._renderer.MouseWheel(p.X, p.Y, 0, (double)e.Delta);
        }

        private void ImageHost_MouseMove(object sender, MouseEventArgs e)
        {
            var p = e.GetPosition(this.overlayCanvas);

            if (e.MouseDevice.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                // While the left button is held, the drag point is kept in unit space and moved by
                // damped deltas, then scaled to image pixels. For example, a canvas and window
                // 1000 wide, unit X 0.5 and a +10 px drag give X 0.51, and 0.51 × a 1920-wide
                // image is about 979 px.
                var deltaMouse = new Point
                {
                    X = p.X - this._lastMousePos.X,
                    Y = p.Y - this._lastMousePos.Y
                };

                this._canonicalMouseUnitPoint = this.AccelerateMousePosition(deltaMouse, this._canonicalMouseUnitPoint);

                var convertedPoint = new Point
                {
                    X = this._canonicalMouseUnitPoint.X * this.directXImage.ImageSize.Width,
                    Y = this._canonicalMouseUnitPoint.Y * this.directXImage.ImageSize.Height
                };

                this._renderer.MouseDrag(convertedPoint.X, convertedPoint.Y);
                this._lastMousePos = p;
            }
            else
            {
                // Without a pressed button the raw canvas position is passed on.
                this._renderer.MouseMove(p.X, p.Y);
            }
        }

        private void imgGrid_MouseMove(object sender, MouseEventArgs e)
        {
            // Any move shows the arrow again and restarts the countdown to hiding it.
            this._hideCursorTimer.Stop();
            this.Cursor = Cursors.Arrow;
            this._hideCursorTimer.Start();
        }

        /// <summary>
        /// Damps a step only when it heads toward the nearer edge, with 0.5 as the midpoint. The
        /// scalar falls from 1 at the centre to 0 at the edge, floored at 0.01. For example, unit
        /// 0.9 with a positive step gives (1-0.9)/0.5 = 0.2, while the same point with a negative
        /// step keeps the full scale.
        /// </summary>
        private double DampenAcceleration(double baseScale, double unitComponent, double distanceComponent)
        {
            var scale = baseScale;

            var PERCENT_THRESH = 0.5;

            if (unitComponent >= PERCENT_THRESH && distanceComponent > 0
                || //or
                unitComponent <= PERCENT_THRESH && distanceComponent < 0)
            {
                var scalar = Math.Max(0.01, unitComponent >= PERCENT_THRESH ? (1 - unitComponent) / PERCENT_THRESH : unitComponent / PERCENT_THRESH);

                scale *= scalar;
            }

            return scale;
        }

        private Point CalculateDampenedDistance(Point delta, Point mousePos)
        {
            // Window width over canvas width. It is 1 when the canvas fills the window and 2 when
            // the canvas is half as wide, and both axes use this width-based factor.
            var accelerationFactor = this.ActualWidth / this.overlayCanvas.ActualWidth;

            var scaleX = DampenAcceleration(accelerationFactor, mousePos.X, delta.X);
            var scaleY = DampenAcceleration(accelerationFactor, mousePos.Y, delta.Y);

            var result = new Point(delta.X * scaleX, delta.Y * scaleY);
            return result;
        }

        private Point CalculateAcceleratedDistance(Point delta, Point mousePos)
        {
            var dampenedDistance = this.CalculateDampenedDistance(delta, mousePos);

            // Converts pixels to unit space and negates the result. AccelerateMousePosition
            // subtracts this value, so the two negations cancel and a rightward drag raises X.
            return new Point(-dampenedDistance.X / this.overlayCanvas.ActualWidth,
                             -dampenedDistance.Y / this.overlayCanvas.ActualHeight);
        }

        private Point AccelerateMousePosition(Point /* in Drag units */ delta, Point /* in unit space */ mousePos)
        {
            var acceleratedDistance = this.CalculateAcceleratedDistance(delta, mousePos);

            var newMousePos = new Point();
            newMousePos.X = mousePos.X - acceleratedDistance.X;
            newMousePos.Y = mousePos.Y - acceleratedDistance.Y;

            // Clamps each axis to 0..1; a result of 1.02 becomes 1 and -0.01 becomes 0.
            newMousePos.X = newMousePos.X >= 0 ? (newMousePos.X <= 1 ? newMousePos.X : 1) : 0;
            newMousePos.Y = newMousePos.Y >= 0 ? (newMousePos.Y <= 1 ? newMousePos.Y : 1) : 0;

            return newMousePos;
        }

        #endregion

        private void UpdateProfileInfo()
        {
            //determine which screen this window is on.
            var curScreenNum = Utilities.GetCurrentScreen(this);

            // screenNum starts at -1, so the first call always looks up a profile. The renderer is
            // only told when the profile path differs, compared ignoring case.
            if (this.screenNum != curScreenNum)
            {
                this.screenNum = curScreenNum;

                var profile = Utilities.GetICMProfile((uint)this.screenNum);

                if (!profile.Equals(this._icmProfile, StringComparison.InvariantCultureIgnoreCase))
                {
                    this._icmProfile = profile;
                    this._renderer.SetTargetColorspaceFile(this._icmProfile);
                }
            }
        }

        private void SetWindowPosition(int screen)
        {
            //pick the screen this window is to be shown on.
            var screens = System.Windows.Forms.Screen.AllScreens;
            // screen must be a valid index into Screen.AllScreens.
            var currentScreen = screens[screen];

            //grab the transforms because we need to convert between WPF and Win32 coordinates and this window may not yet have been displayed (thus may be on a different monitor).
            var ft = currentScreen.Bounds;
            var pSource = PresentationSource.FromVisual(this); // the presentation source gives us a dpi transform matrix.
            // Screen bounds are in device pixels, and TransformFromDevice converts them to WPF
            // units. For example, at 150% scaling, 2880×1620 becomes 1920×1080.
            var targetSurfaceRect = Utilities.ConvertBounds(ft, pSource.CompositionTarget.TransformFromDevice);

            this.Left = targetSurfaceRect.X;
            this.Top = targetSurfaceRect.Y;
            this.Width = targetSurfaceRect.Width;
            this.Height = targetSurfaceRect.Height;
        }

        #region cursor auto hide

        private void _hideCursorTimer_Tick(object sender, EventArgs e)
        {
            // The timer stops itself so the cursor hides only once; the next mouse move over the
            // grid restarts it.
            this._hideCursorTimer.Stop();
            this.Cursor = Cursors.None;
        }

        #endregion

        #region auto playback

        private void _autoPlayTimer_Tick(object sender, EventArgs e)
        {
            // Falls back to the parent's size while the grid has no layout size yet.
            var width = this.imgGrid.ActualWidth;
            var height = this.imgGrid.ActualHeight;

            if (height <= 0)
            {
                height = ((FrameworkElement)this.Parent).ActualHeight;
            }

            if (width <= 0)
            {
                width = ((FrameworkElement)this.Parent).ActualWidth;
            }

            double columnsToCopyi = width < 0 ? 0 : Math.Ceiling(width);
            double rowsToCopy = (int)(height < 0 ? 0 : Math.Ceiling(height));

            // Moves a simulated cursor around a circle centred on the grid, with a radius of half
            // the smaller dimension. For example, a 1920×1080 grid gives radius 540 and centre
            // (960, 540), and at 90° the point is (960, 1080).
            var smallerDimension = Math.Min((double)rowsToCopy, columnsToCopyi) / 2;
            this._currentAngle += 5;

            // calculate the new mouse position that we wish to interpolate to this screen move.
            var newX = smallerDimension * Math.Cos(this._currentAngle * Math.PI / 180)
                       + columnsToCopyi / 2;
            var newY = smallerDimension * Math.Sin(this._currentAngle * Math.PI / 180)
                       + rowsToCopy / 2;

            this._renderer.MouseMove(newX, newY);

            // The angle runs 5, 10 … 360 and then resets to 0, so the next tick is 5 again.
            if (this._currentAngle >= 360)
            {
                this._currentAngle = 0;
            }
        }

        #endregion

        #region D3-11
        /// <summary>
        /// Null after Cleanup or after disposing a disposable renderer.
        /// </summary>
        private INitroRenderer _renderer;
        private IPicture _picture;

        /// <summary>
        /// RenderContent, UpdateFrame, MarkContentDirty and ResetCachedSurfaces are the callbacks
        /// installed in OnImageHostLoaded. Each forwards to the renderer and passes its result back
        /// unchanged.
        /// </summary>
        private int RenderContent(IntPtr surface, int width, int height)
        {
            return this._renderer.Render(surface, width, height);
        }

        private bool UpdateFrame(int width, int height)
        {
            return this._renderer.UpdateFrame(width, height);
        }

        private void MarkContentDirty()
        {
            this._renderer.MarkDirty();
        }

        private void ResetCachedSurfaces()
        {
            this._renderer.ResetCachedMainSurfaces();
        }

        #endregion

        private void Cleanup()
        {
            // Cleanup can run twice, from CloseView and then Unloaded. The renderer block is
            // guarded by a null check, and removing handlers that are already gone is harmless.
            this._autoPlayTimer.Stop();
            this._autoPlaying = false;

            if (this._renderer != null)
            {
                this._renderer.SetFullScreenMode(false);
                this._renderer.PropertyChanged -= this.OnRendererPropertyChanged;
                this.thumbImg.DataContext = null;
                this._renderer = null;
            }
            CompositionTarget.Rendering -= this.OnRender;

            this.filmstripBorder.MouseLeave -= filmstripBorder_MouseLeave;
            this.filmstripBorder.MouseEnter -= filmstripBorder_MouseEnter;
            // Turns off the link between each list's selection and its collection's current item.
            this.PictureThumbs.IsSynchronizedWithCurrentItem = false;
            this.PictureThumbs2.IsSynchronizedWithCurrentItem = false;
        }

        /// <summary>
        /// Reflection looks up a public property named "View" on the runtime type of MyContext. The
        /// result is null when that property is absent or does not hold a Window, and ViewModel
        /// must be set.
        /// </summary>
        private Window GetViewWindow()
        {
            Window viewWindow = null;

            var viewProperty = this.ViewModel.MyContext.GetType().GetProperty("View");
            if (viewProperty != null)
            {
                var view = viewProperty.GetValue(this.ViewModel.MyContext, null);
                if (view is Window)
                {
                    viewWindow = view as Window;
                }
            }

            return viewWindow;
        }

        private void HandleSizeChanged()
        {
            var width = this.imgGrid.ActualWidth;
            var height = this.imgGrid.ActualHeight;

            // Falls back to the window's size while the grid has not been laid out yet.
            if (height <= 0)
            {
                height = this.ActualHeight;
            }

            if (width <= 0)
            {
                width = this.ActualWidth;
            }

            // Rounds up to whole pixels, so 1919.4×1079.6 becomes 1920×1080. The sizes are only
            // applied when both are positive, so the image is never given an empty size.
            var columns = (int)(width < 0 ? 0 : Math.Ceiling(width));
            var rows = (int)(height < 0 ? 0 : Math.Ceiling(height));

            if (rows > 0 && columns > 0)
            {
                this.thumbImg.Width = columns;
                this.thumbImg.Height = rows;
                this.directXImage.ImageSize = new System.Windows.Size(columns, rows);
            }
        }

        ~Fullscreen3DView()
        {
            // With disposing false, Dispose only sets the flag and touches no managed objects.
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The image is disposed before the renderer, which supplied its device. The renderer is
        /// released only when it is IDisposable.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            // Repeated calls return here, so the image and renderer are disposed once at most.
            if (this._disposed)
            {
                return;
            }

            if (disposing)
            {
                this.directXImage.Dispose();
                var disposableRenderer = this._renderer as IDisposable;
                if (disposableRenderer != null)
                {
                    disposableRenderer.Dispose();
                    this._renderer = null;
                    this.ViewModel = null;
                }
            }

            this._disposed = true;
        }

        /// <summary>
        /// The auto-play angle, in degrees from 0 to 360.
        /// </summary>
        private double _currentAngle;
        private bool _autoPlaying;
        /// <summary>
        /// Starts empty so the first profile that is looked up is passed on to the renderer.
        /// </summary>
        private string _icmProfile = string.Empty;
        private ScrollViewer _sc1;
        private ScrollViewer _sc2;
        private bool _disposed;
        private Point _lastMousePos;
        /// <summary>
        /// Frame time of the last draw, used by OnRender to skip repeated Rendering events for the
        /// same frame.
        /// </summary>
        private TimeSpan lastRenderTime;

        private readonly DispatcherTimer _autoPlayTimer = new DispatcherTimer();
        private readonly DispatcherTimer _hideCursorTimer = new DispatcherTimer();

        private bool _firstEnter = true;
        private bool _selectingThumb;
        /// <summary>
        /// The drag point in unit space, 0..1 on each axis. LoadPicture seeds it and
        /// ImageHost_MouseMove moves it.
        /// </summary>
        private Point _canonicalMouseUnitPoint = new Point();
        private int screenNum = -1;
    }
}
