/*
 * Overlays an inserted picture on the renderer's viewport and lets the user move, rotate and
 * resize it with the mouse, writing each result back into the insert view model. ShowOverlay hands
 * in the view model, picture, renderer and picture view model. UpdateViewport reads the renderer's
 * viewport and derives the screen scales and the matrix. UpdatePictureSettings then sizes and
 * places the insert, so it must run after UpdateViewport. Property changes on the view model
 * redraw the insert through UpdateInsert, and each of the three drag gestures raises DragStarted
 * on press and DragCompleted on release.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Models;

namespace Alsarel.UI.Images.Module
{
    /// <summary>
    /// Interaction logic for ImageInsOverlayView.xaml
    /// </summary>
    public partial class ImageInsOverlayView : UserControl, IImageInsOverlayView, IDisposable
    {

        /// <summary>
        /// Guards Dispose(bool) so that its work runs at most once.
        /// </summary>
        private bool _disposed = false;
        /// <summary>
        /// Placeholder extent in image units. GetImageInfo replaces it with the cropped picture
        /// size plus overscan on both sides.
        /// </summary>
        private Size _imgSize = new Size(1000.0, 1000.0);
        /// <summary>
        /// Screen pixels per image unit, horizontal and vertical, as set by CalcScale.
        /// </summary>
        private double _scalex = 1.0;
        private double _scaley = 1.0;
        /// <summary>
        /// Viewport corners in model coordinates, as returned by the renderer in GetImageInfo.
        /// </summary>
        private Point _vpTopLeft = new Point(0.0, 0.0);
        private Point _vpBottomRight = new Point(1.0, 1.0);
        private IPictureViewModel _pvm;
        private IPicture _currentPicture;
        private NG.Player.INitroRenderer _renderer;
        private bool _bIsPanning;
        /// <summary>
        /// Last pointer position. Sliding stores it in this control's coordinates and edge scaling
        /// stores it in fullImageCanvas coordinates.
        /// </summary>
        private Point _initialMousePosition;
        /// <summary>
        /// The edge as seen on the picture, after GetEdgeDrag has swapped it for a mirrored
        /// (negative-scale) insert.
        /// </summary>
        private EdgeDragged _edgeDragged = EdgeDragged.Left;
        /// <summary>
        /// Bitmap pixel size after the orientation swap, set in UpdateInsert. Edge scaling divides
        /// by it to turn a drag length into a percentage.
        /// </summary>
        private Size _bitSize;
        /// <summary>
        /// Copy of _imgSize taken in UpdatePictureSettings. UpdateInsert multiplies the view
        /// model's position fractions by it.
        /// </summary>
        private Size _dims;
        private double _ellipseDim;
        /// <summary>
        /// Insert centre in fullImageCanvas coordinates, recomputed when ImagePosition changes. It
        /// is the pivot for rotation and scaling drags.
        /// </summary>
        private Point _imagePosition;
        /// <summary>
        /// Scales about the image centre, built in CalcTransform.
        /// </summary>
        private Matrix _transMat;
        private Rect _vpRect;
        /// <summary>
        /// Each gesture keeps the element it hit, so the mouse capture taken on press can be
        /// released on button up.
        /// </summary>
        private FrameworkElement _imageHitItem;
        private bool _bIsSlidingImage;
        private FrameworkElement _rotationHitItem;
        private bool _bIsRotating;
        private FrameworkElement _scalingEdgeHitItem;
        private bool _bIsScalingEdge;

        public ImageInsOverlayView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The setter unhooks the handler from the old data context before replacing it, so
        /// repeated ShowOverlay calls do not stack handlers. Assigning null only unhooks, because
        /// SetupListener ignores null.
        /// </summary>
        public IFxImageInsertData ViewModel
        {
            get { return DataContext as IFxImageInsertData; }
            set
            {
                if (DataContext is IFxImageInsertData)
                {
                    RemoveListener(this.DataContext as INotifyPropertyChanged);
                }

                this.DataContext = value;
                SetupListener(this.DataContext as INotifyPropertyChanged);
            }
        }

        public IPicture CurrentPicture
        {
            get { return _currentPicture; }
            set { _currentPicture = value; }
        }

        /// <summary>
        /// With a renderer, the viewport is re-read and the control is sized to it. When
        /// refreshNeeded is set, the two updates run again even without a renderer, so with both
        /// they run twice.
        /// </summary>
        public void ShowOverlay(IFxImageInsertData imgInsData, IPicture currentPicture, NG.Player.INitroRenderer nitroRenderer, IPictureViewModel pictureViewModel, bool refreshNeeded)
        {
            ViewModel = imgInsData;
            CurrentPicture = currentPicture;
            _renderer = nitroRenderer;
            _pvm = pictureViewModel;

            if (_renderer != null)
            {
                // Must come before the Width and Height assignments, because it fills _vpRect.
                GetImageInfo();

                Width = _vpRect.Width;
                Height = _vpRect.Height;

                // update viewmodel
                UpdateViewport();
                // UpdateViewport has just recomputed the scales and _transMat, which
                // UpdatePictureSettings uses to place the insert.
                UpdatePictureSettings();
            }

            // to force update when flipping between Original and processed images
            if (refreshNeeded)
            {
                UpdateViewport();
                UpdatePictureSettings();
            }
        }

        /// <summary>
        /// Only stops reacting to view model changes. The data context and visibility are left as
        /// they are.
        /// </summary>
        public void HideOverlay()
        {
            RemoveListener(ViewModel as INotifyPropertyChanged);
        }

        /// <summary>
        /// Same ordered pair as ShowOverlay: viewport first, then the insert.
        /// </summary>
        public void RefreshOverlay()
        {
            UpdateViewport();
            UpdatePictureSettings();
        }

        #region Event Handlers

            /// <summary>
            /// Keeps the overlay in step with the viewport when the control first loads.
            /// </summary>
            private void ImageInsOverlayView_Loaded(object sender, RoutedEventArgs e)
            {
                // update viewmodel
                UpdateViewport();
                UpdatePictureSettings();
            }

            #region Sliding interface

                /// <summary>
                /// Raised for any of the three gestures (slide, rotate, edge scale) with zero
                /// offsets. Handlers learn only that a drag began or ended.
                /// </summary>
                public event DragStartedEventHandler DragStarted;
                public event DragCompletedEventHandler DragCompleted;

                private void DoDragStarted()
                {
                    if (DragStarted != null)
                    {
                        DragStarted(this, new DragStartedEventArgs(0, 0));
                    }
                }

                private void DoDragCompleted()
                {
                    if (DragCompleted != null)
                    {
                        DragCompleted(this, new DragCompletedEventArgs(0, 0, false));
                    }
                }
                
            #endregion

            // whenever the view model positions change, update the view
            private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // An ImagePosition change refreshes the cached pivot and then redraws. During a
                // slide, X and Y notifications skip the redraw, because the slide's own
                // ImagePosition notification already redraws. All other names, including unlisted
                // ones, leave update true and redraw.
                var update = true;
                if (e.PropertyName == "ImagePosition")
                {
                    _imagePosition = _transMat.Transform(((Point)ViewModel.ImagePosition).ModelToImage(_imgSize));
                }
                else if (e.PropertyName == "ImagePositionX")
                {
                    update = !_bIsSlidingImage;
                }
                else if (e.PropertyName == "ImagePositionY")
                {
                    update = !_bIsSlidingImage;
                }
                else if (e.PropertyName == "ImageRotationValue")
                {
                }
                else if (e.PropertyName == "ImageScaleValue")
                {
                }
                else if (e.PropertyName == "ImageBitmap")
                {
                }

                if (update)
                {
                    UpdateInsert();
                }
            }

            /// <summary>
            /// Hit-tests the pressed container so that capture goes to the exact child under the
            /// pointer. When Utilities.InPanMode(true) is true, the press pans the view instead of
            /// sliding the insert, and the event is left unhandled.
            /// </summary>
            private void ImageContainer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
                var frameworkElement = (FrameworkElement)sender;
                _imageHitItem = frameworkElement.InputHitTest(e.GetPosition(frameworkElement)) as FrameworkElement;

                if (_imageHitItem != null)
                {
                    if (Utilities.InPanMode(true))
                    {
                        _bIsPanning = true;
                        Mouse.Capture(_imageHitItem);
                    }
                    else
                    {
                        _initialMousePosition = e.GetPosition(this);
                        Mouse.Capture(_imageHitItem);

                        // start dragging 
                        _bIsSlidingImage = true;
                        DoDragStarted();
                        e.Handled = true;
                    }
                }
            }

            private void ImageContainer_MouseMove(object sender, MouseEventArgs e)
            {
                // Pointer moves are routed by whichever flag the button-down handler set. Sliding
                // wins over panning.
                if (_bIsSlidingImage)
                {
                    // sliding images only happen in 2-view layout
                    var curpos = e.GetPosition(this);
                    // Both the previous and current pointer go through viewport and then model
                    // coordinates, and their difference shifts ImagePosition. Example: model X
                    // 0.40 before and 0.42 now moves the insert right by 0.02.
                    var diff = _renderer.ToModelCoordinates(curpos.TransToViewport(_vpRect)) - _renderer.ToModelCoordinates(_initialMousePosition.TransToViewport(_vpRect));
                    ViewModel.ImagePosition = new Point(ViewModel.ImagePosition.X + diff.X, ViewModel.ImagePosition.Y + diff.Y);
                    // Storing the current point makes every move add only its own increment, not
                    // the total since the press.
                    _initialMousePosition = curpos;
                    e.Handled = true;
                }
                else if (_bIsPanning)
                {
                    // Panning continues only while the pan check still passes with the live
                    // left-button state.
                    if (Utilities.InPanMode(e.MouseDevice.LeftButton == MouseButtonState.Pressed))
                    {
                        var curpos = e.GetPosition(this);
                        _renderer.MousePan(curpos.X, curpos.Y);

                        if (_pvm != null && _pvm.ShowingFullscreen)
                        {
                            // The fullscreen view receives the pointer divided by the image
                            // extent. Example: x 500 over a width of 1000 gives 0.5.
                            _pvm.MousePan(curpos.X / _imgSize.Width, curpos.Y / _imgSize.Height);
                        }

                        // The renderer has moved, so the viewport, scales and insert are
                        // recomputed to follow it.
                        UpdateViewport();
                        UpdatePictureSettings();
                    }
                }
            }
            
            /// <summary>
            /// Clears whichever gesture is active and releases the capture taken on press. Only
            /// sliding raises DragCompleted.
            /// </summary>
            private void ImageContainer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
            {
                if (_bIsSlidingImage)
                {
                    _bIsSlidingImage = false;
                    _imageHitItem.ReleaseMouseCapture();
                    // done dragging
                    DoDragCompleted();
                }
                else if (_bIsPanning)
                {
                    _bIsPanning = false;
                    _imageHitItem.ReleaseMouseCapture();
                }
            }

            /// <summary>
            /// Forwards the wheel to the renderer and to a fullscreen picture view model, then
            /// re-reads the viewport. The update pair runs even without a renderer.
            /// </summary>
            private void ImageContainer_MouseWheel(object sender, MouseWheelEventArgs e)
            {
                var pos = e.GetPosition(this);
                if (_renderer != null)
                {
                    _renderer.MouseWheel(pos.X, pos.Y, 0, e.Delta);
                }

                if (_pvm != null && _pvm.ShowingFullscreen)
                {
                    _pvm.MouseWheel(pos.X / _imgSize.Width, pos.Y / _imgSize.Height, e.Delta);
                }

                UpdateViewport();
                UpdatePictureSettings();
            }

            // mouse rotation
            private void rotationHandle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
                // Same hit-test and capture pattern as the image container, but it always starts a
                // rotation.
                var frameworkElement = (FrameworkElement)sender;
                _rotationHitItem = frameworkElement.InputHitTest(e.GetPosition(frameworkElement)) as FrameworkElement;

                if (_rotationHitItem != null)
                {
                    Mouse.Capture(_rotationHitItem);

                    // start dragging 
                    _bIsRotating = true;
                    DoDragStarted();
                    e.Handled = true;
                }
            }

            private void rotationHandle_MouseMove(object sender, MouseEventArgs e)
            {
                if (_bIsRotating)
                {
                    // get current point
                    var pt = e.GetPosition(this.fullImageCanvas);

                    // calculate offset
                    var dir = pt - _imagePosition;

                    // calculate angle
                    var angle = Vector.AngleBetween(dir, new Point(_dims.Width, _imagePosition.Y)-_imagePosition);
                    // Vector.AngleBetween returns a signed angle in degrees from dir to a
                    // rightward reference, assuming the centre lies left of x = _dims.Width.
                    // Shifting negatives by 360 and then subtracting from 360 gives a clockwise
                    // screen angle in (0, 360]. Example: pointer straight below the centre gives
                    // -90, then 270, then 90. Pointer straight right gives 360.
                    if (angle < 0)
                    {
                        angle = 360 + angle;
                    }
                    angle = 360 - angle;
                    ViewModel.ImageRotationValue = (float)angle;
                }
            }

            /// <summary>
            /// Ends rotation. The angle is already in the view model from the last move.
            /// </summary>
            private void rotationHandle_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
            {
                if (_bIsRotating)
                {
                    _bIsRotating = false;
                    _rotationHitItem.ReleaseMouseCapture();
                    // done dragging
                    DoDragCompleted();
                }
            }

            // mouse scaling
            private void scalingBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
            {
                var frameworkElement = (FrameworkElement)sender;
                _scalingEdgeHitItem = frameworkElement.InputHitTest(e.GetPosition(frameworkElement)) as FrameworkElement;

                if (_scalingEdgeHitItem != null)
                {
                    // Recorded in fullImageCanvas coordinates, the same space as _imagePosition.
                    _initialMousePosition = e.GetPosition(fullImageCanvas);
                    Mouse.Capture(_scalingEdgeHitItem);

                    // start dragging 
                    _bIsScalingEdge = true;
                    // Resolves the logical edge once, at press, from the scale sign at that
                    // moment.
                    _edgeDragged = GetEdgeDrag(sender as Border);
                    DoDragStarted();
                    e.Handled = true;
                }
            }

            /// <summary>
            /// A negative ImageScaleValue means the insert is mirrored, so each border maps to the
            /// opposite edge. Example: the left border of a mirrored insert is its Right edge. A
            /// sender that matches no border, including null, falls back to Left.
            /// </summary>
            private EdgeDragged GetEdgeDrag(Border borderEdge)
            {
                var edgeDragged = EdgeDragged.Left;
                if (borderEdge == leftScalingBorder)
                {
                    edgeDragged = ViewModel.ImageScaleValue < 0 ? EdgeDragged.Right : EdgeDragged.Left;
                }
                else if (borderEdge == topScalingBorder)
                {
                    edgeDragged = ViewModel.ImageScaleValue < 0 ? EdgeDragged.Bottom : EdgeDragged.Top;
                }
                else if (borderEdge == rightScalingBorder)
                {
                    edgeDragged = ViewModel.ImageScaleValue < 0 ? EdgeDragged.Left : EdgeDragged.Right;
                }
                else if (borderEdge == bottomScalingBorder)
                {
                    edgeDragged = ViewModel.ImageScaleValue < 0 ? EdgeDragged.Top : EdgeDragged.Bottom;
                }
                return edgeDragged;
            }

            /// <summary>
            /// Un-rotates the pointer about the centre so the edges line up with the axes again.
            /// The drag counts as flipped once the pointer crosses the centre to the side opposite
            /// the dragged edge. Example: Left edge with rotPt.X greater than center.X.
            /// </summary>
            private bool IsFlipped(Point pt, Point center, EdgeDragged _edgeDragged)
            {
                var flipped = false;

                // calculate scale based on edge clicked
                var rotMat = Matrix.Identity;
                rotMat.Translate(-center.X, -center.Y);
                rotMat.Rotate(-ViewModel.ImageRotationValue);
                rotMat.Translate(center.X, center.Y);
                var rotPt = rotMat.Transform(pt);

                if ((_edgeDragged == EdgeDragged.Left && rotPt.X > center.X) ||
                    (_edgeDragged == EdgeDragged.Right && rotPt.X < center.X) ||
                    (_edgeDragged == EdgeDragged.Top && rotPt.Y > center.Y) ||
                    (_edgeDragged == EdgeDragged.Bottom && rotPt.Y < center.Y))
                {
                    flipped = true;
                }

                return flipped;
            }
            // calculate the scale difference the mouse has caused
            private Vector GetScaleDiff(Point pt, Point center, EdgeDragged edgeDragged)
            {
                // calculate scale based on edge clicked
                var rotMat = Matrix.Identity;
                // Undoes the insert rotation about the centre. The off-axis component is then
                // discarded so only the distance along the dragged edge's axis counts. Example:
                // centre (100,100) and un-rotated point (160,130) on a Left/Right edge give
                // (60,0).
                rotMat.Translate(-center.X, -center.Y);
                rotMat.Rotate(-ViewModel.ImageRotationValue);
                rotMat.Translate(center.X, center.Y);
                var rotPt = rotMat.Transform(pt);
                if (edgeDragged == EdgeDragged.Left || edgeDragged == EdgeDragged.Right)
                {
                    rotPt.Y = center.Y;
                }
                else
                {
                    rotPt.X = center.X;
                }

                return rotPt - center;
            }

            /// <summary>
            /// Pointer and centre both pass through ViewportToImage with the current scales before
            /// they are compared. This makes the distance independent of the view zoom.
            /// </summary>
            private void scalingBorder_MouseMove(object sender, MouseEventArgs e)
            {
                if (_bIsScalingEdge)
                {
                    var initialOffset = e.GetPosition(fullImageCanvas);

                    // convert to fullimage coordinates
                    var pt = initialOffset.ViewportToImage(_scalex, _scaley);
                    var center = _imagePosition.ViewportToImage(_scalex, _scaley);
                    var diff = GetScaleDiff(pt, center, _edgeDragged);
                    var flipped = IsFlipped(pt, center, _edgeDragged);

                    var flipValue = flipped ? -1 : 1;

                    // The centre-to-edge distance is half the span, hence the factor of 2. The
                    // sign turns negative when the pointer has crossed the centre, which mirrors
                    // the insert.
                    var scaleDiff = diff.Length * 2 * flipValue;

                    // calculate scales
                    if (_edgeDragged == EdgeDragged.Left || _edgeDragged == EdgeDragged.Right)
                    {
                        // Converts the span to a percentage of the oriented bitmap width. Example:
                        // distance 60 on a 240-pixel bitmap gives 120/240*100 = 50. If flipped,
                        // the result is -50.
                        var scale = (float)(scaleDiff / _bitSize.Width) * 100.0f;
                        ViewModel.ImageScaleValue = scale;
                    }
                    else
                    {
                        var scale = (float)(scaleDiff / _bitSize.Height) * 100.0f;
                        ViewModel.ImageScaleValue = scale;
                    }

                    // The scale comes from the absolute distance to the centre, so this stored
                    // point does not feed the next move.
                    _initialMousePosition = initialOffset;
                }
            }

            /// <summary>
            /// Ends edge scaling. The last computed scale stays in the view model.
            /// </summary>
            private void scalingBorder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
            {
                if (_bIsScalingEdge)
                {
                    _bIsScalingEdge = false;
                    _scalingEdgeHitItem.ReleaseMouseCapture();
                    // done dragging
                    DoDragCompleted();
                }
            }

        #endregion

        /// <summary>
        /// With no bitmap the overlay collapses and both sizes stay zero. Otherwise the size is
        /// oriented bitmap pixels times |scale|/100 times the screen scale. Example: 400 px at
        /// scale -50 with _scalex 0.5 gives a width of 100.
        /// </summary>
        private void UpdateInsert()
        {
            // calculate new dimensions
            var width = 0.0;
            var height = 0.0;
            if (ViewModel.ImageBitmap != null)
            {
                Visibility = Visibility.Visible;
                _bitSize = GetOrientatedSize(ViewModel.ImageBitmap.PixelWidth, ViewModel.ImageBitmap.PixelHeight);
                width = _bitSize.Width;
                height = _bitSize.Height;
            }
            else
            {
                Visibility = Visibility.Collapsed;
            }

            width = Math.Abs(width * ViewModel.ImageScaleValue / 100.0);
            height = Math.Abs(height * ViewModel.ImageScaleValue / 100.0);

            width *= _scalex;
            height *= _scaley;
            
            // center border 
            imgBorder.Width = width;
            imgBorder.Height = height;
            // The inner border is 2 smaller in each dimension and clamped at zero, so a tiny
            // insert never gets a negative size.
            imgBorder2.Width = Math.Max(0.0, imgBorder.Width - 2.0);
            imgBorder2.Height = Math.Max(0.0, imgBorder.Height - 2.0);
            ImageTransform.Angle = ViewModel.ImageRotationValue;
            GrabberTransform.Angle = -ViewModel.ImageRotationValue;      // cocunter rotation for grabber

            // View model position fractions become image units through _dims, then screen units
            // through _transMat. This gives the insert centre.
            var imgpos = _transMat.Transform(new Point(ViewModel.ImagePositionX * _dims.Width, ViewModel.ImagePositionY * _dims.Height));
            // Subtracting half the border size puts the container's centre, not its corner, on
            // that point.
            ImageContainer.SetValue(Canvas.LeftProperty, imgpos.X - (imgBorder.Width * 0.5));
            ImageContainer.SetValue(Canvas.TopProperty, imgpos.Y - (imgBorder.Height * 0.5));

            // position grabber
            centerGrabber.SetValue(Canvas.LeftProperty, imgBorder.Width * 0.5 - 10d);
            // Grabber and rotation handle are placed relative to the border centre, so they move
            // with the insert.
            centerGrabber.SetValue(Canvas.TopProperty, imgBorder.Height * 0.5 - 10d);

            rotationHandle.SetValue(Canvas.LeftProperty, imgBorder.Width * 0.5 + 7d);
            rotationHandle.SetValue(Canvas.TopProperty, imgBorder.Height * 0.5);
            // The rotation bars reach to just inside the border edge, but are never shorter than
            // 50.
            rotationBar0.X2 = rotationBar1.X2 = rotationBar2.X2 = Math.Max(50, (imgBorder.Width * 0.5) - 7d) ;
        }

        #region Private Methods

            /// <summary>
            /// The image extent is the cropped size plus overscan on each side. Example: width 1920
            /// with overscan 40 gives 2000.
            /// </summary>
            private void GetImageInfo()
            {
                var overscan = new Size(_renderer.OverscanX, _renderer.OverscanY);

                _imgSize = new Size(_currentPicture.CroppedImageSize.m_width + overscan.Width * 2.0, _currentPicture.CroppedImageSize.m_height + overscan.Height * 2.0);

                // Viewport corners are taken in model coordinates, so CalcScale can measure how
                // much of the image is visible.
                _vpRect = _renderer.GetViewportRect();
                _vpTopLeft = _renderer.ToModelCoordinates(new Point(_vpRect.X, _vpRect.Y));
                _vpBottomRight = _renderer.ToModelCoordinates(new Point(_vpRect.X + _vpRect.Width, _vpRect.Y + _vpRect.Height));
            }

            /// <summary>
            /// Orientation values 6 and 8 swap width and height. Every other value keeps them as
            /// given.
            /// </summary>
            private Size GetOrientatedSize(double width, double height)
            {
                if (_currentPicture.ViewParameters.orientation == 6 ||
                _currentPicture.ViewParameters.orientation == 8)
                    return new Size(height, width);
                else
                    return new Size(width, height);
            }

            /// <summary>
            /// _dims is refreshed from _imgSize before UpdateInsert reads it. The pivot is
            /// recomputed afterwards from the same _transMat.
            /// </summary>
            private void UpdatePictureSettings()
            {
                // calculate dimensions of the "fullimagecanvas" container
                _dims = _imgSize;
                _ellipseDim = Math.Min(_dims.Width, _dims.Height);

                // update the insert
                UpdateInsert();
                _imagePosition = _transMat.Transform(((Point)ViewModel.ImagePosition).ModelToImage(_imgSize));
            }

            /// <summary>
            /// Without a renderer, the last cached viewport values are reused.
            /// </summary>
            private void UpdateViewport()
            {
                if (_renderer != null)
                {
                    GetImageInfo();

                    Width = _vpRect.Width;
                    Height = _vpRect.Height;
                }

                // Order matters: the transform uses the new scales, and canvas placement uses
                // both.
                CalcScale();
                CalcTransform();
                PositionFullImageCanvas();
            }

            // canvas that contains the fullimage
            private void PositionFullImageCanvas()
            {
                // The canvas spans the whole image at screen scale.
                fullImageCanvas.Width = _imgSize.Width * _scalex;
                fullImageCanvas.Height = _imgSize.Height * _scaley;

                // Shifting the canvas by minus the viewport's top-left puts the visible region at
                // the control's origin.
                var vpTLPos = _transMat.Transform(_vpTopLeft.ModelToImage(_imgSize));
                _transMat.Transform(_vpBottomRight.ModelToImage(_imgSize));
                fullImageCanvas.SetValue(Canvas.LeftProperty, -vpTLPos.X);
                fullImageCanvas.SetValue(Canvas.TopProperty, -vpTLPos.Y);
            }

            private void CalcTransform()
            {
                // Translate to the centre, scale, translate back, so the image centre stays fixed.
                // Example: width 1000 at scale 2 leaves 500 at 500 and moves 600 to 700.
                _transMat = Matrix.Identity;
                _transMat.Translate(-(_imgSize.Width * 0.5), -(_imgSize.Height * 0.5));
                _transMat.Scale(_scalex, _scaley);
                _transMat.Translate(_imgSize.Width * 0.5, _imgSize.Height * 0.5);
            }

            private void CalcScale()
            {
                var vpTLPos = _vpTopLeft.ModelToImage(_imgSize);
                var vpBRPos = _vpBottomRight.ModelToImage(_imgSize);

                // Viewport pixels divided by the image-space span they show. Example: 800 px
                // showing 400 units gives 2. A zero span divides by zero and gives infinity or
                // NaN, with no exception.
                _scalex = Convert.ToDouble(_vpRect.Width) / (vpBRPos.X - vpTLPos.X);
                _scaley = Convert.ToDouble(_vpRect.Height) / (vpBRPos.Y - vpTLPos.Y);
            }

            /// <summary>
            /// Null, or a data context without change notification, is ignored.
            /// </summary>
            private void SetupListener(INotifyPropertyChanged notifyPropertyChanged)
            {
                if (notifyPropertyChanged != null)
                {
                    notifyPropertyChanged.PropertyChanged += ViewModel_PropertyChanged;
                }
            }

            /// <summary>
            /// Mirrors SetupListener. Removing a handler that was never added has no effect.
            /// </summary>
            private void RemoveListener(INotifyPropertyChanged notifyPropertyChanged)
            {
                if (notifyPropertyChanged != null)
                {
                    notifyPropertyChanged.PropertyChanged -= ViewModel_PropertyChanged;
                }
            }
            #endregion

            /// <summary>
            /// True while any of the three mouse gestures is in progress.
            /// </summary>
            private bool IsSliding()
            {
                return _bIsSlidingImage || _bIsRotating || _bIsScalingEdge;
            }

            #region IDisposable Members

            /// <summary>
            ///   This code added to correctly implement the disposable pattern.
            /// </summary>
            public void Dispose()
            {
                /* C# Disposable Pattern */

                Dispose(true);
                // Dispose(true) has done the work, so the finalizer is not needed.
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Later calls return early. Only the disposing path clears ViewModel, whose setter
            /// unhooks the handler and nulls the data context.
            /// </summary>
            public virtual void Dispose(bool disposing)
            {
                if (_disposed)
                    return;

                if (disposing)
                {
                    ViewModel = null;
                }

                _disposed = true;
            }

            ~ImageInsOverlayView()
            {
                // The finalizer path touches no managed objects and only marks the instance
                // disposed.
                Dispose(false);
            }
        #endregion
    }
}
