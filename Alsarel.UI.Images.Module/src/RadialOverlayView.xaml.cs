/*
 * Draws and edits an elliptical radial mask over a rendered picture: an IFxRadialData view model
 * holds position, radius, falloff, falloff offset, rotation and aspect ratio, and the view sizes
 * and places its ellipse elements from those values. ShowOverlay attaches the view model's
 * PropertyChanged handler and supplies the renderer that provides viewport geometry.
 * UpdateViewport then derives the scales and the image-to-canvas matrix, and UpdatePictureSettings
 * redraws the mask from them. Mouse handlers on the centre, edge, falloff ring, rotation and ratio
 * handles capture the mouse, raise DragStarted and DragCompleted, and write new values into the
 * view model; the change handler then redraws the mask. Pan and wheel input on the mask goes to
 * the renderer, and also to the picture view model when it is fullscreen, before the geometry is
 * recomputed.
 */
using Alsarel.UI.Common;

namespace Alsarel.UI.Images.Module
{
	public partial class RadialOverlayView : global::System.Windows.Controls.UserControl, global::Alsarel.UI.Images.Module.Common.View.IRadialOverlayView, global::System.IDisposable, global::System.Windows.Markup.IComponentConnector
	{
		private bool _disposed;

		public RadialOverlayView()
		{
			InitializeComponent();
		}

		#region IRadialOverlayView Members
		// Summary:
		//     Occurs when the user interaction starts.
		public event global::System.Windows.Controls.Primitives.DragStartedEventHandler DragStarted;
		//
		// Summary:
		//     Occurs when the user interaction ends.
		public event global::System.Windows.Controls.Primitives.DragCompletedEventHandler DragCompleted;
		
		/// <summary>
		/// Picture view model that receives pan and wheel input, but only while it reports
		/// ShowingFullscreen; it may be null.
		/// </summary>
		private global::Alsarel.UI.Images.Module.Common.ViewModel.IPictureViewModel _pvm;
		
		/// <summary>
		/// Size of the picture in image units, including overscan on both sides. It stays at 1000
		/// by 1000 until GetImageInfo runs with a renderer.
		/// </summary>
		private global::System.Windows.Size _imgSize = new global::System.Windows.Size(1000, 1000);
        /// <summary>
        /// Display pixels per image unit along x, set by CalcScale. Radius, falloff and offset
        /// sizes are multiplied by it for display and divided by it when a drag is turned back into
        /// model values.
        /// </summary>
        private double _scalex = 1;
        private double _scaley = 1;
        /// <summary>
        /// Picture whose cropped size GetImageInfo reads; it must be set whenever a renderer is
        /// present.
        /// </summary>
        private global::Alsarel.UI.Models.IPicture _CurrentPicture;

		/// <summary>
		/// Exposes DataContext as the radial data. The setter moves the PropertyChanged
		/// subscription from the old context to the new one, so assigning the same object twice
		/// still leaves exactly one subscription.
		/// </summary>
		public global::Alsarel.UI.Models.IFxRadialData ViewModel
		{
			get { return DataContext as global::Alsarel.UI.Models.IFxRadialData; }
			set
			{
				// The old handler is removed only if the previous DataContext is radial data; a
				// context of another type keeps any handler it has.
				if (DataContext is global::Alsarel.UI.Models.IFxRadialData)
				{
					RemoveListener(DataContext as global::System.ComponentModel.INotifyPropertyChanged);
				}
				DataContext = value;
                SetupListener(DataContext as global::System.ComponentModel.INotifyPropertyChanged);
			}
		}
        public global::Alsarel.UI.Models.IPicture CurrentPicture
        {
            get { return _CurrentPicture; }
            set { _CurrentPicture = value; }
        }

        private global::NG.Player.INitroRenderer _renderer = null;
        /// <summary>
        /// Flags for the pan and offset modes of a mask drag. They are set on mouse down and
        /// cleared on mouse up, and MaskContainer_MouseMove checks them.
        /// </summary>
        private bool _bIsPanning = false;
        private bool _bIsOffsetting = false;
        /// <summary>
        /// Viewport corners in model coordinates, taken from the renderer. CalcScale and
        /// PositionFullImageCanvas map them into image units.
        /// </summary>
        private global::System.Windows.Point _vpTopLeft = new global::System.Windows.Point(0, 0);
        private global::System.Windows.Point _vpBottomRight = new global::System.Windows.Point(1, 1);
        
        /// <summary>
        /// Maps image units to fullImageCanvas coordinates by scaling about the image centre;
        /// CalcTransform rebuilds it.
        /// </summary>
        private global::System.Windows.Media.Matrix _transMat;
        /// <summary>
        /// Viewport rectangle reported by the renderer; its size also becomes this control's Width
        /// and Height.
        /// </summary>
        private global::System.Windows.Rect _vpRect;
        /// <summary>
        /// Mouse position at the previous step of the current drag. Each drag sets it on mouse down
        /// in its own space (this control or fullImageCanvas), so values must not be mixed between
        /// drag types.
        /// </summary>
        private global::System.Windows.Point _initialMousePosition;
        private global::System.Windows.Size _dims;
        /// <summary>
        /// Shorter side of the image, in image units. Radius, Falloff and the falloff offset are
        /// all fractions of this length.
        /// </summary>
        private double _ellipseDim = 0;
        /// <summary>
        /// Mask centre in fullImageCanvas coordinates. Every angle and distance taken during the
        /// edge, falloff, rotation and ratio drags is measured from it.
        /// </summary>
        private global::System.Windows.Point _imagePosition;
        /// <summary>
        /// Either _scalex or _scaley, picked in UpdateMaskEllipse. The falloff ring is scaled by it
        /// in both directions, so the ring keeps a uniform thickness.
        /// </summary>
        private double _falloffScale;
        /// <summary>
        /// Displayed radius length captured when a ratio drag starts. ratioHandle_MouseMove divides
        /// the mouse distance by it.
        /// </summary>
        private double _ratioStep = 1;

        /// <summary>
        /// Binds the overlay to new data and a renderer. When refreshNeeded is false, only the size
        /// is updated here, and redrawing waits for Loaded, RefreshOverlay or a property change.
        /// </summary>
        public void ShowOverlay(global::Alsarel.UI.Models.IFxRadialData radialData, global::Alsarel.UI.Models.IPicture currentPicture, global::NG.Player.INitroRenderer nitroRenderer, global::Alsarel.UI.Images.Module.Common.ViewModel.IPictureViewModel pictureViewModel, bool refreshNeeded)
		{
			this.ViewModel = radialData;
			this.CurrentPicture = currentPicture;
			this._renderer = nitroRenderer;
			this._pvm = pictureViewModel;
			// Without a renderer, the previous viewport and image size are kept.
			if (this._renderer != null)
			{
				GetImageInfo();

				Width = _vpRect.Width;
				Height = _vpRect.Height;
			}
			// The viewport must be recomputed before the picture settings, because the mask layout
			// uses the scales and matrix that UpdateViewport produces.
			if (refreshNeeded)
			{
				UpdateViewport();
				UpdatePictureSettings();
			}
		}

        /// <summary>
        /// Reads the picture and viewport geometry from the renderer. _renderer and _CurrentPicture
        /// must both be non-null.
        /// </summary>
        private void GetImageInfo()
        {
            System.Windows.Size overscanSize = new System.Windows.Size((double)this._renderer.OverscanX, (double)this._renderer.OverscanY);
            // Overscan is added to each side. For example, a cropped size of 4000 by 3000 with
            // overscan 100 and 50 gives 4200 by 3100.
            this._imgSize = new System.Windows.Size(this._CurrentPicture.CroppedImageSize.m_width + overscanSize.Width * 2, this._CurrentPicture.CroppedImageSize.m_height + overscanSize.Height * 2);
            this._vpRect = this._renderer.GetViewportRect();
            // Both viewport corners are converted through the renderer into model coordinates,
            // which are the same space the view model's Position uses.
            this._vpTopLeft = this._renderer.ToModelCoordinates(new global::System.Windows.Point(this._vpRect.X, this._vpRect.Y));
            this._vpBottomRight = this._renderer.ToModelCoordinates(new global::System.Windows.Point(this._vpRect.X + this._vpRect.Width, this._vpRect.Y + this._vpRect.Height));
        }

		/// <summary>
		/// Detaches only the change handler; DataContext and the renderer stay as they are until
		/// the next ShowOverlay.
		/// </summary>
		public void HideOverlay()
		{
			RemoveListener(ViewModel as global::System.ComponentModel.INotifyPropertyChanged);
		}

		/// <summary>
		/// Recomputes the viewport and then redraws the mask, in the same order ShowOverlay uses.
		/// </summary>
		public void RefreshOverlay()
		{
			UpdateViewport();
			UpdatePictureSettings();
		}
		#endregion

		/// <summary>
		/// Layout on load uses whatever state ShowOverlay left; before ShowOverlay runs, it uses
		/// the 1000 by 1000 default size.
		/// </summary>
		private void RadialOverlayView_Loaded(object sender, global::System.Windows.RoutedEventArgs e)
		{
			UpdateViewport();
			UpdatePictureSettings();
		}

		/// <summary>
		/// Both drag events carry zero offsets and a cancel flag of false, so listeners learn only
		/// that an edit began or ended.
		/// </summary>
		private void DoDragStarted()
		{
			if (DragStarted != null)
			{
				DragStarted(this, new global::System.Windows.Controls.Primitives.DragStartedEventArgs(0, 0));
			}
		}

		private void DoDragCompleted()
		{
			if (DragCompleted != null)
			{
				DragCompleted(this, new global::System.Windows.Controls.Primitives.DragCompletedEventArgs(0, 0, false));
			}
		}

		/// <summary>
		/// Redraws the mask for each view-model change except coordinate updates that arrive during
		/// the matching drag. PositionX and PositionY changes are skipped while the centre is
		/// dragged, and FalloffX and FalloffY changes while the offset is dragged; the combined
		/// Position and FalloffOffset notifications still redraw.
		/// </summary>
		private void ViewModel_PropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e)
		{
			bool bForceMaskUpdate = true;

			// _imagePosition is refreshed before the redraw, so that later drag math measures from
			// the new centre.
			if (e.PropertyName == "Position")
			{
				_imagePosition = _transMat.Transform(ViewModel.Position.ModelToImage(_imgSize));
			}
			else if (e.PropertyName == "PositionX")
			{
				// _bIsSlidingRadius marks a drag of the centre grabber, not of the edge.
				bForceMaskUpdate = !_bIsSlidingRadius;
			}
			else if (e.PropertyName == "PositionY")
			{
				bForceMaskUpdate = !_bIsSlidingRadius;
			}
			else if (e.PropertyName == "Radius")
			{
			}
			else if (e.PropertyName == "Falloff")
			{
			}
			else if (e.PropertyName == "FalloffOffset")
			{
			}
			else if (e.PropertyName == "FalloffX")
			{
				bForceMaskUpdate = !_bIsOffsetting;
			}
			else if (e.PropertyName == "FalloffY")
			{
				bForceMaskUpdate = !_bIsOffsetting;
			}
			else if (e.PropertyName == "Rotation")
			{
			}
			else if (e.PropertyName == "AspectRatio")
			{
			}

			// Names not listed in the chain, such as any new property, also lead to a redraw.
			if (bForceMaskUpdate)
			{
				UpdateMaskEllipse();
			}
		}

		private global::System.Windows.FrameworkElement _radiusHitItem = null;
		private bool _bIsSlidingRadius = false;

		/// <summary>
		/// Starts resizing the radius from an edge element. Nothing happens if the hit test at the
		/// click point finds no FrameworkElement.
		/// </summary>
		private void radiusEdge_MouseLeftButtonDown(object sender, global::System.Windows.Input.MouseButtonEventArgs e)
		{
			global::System.Windows.FrameworkElement target = (global::System.Windows.FrameworkElement)sender;
			_radiusEdgeHitItem = target.InputHitTest(e.GetPosition(target)) as global::System.Windows.FrameworkElement;
			if (_radiusEdgeHitItem != null)
			{
				// The start point is in fullImageCanvas coordinates, which is the same space as
				// _imagePosition.
				_initialMousePosition = e.GetPosition(fullImageCanvas);
				// Capturing the hit element keeps move and up events flowing to it when the
				// pointer leaves the ellipse.
				global::System.Windows.Input.Mouse.Capture(_radiusEdgeHitItem);
				_bIsSlidingRadiusEdge = true;
				DoDragStarted();
				e.Handled = true;
			}
		}

		private void radiusEdge_MouseLeftButtonUp(object sender, global::System.Windows.Input.MouseButtonEventArgs e)
		{
			// The up event is ignored unless this edge drag is active, so stray clicks raise no
			// DragCompleted.
			if (_bIsSlidingRadiusEdge)
			{
				_bIsSlidingRadiusEdge = false;
				_radiusEdgeHitItem.ReleaseMouseCapture();
				DoDragCompleted();
			}
		}

		/// <summary>
		/// During an edge drag, this sets Radius so the ellipse edge passes through the pointer.
		/// When no drag is active, it picks a resize cursor that points from the centre toward the
		/// pointer.
		/// </summary>
		private void radiusEdge_MouseMove(object sender, global::System.Windows.Input.MouseEventArgs e)
		{
			if (_bIsSlidingRadiusEdge)
			{

				global::System.Windows.Point ptCurrMousepos = e.GetPosition(fullImageCanvas);

				//1. project mouse position on radial line
				// 2. move the radius edge along that projection

				if (ViewModel.AspectRatio != 0)
				{
					double dCurrHeight = 0, dCurrWidth = 0, dPtRadius = 0;
					// For an ellipse, both half-axes are scaled so that the rotated ellipse passes
					// through the pointer.
					GetNewEllipseDims(ptCurrMousepos, ref dCurrWidth, ref dCurrHeight, ref dPtRadius);

					// For positive ratios the width axis carries Radius, and for negative ratios
					// the height axis does, matching UpdateMaskEllipse. Example: a new half-width
					// of 150 with _ellipseDim 1000 and _scalex 0.5 gives Radius 0.3, which
					// UpdateMaskEllipse draws 300 px wide.
					if (ViewModel.AspectRatio > 0)
					{
						ViewModel.Radius = (float)(dCurrWidth / (_ellipseDim * _scalex));
					}
					else if (ViewModel.AspectRatio < 0)
					{
						ViewModel.Radius = (float)(dCurrHeight / (_ellipseDim * _scaley));
					}
				}
				else
				{
					// For a circle, the pointer's distance from the centre is the half-width, so
					// it becomes Radius directly.
					global::System.Windows.Vector vDiff = ptCurrMousepos - _imagePosition;

					ViewModel.Radius = (float)(vDiff.Length / (_ellipseDim * _scalex));
				}
				_initialMousePosition = ptCurrMousepos;
			}
			else if (!IsSliding())
			{
				// Hover branch: the angle from the horizontal ray through the centre is folded
				// into 0 to 360 and split into sectors about 45 degrees wide. Each sector maps to
				// the matching two-way resize cursor, and opposite sectors share a cursor.
				global::System.Windows.Point ptCurrMousepos = e.GetPosition(fullImageCanvas);

				global::System.Windows.Vector pt1offset = ptCurrMousepos - _imagePosition;

				double multipleAngleExpirement = global::System.Windows.Vector.AngleBetween(pt1offset, new global::System.Windows.Point(_dims.Width, _imagePosition.Y) - _imagePosition);
				if (multipleAngleExpirement < 0)
					multipleAngleExpirement = 360 + multipleAngleExpirement;

				global::System.Windows.Input.Cursor visCursor = global::System.Windows.Input.Cursors.SizeNS;
				if (multipleAngleExpirement < 22.5)
					visCursor = global::System.Windows.Input.Cursors.SizeWE;
				else if (multipleAngleExpirement < 67.5)
					visCursor = global::System.Windows.Input.Cursors.SizeNESW;
				else if (multipleAngleExpirement < 112.5)
					visCursor = global::System.Windows.Input.Cursors.SizeNS;
				else if (multipleAngleExpirement < 157.5)
					visCursor = global::System.Windows.Input.Cursors.SizeNWSE;
				else if (multipleAngleExpirement < 202.5)
					visCursor = global::System.Windows.Input.Cursors.SizeWE;
				else if (multipleAngleExpirement < 247.5)
					visCursor = global::System.Windows.Input.Cursors.SizeNESW;
				else if (multipleAngleExpirement < 292.5)
					visCursor = global::System.Windows.Input.Cursors.SizeNS;
				else if (multipleAngleExpirement < 337)
					visCursor = global::System.Windows.Input.Cursors.SizeNWSE;
				else
					visCursor = global::System.Windows.Input.Cursors.SizeWE;

				// All four edge rings get the same cursor, so the cursor looks the same wherever
				// the edge is hovered.
				radius1.Cursor = visCursor;
				radius2.Cursor = visCursor;
				radius3.Cursor = visCursor;
				radius4.Cursor = visCursor;
			}
		}

		/// <summary>
		/// Starts moving the mask centre. Unlike the other drags, positions here are taken relative
		/// to this control, because the move is converted through the renderer's viewport mapping.
		/// </summary>
		private void radiusContainer_MouseLeftButtonDown(object sender, global::System.Windows.Input.MouseButtonEventArgs e)
		{
			global::System.Windows.FrameworkElement target = (global::System.Windows.FrameworkElement)sender;
			_radiusHitItem = target.InputHitTest(e.GetPosition(target)) as global::System.Windows.FrameworkElement;
			if (_radiusHitItem != null)
			{
				_initialMousePosition = e.GetPosition(this);
				
				global::System.Windows.Input.Mouse.Capture(_radiusHitItem);
				_bIsSlidingRadius = true;
				DoDragStarted();
				e.Handled = true;
			}
		}

		private void radiusContainer_MouseLeftButtonUp(object sender, global::System.Windows.Input.MouseButtonEventArgs e)
		{
			if (_bIsSlidingRadius)
			{
				_bIsSlidingRadius = false;
				_radiusHitItem.ReleaseMouseCapture();
				DoDragCompleted();
			}
		}

		/// <summary>
		/// Moves Position by the model-space distance the pointer travelled since the last event.
		/// Using step-by-step deltas keeps the grab point fixed on the mask.
		/// </summary>
		private void radiusContainer_MouseMove(object sender, global::System.Windows.Input.MouseEventArgs e)
		{
			if (_bIsSlidingRadius)
			{

				global::System.Windows.Point currMousepos = e.GetPosition(this);

				// Both points are taken into viewport space and then through ToModelCoordinates,
				// so the difference is in the same units as Position.
				global::System.Windows.Point vpPos = currMousepos.TransToViewport(_vpRect);
				global::System.Windows.Point vpPosInit = _initialMousePosition.TransToViewport(_vpRect);

				System.Windows.Vector relImageCoord = _renderer.ToModelCoordinates(vpPos) - _renderer.ToModelCoordinates(vpPosInit);

				ViewModel.Position = new global::System.Windows.Point(ViewModel.Position.X + relImageCoord.X, ViewModel.Position.Y + relImageCoord.Y);
				
				// The current point becomes the base for the next step; without this, each move
				// would add the whole drag distance again.
				_initialMousePosition = currMousepos;
				
				e.Handled = true;
			}
		}

		private global::System.Windows.FrameworkElement _falloffHitItem = null;
		private global::System.Windows.FrameworkElement _radiusEdgeHitItem = null;
		private global::System.Windows.FrameworkElement _rotationHitItem = null;
		private global::System.Windows.FrameworkElement _ratioHitItem = null;
		/// <summary>
		/// State for each handle drag. Each flag is set on mouse down after the capture, and
		/// cleared on mouse up before the capture is released.
		/// </summary>
		private bool _bIsSlidingFalloffSize = false;
		private bool _bIsSlidingRadiusEdge = false;
		private bool _bIsRotating = false;
		private bool _bIsSlidingRatio = false;

		/// <summary>
		/// Starts one of three mask drags, checked in this order: pan mode, offset mode, or falloff
		/// resizing. Pan raises no DragStarted and doesn't mark the event handled.
		/// </summary>
		private void MaskContainer_MouseLeftButtonDown(object sender, global::System.Windows.Input.MouseButtonEventArgs e)
		{
			global::System.Windows.FrameworkElement target = (global::System.Windows.FrameworkElement)sender;
			_falloffHitItem = target.InputHitTest(e.GetPosition(target)) as global::System.Windows.FrameworkElement;
			if (_falloffHitItem != null)
			{
				if (global::Alsarel.UI.Common.Behaviors.Utilities.InPanMode(true))
				{
					_bIsPanning = true;
					global::System.Windows.Input.Mouse.Capture(_falloffHitItem);
				}
				else if (global::Alsarel.UI.Common.Behaviors.Utilities.IsOffsetMode(true))
				{
					_bIsOffsetting = true;
					_initialMousePosition = e.GetPosition(fullImageCanvas);
					global::System.Windows.Input.Mouse.Capture(_falloffHitItem);
					DoDragStarted();
				}
				else
				{
					global::System.Windows.Input.Mouse.Capture(_falloffHitItem);
					_bIsSlidingFalloffSize = true;
					DoDragStarted();
					_initialMousePosition = e.GetPosition(fullImageCanvas);

					// Falloff is set on mouse down itself, so a click without moving already snaps
					// the ring to the pointer.
					double dDiff = 0;
					if (ViewModel.AspectRatio < 0 || ViewModel.AspectRatio > 0)
					{
						double dContainerHeight = 0, dContainerWidth = 0, dPtRadius = 0;
						GetNewEllipseDims(_initialMousePosition, ref dContainerWidth, ref dContainerHeight, ref dPtRadius);

						global::System.Windows.Vector pt1offset = _initialMousePosition - _imagePosition;
						// For an ellipse, the falloff is the pointer's distance beyond the ellipse
						// edge along the same ray, in image units divided by _ellipseDim and
						// _falloffScale.
						dDiff = pt1offset.Length - dPtRadius;

						ViewModel.Falloff = (float)dDiff / (float)(_ellipseDim * _falloffScale);
					}
					else
					{
						// For a circle: the pointer is at distance 150, radius1.Width is 200,
						// _ellipseDim is 1000 and _falloffScale is 0.5. That gives dDiff 100 and
						// Falloff 0.1, which UpdateMaskEllipse draws as a ring 300 px wide, so its
						// edge sits under the pointer.
						dDiff = global::System.Math.Abs((_initialMousePosition - _imagePosition).Length * 2 - radius1.Width);
						// Fall off definition of "((Outer Edge + Inner Edge) / Longest Dimension) * .5"
						ViewModel.Falloff = (float)dDiff / (float)(2 * _ellipseDim * _falloffScale);
					}
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Ends whichever mask drag is active. Pan ends without DragCompleted, which pairs with the
		/// missing DragStarted on mouse down.
		/// </summary>
		private void MaskContainer_MouseLeftButtonUp(object sender, global::System.Windows.Input.MouseButtonEventArgs e)
		{
			if (_bIsSlidingFalloffSize)
			{
				_bIsSlidingFalloffSize = false;
				_falloffHitItem.ReleaseMouseCapture();
				DoDragCompleted();
			}
			else if (_bIsPanning)
			{
				_bIsPanning = false;
				_falloffHitItem.ReleaseMouseCapture();
			}
			else if (_bIsOffsetting)
			{
				_bIsOffsetting = false;
				_falloffHitItem.ReleaseMouseCapture();
				DoDragCompleted();
			}
		}

		/// <summary>
		/// Handles a move for the active mask drag. The pan and offset branches also require their
		/// mode check to pass, given whether the left button is still down.
		/// </summary>
		private void MaskContainer_MouseMove(object sender, global::System.Windows.Input.MouseEventArgs e)
		{
			if (_bIsSlidingFalloffSize)
			{
				global::System.Windows.Point ptMousePos = e.GetPosition(fullImageCanvas);

				if (ViewModel.AspectRatio != 0)
				{
					double dHeight = 0, dWidth = 0, dPtRadius = 0;
					GetNewEllipseDims(ptMousePos, ref dWidth, ref dHeight, ref dPtRadius);

					global::System.Windows.Vector vDiff = ptMousePos - _imagePosition;
					// The same edge-distance formula as on mouse down, so the ring follows the
					// pointer continuously.
					double dDiff = vDiff.Length - dPtRadius;

					ViewModel.Falloff = (float)dDiff / (float)(_ellipseDim * _falloffScale);
				}
				else
				{
					global::System.Windows.Vector vDiff = ptMousePos - _imagePosition;
					double diff = global::System.Math.Abs((vDiff).Length * 2 - radius1.Width);
					// Fall off definition of "((Outer Edge + Inner Edge) / Longest Dimension) * .5"
					ViewModel.Falloff = (float)diff / (float)(2 * _ellipseDim * _falloffScale);
				}

				// Only the hover and offset logic read the previous point; it is updated here to
				// stay current if the mode changes.
				_initialMousePosition = ptMousePos;
			}
			else if (_bIsPanning && global::Alsarel.UI.Common.Behaviors.Utilities.InPanMode(e.MouseDevice.LeftButton == global::System.Windows.Input.MouseButtonState.Pressed))
			{
				// Pan uses coordinates relative to this control. The picture view model receives
				// them divided by the image size.
				global::System.Windows.Point mousePos = e.GetPosition(this);

				_renderer.MousePan(mousePos.X, mousePos.Y);

				if (_pvm != null && _pvm.ShowingFullscreen)
				{
					_pvm.MousePan(mousePos.X / _imgSize.Width, mousePos.Y / _imgSize.Height);
				}

				// After panning, the viewport has changed, so the scales, canvas placement and
				// mask are recomputed.
				UpdateViewport();
				UpdatePictureSettings();
			}
			else if (_bIsOffsetting && global::Alsarel.UI.Common.Behaviors.Utilities.IsOffsetMode(e.MouseDevice.LeftButton == global::System.Windows.Input.MouseButtonState.Pressed))
			{
				// The pointer delta is rotated back by the mask rotation, so the offset moves
				// along the mask's own axes whatever angle it is drawn at.
				global::System.Windows.Point ptMousePos = e.GetPosition(fullImageCanvas);

				// Calculate the rotated pt2 in the image basis
				global::System.Windows.Vector vRotatedDiff = CalcRotatedDiff(ptMousePos.ViewportToImage(_scalex, _scaley), _initialMousePosition.ViewportToImage(_scalex, _scaley), _imagePosition.ViewportToImage(_scalex, _scaley));

				// Convert that rotated pt in the image basis to a fallofset
				global::System.Windows.Point relImageCoord = new global::System.Windows.Point(vRotatedDiff.X, vRotatedDiff.Y).ImageToModel(new global::System.Windows.Size(ViewModel.Falloff * _ellipseDim, ViewModel.Falloff * _ellipseDim));

				// The offset is stored as a fraction of Falloff times _ellipseDim, matching how
				// UpdateMaskEllipse multiplies FalloffX and FalloffY back when placing the falloff
				// container.
				ViewModel.FalloffOffset = new global::System.Windows.Point(ViewModel.FalloffX + relImageCoord.X, ViewModel.FalloffY + relImageCoord.Y);


				_initialMousePosition = ptMousePos;
				
				e.Handled = true;
			}
		}

		/// <summary>
		/// Zoom forwards the wheel delta at the pointer position to the renderer (when there is
		/// one) and to a fullscreen picture view model, then relays out the mask for the new
		/// viewport.
		/// </summary>
		private void MaskContainer_MouseWheel(object sender, global::System.Windows.Input.MouseWheelEventArgs e)
		{
			global::System.Windows.Point mousePos = e.GetPosition(this);
			if (_renderer != null)
				_renderer.MouseWheel(mousePos.X, mousePos.Y, 0, e.Delta);

			if (_pvm != null && _pvm.ShowingFullscreen)
			{
				_pvm.MouseWheel(mousePos.X / _imgSize.Width, mousePos.Y / _imgSize.Height, e.Delta);
			}

			UpdateViewport();
			UpdatePictureSettings();
		}

		/// <summary>
		/// Starts a rotation drag from the rotation handle, once the hit test finds an element
		/// under the click.
		/// </summary>
		private void rotationHandle_MouseLeftButtonDown(object sender, global::System.Windows.Input.MouseButtonEventArgs e)
		{
			global::System.Windows.FrameworkElement target = (global::System.Windows.FrameworkElement)sender;
			_rotationHitItem = target.InputHitTest(e.GetPosition(target)) as global::System.Windows.FrameworkElement;
			if (_rotationHitItem != null)
			{
				global::System.Windows.Input.Mouse.Capture(_rotationHitItem);
				_bIsRotating = true;
				DoDragStarted();
				e.Handled = true;
			}
		}

		private void rotationHandle_MouseLeftButtonUp(object sender, global::System.Windows.Input.MouseButtonEventArgs e)
		{
			if (_bIsRotating)
			{
				_bIsRotating = false;
				_rotationHitItem.ReleaseMouseCapture();
				DoDragCompleted();
			}
		}

		/// <summary>
		/// Rotation follows the pointer's absolute angle around the centre, not a delta, so the
		/// handle snaps to the pointer direction.
		/// </summary>
		private void rotationHandle_MouseMove(object sender, global::System.Windows.Input.MouseEventArgs e)
		{
			if (_bIsRotating)
			{
				global::System.Windows.Point mp = e.GetPosition(fullImageCanvas);
				global::System.Windows.Vector pt1offset = mp - _imagePosition;

				// The angle is measured against the horizontal ray toward the image's right side
				// and folded into 0 to 360.
				double multipleAngleExpirement = global::System.Windows.Vector.AngleBetween(pt1offset, new global::System.Windows.Point(_dims.Width, _imagePosition.Y) - _imagePosition);
				if (multipleAngleExpirement < 0)
					multipleAngleExpirement = 360 + multipleAngleExpirement;

				// The angle is then flipped, so Rotation ends up in the range above 0 up to and
				// including 360, counted in the opposite direction.
				multipleAngleExpirement = 360 - multipleAngleExpirement;
				ViewModel.Rotation = (float)multipleAngleExpirement;
			}
		}

		/// <summary>
		/// Starts an aspect-ratio drag, recording the current radius length as the distance that
		/// maps to a ratio of zero.
		/// </summary>
		private void ratioHandle_MouseLeftButtonDown(object sender, global::System.Windows.Input.MouseButtonEventArgs e)
		{
			global::System.Windows.FrameworkElement target = (global::System.Windows.FrameworkElement)sender;
			_ratioHitItem = target.InputHitTest(e.GetPosition(target)) as global::System.Windows.FrameworkElement;
			if (_ratioHitItem != null)
			{
				// Example: Radius 0.25 with _ellipseDim 1000 gives a step of 250.
				_ratioStep = ViewModel.Radius * _ellipseDim;

				global::System.Windows.Input.Mouse.Capture(_ratioHitItem);
				_bIsSlidingRatio = true;
				DoDragStarted();
				e.Handled = true;
			}
		}

		private void ratioHandle_MouseLeftButtonUp(object sender, global::System.Windows.Input.MouseButtonEventArgs e)
		{
			if (_bIsSlidingRatio)
			{
				_bIsSlidingRatio = false;
				_ratioHitItem.ReleaseMouseCapture();
				DoDragCompleted();
			}
		}

		/// <summary>
		/// Sets AspectRatio from the pointer's distance to the centre, both taken through
		/// ViewportToImage with the current scales.
		/// </summary>
		private void ratioHandle_MouseMove(object sender, global::System.Windows.Input.MouseEventArgs e)
		{
			if (_bIsSlidingRatio)
			{
				global::System.Windows.Point ptMousePos = e.GetPosition(fullImageCanvas);

				global::System.Windows.Vector pt1offset = ptMousePos.ViewportToImage(_scalex, _scaley) - _imagePosition.ViewportToImage(_scalex, _scaley);

				// With a step of 250: a distance of 125 gives 0.5, 250 gives 0, and 500 gives -1.
				// Moving closer flattens the height, and moving farther shrinks the width relative
				// to the height.
				ViewModel.AspectRatio = (float)(-(pt1offset.Length / _ratioStep - 1));

				e.Handled = true;
			}
		}

		/// <summary>
		/// Refreshes the viewport geometry from the renderer, when one is set, and then rebuilds
		/// the scale, the matrix and the canvas placement, in that order; the matrix needs the
		/// scales.
		/// </summary>
		private void UpdateViewport()
		{
			if (this._renderer != null)
			{
                this.GetImageInfo();

				Width = _vpRect.Width;
				Height = _vpRect.Height;
			}

			CalcScale();
			CalcTransform();
			PositionFullImageCanvas();
		}

		/// <summary>
		/// Sizes fullImageCanvas to the scaled image and shifts it so the viewport's top-left
		/// corner lands at this control's origin.
		/// </summary>
		private void PositionFullImageCanvas()
		{
			fullImageCanvas.Width = _imgSize.Width * _scalex;
			fullImageCanvas.Height = _imgSize.Height * _scaley;

			// Example: an image 1000 wide at scale 0.5, with the viewport starting at image x 200,
			// maps to 350. The canvas is then placed at Left -350.
			global::System.Windows.Point topLeft = _transMat.Transform(_vpTopLeft.ModelToImage(_imgSize));
			global::System.Windows.Point botRight = _transMat.Transform(_vpBottomRight.ModelToImage(_imgSize));

			fullImageCanvas.SetValue(global::System.Windows.Controls.Canvas.LeftProperty, -topLeft.X);
			fullImageCanvas.SetValue(global::System.Windows.Controls.Canvas.TopProperty, -topLeft.Y);
		}

		/// <summary>
		/// Builds a matrix that scales image units about the image centre. Example: for width 1000
		/// and _scalex 0.5, x 0 maps to 250 and x 1000 maps to 750.
		/// </summary>
		private void CalcTransform()
		{
			_transMat = global::System.Windows.Media.Matrix.Identity;
			
			// Matrix.Translate and Scale append to the matrix, so the steps apply in the order
			// written: centre at the origin, scale, move back.
			_transMat.Translate(-(_imgSize.Width * 0.5), -(_imgSize.Height * 0.5));
			_transMat.Scale(_scalex, _scaley);
			_transMat.Translate((_imgSize.Width * 0.5), (_imgSize.Height * 0.5));
		}

		/// <summary>
		/// Derives pixels per image unit from how many image units the viewport spans.
		/// </summary>
		private void CalcScale()
		{
			global::System.Windows.Point topLeft = _vpTopLeft.ModelToImage(_imgSize);
			global::System.Windows.Point botRight = _vpBottomRight.ModelToImage(_imgSize);

			// Example: a viewport 500 px wide that covers image x 0 to 1000 gives _scalex 0.5.
			_scalex = (_vpRect.Width) / (botRight.X - topLeft.X);
			_scaley = (_vpRect.Height) / (botRight.Y - topLeft.Y);
		}

		/// <summary>
		/// Redraws the mask for the current image size, then recomputes the centre used by drags.
		/// The order matters only for drags, because the mask itself is placed from PositionX and
		/// PositionY.
		/// </summary>
		private void UpdatePictureSettings()
		{
			_dims = _imgSize;
			// The shorter side is the base length, so Radius 0.5 spans that whole side, since the
			// displayed width is twice the radius.
			_ellipseDim = System.Math.Min(_dims.Width, _dims.Height);

			UpdateMaskEllipse();

			_imagePosition = _transMat.Transform(ViewModel.Position.ModelToImage(_imgSize));
		}

		/// <summary>
		/// Sizes and places every mask element from the view model: radius rings, falloff rings,
		/// rotation, centre grabber, rotation bar and ratio handle.
		/// </summary>
		private void UpdateMaskEllipse()
		{
			double dRadiusHeight = 0, dRadiusWidth = 0;

			// Falloff is doubled because it grows each side of the ring. Example: Falloff 0.1 with
			// _ellipseDim 1000 gives 200 image units.
			double falloffSize = ViewModel.Falloff * 2 * _ellipseDim;
			double falloffWidth, falloffHeight;

			// dRadius is a diameter in _ellipseDim units. Example: Radius 0.25 with AspectRatio
			// 0.5 and _ellipseDim 1000 gives a width of 500 and a height of 250.
			double dRadius = ViewModel.Radius * 2.0;
			if (ViewModel.AspectRatio > 0)
			{
				dRadiusWidth = dRadius * _ellipseDim;
				dRadiusHeight = (1.0f - ViewModel.AspectRatio) * dRadiusWidth;
			}
			else if (ViewModel.AspectRatio < 0)
			{
				dRadiusHeight = dRadius * _ellipseDim;
				// For negative ratios the height carries Radius. Example: AspectRatio -0.5 makes
				// the width 0.5 times the height.
				dRadiusWidth = System.Math.Abs(-1 - ViewModel.AspectRatio) * dRadiusHeight;
			}
			else
			{
				dRadiusWidth = dRadiusHeight = dRadius * _ellipseDim;
			}



			// One scale is used for both falloff sizes, so the falloff ring is drawn with uniform
			// thickness even when _scalex and _scaley differ.
			_falloffScale = _dims.Height > _dims.Width ? _scalex : _scaley;
			falloffWidth = falloffSize * _falloffScale;
			falloffHeight = falloffSize * _falloffScale;

			// we want to scale our ellipse dimensions for display.
			dRadiusWidth *= _scalex;
			dRadiusHeight *= _scaley;

			//main rect
			radius1.Width = dRadiusWidth;
			radius1.Height = dRadiusHeight;

			//back rect
			radiusBack.Width = dRadiusWidth;
			radiusBack.Height = dRadiusHeight;


			//second rect_inner
			radius2.Width = System.Math.Max(0, (dRadiusWidth - 2));
			radius2.Height = System.Math.Max(0, (dRadiusHeight - 2));


			//third rect
			radius3.Width = System.Math.Max(0, (dRadiusWidth - 4));
			radius3.Height = System.Math.Max(0, (dRadiusHeight - 4));


			//fourth rect
			radius4.Width = System.Math.Max(0, (dRadiusWidth - 2));
			radius4.Height = System.Math.Max(0, (dRadiusHeight - 2));


			// Each falloff ring is the radius ellipse plus the falloff thickness, in display
			// pixels.
			falloff1.Width = radius1.Width + falloffWidth;
			falloff1.Height = radius1.Height + falloffHeight;

			falloff2.Width = radius1.Width + falloffWidth;
			falloff2.Height = radius1.Height + falloffHeight;

			// The offset is a fraction of the falloff size, so a zero Falloff collapses the offset
			// to zero, whatever FalloffX and FalloffY hold.
			double falloffOffsetX = ViewModel.FalloffX * ViewModel.Falloff * _ellipseDim * _scalex;
			double falloffOffsetY = ViewModel.FalloffY * ViewModel.Falloff * _ellipseDim * _scaley;
			// Shifting by half the extra size centres the larger falloff ellipse on the radius
			// ellipse before the offset is added.
			falloffContainer.SetValue(global::System.Windows.Controls.Canvas.LeftProperty, -falloffWidth / 2 + falloffOffsetX);
			falloffContainer.SetValue(global::System.Windows.Controls.Canvas.TopProperty, -falloffHeight / 2 + falloffOffsetY);

			// The grabber counter-rotates, so it stays upright while the mask turns.
			MaskTransform.Angle = ViewModel.Rotation;
			GrabberTransform.Angle = -ViewModel.Rotation;

			// The centre comes from PositionX and PositionY in image units, then through the same
			// matrix as the canvas, so the mask stays aligned after pan and zoom.
			global::System.Windows.Point rectCenter = _transMat.Transform(new global::System.Windows.Point(ViewModel.PositionX * _dims.Width, ViewModel.PositionY * _dims.Height));
			// The container is positioned by its top-left corner, so half the ellipse size is
			// subtracted to centre it on the point.
			MaskContainer.SetValue(global::System.Windows.Controls.Canvas.LeftProperty, rectCenter.X - (radius1.Width / 2));
			MaskContainer.SetValue(global::System.Windows.Controls.Canvas.TopProperty, rectCenter.Y - (radius1.Height / 2));

			centerGrabber.SetValue(global::System.Windows.Controls.Canvas.LeftProperty, (radius1.Width / 2) - 10);
			centerGrabber.SetValue(global::System.Windows.Controls.Canvas.TopProperty, (radius1.Height / 2) - 10);

			rotationHandle.SetValue(global::System.Windows.Controls.Canvas.LeftProperty, (radius1.Width / 2) + 7);
			rotationHandle.SetValue(global::System.Windows.Controls.Canvas.TopProperty, (radius1.Height / 2));
			// The rotation bars never get shorter than 50, even for very small ellipses.
			rotationBar0.X2 = rotationBar1.X2 = rotationBar2.X2 = System.Math.Max(50, (radius1.Width / 2) - 7);

			ratioContainer.SetValue(global::System.Windows.Controls.Canvas.LeftProperty, (radius1.Width / 2) - 5);
			// Example: a height of 30 gives a Top of -10; a height of 46 gives -2, which Min
			// raises to -3 away from zero.
			if (radius1.Height < 50)
			{
				ratioContainer.SetValue(global::System.Windows.Controls.Canvas.TopProperty, System.Math.Min((radius1.Height - 50) / 2, -3));
			}
			else
			{
				ratioContainer.SetValue(global::System.Windows.Controls.Canvas.TopProperty, -3.0);
			}
		}

		/// <summary>
		/// Returns the vector from p2 to p1 after undoing the mask rotation about center, which
		/// expresses a pointer step along the mask's own axes.
		/// </summary>
		private global::System.Windows.Vector CalcRotatedDiff(global::System.Windows.Point p1, global::System.Windows.Point p2, global::System.Windows.Point center)
		{
			// Calculate the rotated points, rotated in the opposite direction as the mask.
			global::System.Windows.Media.Matrix m = global::System.Windows.Media.Matrix.Identity;
			
			// Translating by center does not change a difference of two points; only the rotation
			// affects the result.
			m.Translate(-center.X, -center.Y);                
			m.Rotate(-ViewModel.Rotation);
			
			global::System.Windows.Point finalP1 = m.Transform(p1);
			global::System.Windows.Point finalP2 = m.Transform(p2);

			return finalP1 - finalP2;
		}

		/* Given an origin and a radial line, calculate the location of the line where it intersects the ellipse defined by a(a^2+b^2=1)
        */
		private global::System.Windows.Point CalcIntersectionPoint(global::System.Windows.Point c, double a, double b, global::System.Windows.Point tpt)
		{
			// convert the point to the rotated basis
			global::System.Windows.Media.Matrix translate = global::System.Windows.Media.Matrix.Identity;
			// The point is moved into the ellipse's unrotated frame, with the centre c at the
			// origin.
			translate.Translate(-c.X, -c.Y);
			translate.Rotate(-ViewModel.Rotation);
			
			global::System.Windows.Point pt = translate.Transform(tpt);

			// Scaling pt by ab over sqrt(a²y² + b²x²) lands on x²/a² + y²/b² = 1. A point exactly
			// at the centre gives a zero denominator and a NaN result.
			double numerator = (a * b);
			double denominator = global::System.Math.Sqrt((a * a) * (pt.Y * pt.Y) + (b * b) * (pt.X * pt.X));

			global::System.Windows.Point result = new global::System.Windows.Point();

			result.X = pt.X * (numerator / denominator);
			result.Y = pt.Y * (numerator / denominator);

			translate = global::System.Windows.Media.Matrix.Identity;
			translate.Translate(c.X, c.Y);

			// Only the translation is undone, so the point is correct in distance from c but not
			// in direction; GetNewEllipseDims uses only that distance.
			return translate.Transform(result);
		}

		/* Given a mouse position, recalculate the height and width of the ellipse so that it intersects the mouse position
        */
		private void GetNewEllipseDims(global::System.Windows.Point mousePos, ref double newWidth, ref double newHeight, ref double ptRadius)
		{
			// w and h are the current displayed half-axes; newWidth and newHeight come back as
			// half-axes too.
			double w = radius1.Width / 2, h = radius1.Height / 2;

			// ptRadius is the distance from the centre to the ellipse edge along the pointer's
			// ray.
			global::System.Windows.Point pt = CalcIntersectionPoint(_imagePosition, w, h, mousePos);

			global::System.Windows.Vector vDiff = pt - _imagePosition;
			ptRadius = vDiff.Length;

			// Scaling both half-axes by distance over ptRadius keeps the ellipse's shape and moves
			// its edge onto the pointer. Example: w 100, h 50 and pointer 150 along the width axis
			// give 150 and 75.
			double dWidthAspectRatio = w / vDiff.Length;
			double dHeightAspectRatio = h / vDiff.Length;

			vDiff = mousePos - _imagePosition;
			newWidth = vDiff.Length * dWidthAspectRatio;
			newHeight = vDiff.Length * dHeightAspectRatio;
		}

		/* Given a vector and an edge position, determine what the new aspect ratio should be
        */
		private double GetPointAspectRatio(global::System.Windows.Vector ptDiff, global::System.Windows.Point edgePos)
		{
			// Rotates edgePos about the image centre by the mask rotation, then converts it to
			// viewport space to compare against ptDiff.
			global::System.Windows.Media.Matrix m = global::System.Windows.Media.Matrix.Identity;
			
			// Calc position of the mouse in our mask's rotated tx
			m.Translate(-(_imgSize.Width * 0.5), -(_imgSize.Height * 0.5));			
			m.Rotate(ViewModel.Rotation);
			m.Translate((_imgSize.Width * 0.5), (_imgSize.Height * 0.5));


			edgePos = m.Transform(edgePos);


			edgePos = edgePos.ImageToViewport(_scalex, _scaley);

			// The angle is folded into 0 to 90, so opposite and mirrored directions give the same
			// result.
			double angleBetweenVectors = global::System.Windows.Vector.AngleBetween(ptDiff, edgePos - _imagePosition);
			if (angleBetweenVectors < 0)
				angleBetweenVectors = 360 + angleBetweenVectors;

			if (angleBetweenVectors >= 90)
			{
				if (angleBetweenVectors < 180)
					angleBetweenVectors = 180 - angleBetweenVectors;
				else if (angleBetweenVectors < 270)
					angleBetweenVectors = angleBetweenVectors - 180;
				else
					angleBetweenVectors = 360 - angleBetweenVectors;
			}

			// The result scales linearly with the angle. Example: AspectRatio 0.5 at 45 degrees
			// gives 0.25; 135 degrees also folds to 45 and gives 0.25.
			double dStep = (1 - System.Math.Abs(ViewModel.AspectRatio)) / 90.0;
			double result = dStep * angleBetweenVectors;

			return result;
		}

        /// <summary>
        /// Null-tolerant subscribe; the ViewModel setter relies on this when it is given null or a
        /// value that doesn't raise change notifications.
        /// </summary>
        private void SetupListener(System.ComponentModel.INotifyPropertyChanged notifyPropertyChanged)
        {
            if (null != notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged += ViewModel_PropertyChanged;
            }

        }

        /// <summary>
        /// Null-tolerant unsubscribe, used by the ViewModel setter and by HideOverlay.
        /// </summary>
        private void RemoveListener(System.ComponentModel.INotifyPropertyChanged notifyPropertyChanged)
        {
            if (null != notifyPropertyChanged)
            {
                notifyPropertyChanged.PropertyChanged -= ViewModel_PropertyChanged;
            }
        }

		/// <summary>
		/// Reports whether the falloff-size, centre, radius-edge or ratio drag is running;
		/// radiusEdge_MouseMove changes the hover cursor only when this is false.
		/// </summary>
		private bool IsSliding()
		{
			return _bIsSlidingFalloffSize || _bIsSlidingRadius || _bIsSlidingRadiusEdge || _bIsSlidingRatio;
		}

		/// <summary>
		/// The finalizer path only marks the object disposed.
		/// </summary>
		~RadialOverlayView()
		{
			Dispose(false);
		}

		/// <summary>
		/// Disposes managed state and suppresses finalization, so the finalizer does not run
		/// afterwards.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Guarded by _disposed, so repeated calls do nothing. With disposing true, setting
		/// ViewModel to null unsubscribes from the radial data and clears DataContext.
		/// </summary>
		public virtual void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}
			if (disposing)
			{
				ViewModel = null;
			}
			_disposed = true;
		}
	}
}
