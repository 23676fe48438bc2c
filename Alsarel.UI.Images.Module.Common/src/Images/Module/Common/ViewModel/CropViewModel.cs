/*
 * Edits a picture's crop, kept as two corners in fractions 0 to 1 of the picture as shown after
 * its orientation. Every change goes through SetCrop. SetCrop stores the corners, derives the
 * crop's pixel size from PictureSize, and has UpdateView map the corners into view units through
 * ImageRect. Input from the view (UpdateCropRect, DragEdge) arrives in view units and is divided
 * back by ImageRect. _aspect and _constrainCropAspect are shared by DragEdge, SetCropAspect and
 * the ConstrainCropAspect setter. ViewDim must be set before view units mean anything: with a zero
 * size, ImageRect is empty, so drags are ignored and ToPicture returns the origin.
 */
#region Namespaces

using System;
using System.Windows;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Controls;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;

#endregion //Namespaces

namespace Alsarel.UI.Images.Module.Common.ViewModel
{
    /// <summary>
    /// The crop of the picture being cropped. The crop is kept as fractions of the picture as it is
    /// shown (turned by its orientation), which is how the view parameters hold it; the view gets
    /// it in its own units, with the picture fitted into the view's size.
    /// </summary>
    public class CropViewModel : ViewModelBase, ICropViewModel
    {
        /// <summary>
        /// Picture sizes come from this picture; without one, PictureSize uses 1 x 1.
        /// </summary>
        private IPicture _currentPicture;
        private double _rotation;
        private double _cropWidth;
        private double _cropHeight;
        private Size _viewCropSize;
        private Point _viewTopLeft;
        private Point _viewBottomRight;
        private Point _viewDim;
        private bool _constrainCropAspect;
        private AspectType _cropAspectType = AspectType.Original;
        /// <summary>
        /// The corners start at the whole picture, (0,0) to (1,1), the same crop IsAsShot tests
        /// for.
        /// </summary>
        private Point _orientedTopLeft = new Point(0, 0);
        private Point _orientedBottomRight = new Point(1, 1);
        /// <summary>
        /// Width over height in picture pixels, used only while the aspect is constrained.
        /// </summary>
        private double _aspect = 1;

        public CropViewModel(IEventAggregator eventAggr, IRegionManager regMgr, ICropView view)
            : base(eventAggr, regMgr)
        {
            View = view;
            // The view holds this view model as well, so both refer to each other from here on.
            View.ViewModel = this;
        }

        #region Properties

        public ICropView View { get; set; }

        public IPicture CurrentPicture
        {
            get { return _currentPicture; }
            set
            {
                if (_currentPicture != value)
                {
                    _currentPicture = value;
                    OnPropertyChanged("CurrentPicture");
                }
            }
        }

        /// <summary>
        /// The straightening angle in degrees; the view parameters hold it with the opposite sign.
        /// </summary>
        public double Rotation
        {
            get { return _rotation; }
            set
            {
                if (_rotation != value)
                {
                    _rotation = value;
                    OnPropertyChanged("Rotation");
                }
            }
        }

        /// <summary>
        /// The crop's width in picture pixels.
        /// </summary>
        public double CropWidth
        {
            get { return _cropWidth; }
            set
            {
                if (_cropWidth != value)
                {
                    _cropWidth = value;
                    OnPropertyChanged("CropWidth");
                }
            }
        }

        public double CropHeight
        {
            get { return _cropHeight; }
            set
            {
                if (_cropHeight != value)
                {
                    _cropHeight = value;
                    OnPropertyChanged("CropHeight");
                }
            }
        }

        public Size ViewCropSize
        {
            get { return _viewCropSize; }
            set
            {
                if (_viewCropSize != value)
                {
                    _viewCropSize = value;
                    OnPropertyChanged("ViewCropSize");
                }
            }
        }

        public Point ViewTopLeft
        {
            get { return _viewTopLeft; }
            set
            {
                if (_viewTopLeft != value)
                {
                    _viewTopLeft = value;
                    OnPropertyChanged("ViewTopLeft");
                }
            }
        }

        public Point ViewBottomRight
        {
            get { return _viewBottomRight; }
            set
            {
                if (_viewBottomRight != value)
                {
                    _viewBottomRight = value;
                    OnPropertyChanged("ViewBottomRight");
                }
            }
        }

        /// <summary>
        /// The view's width and height; the crop is shown again at the new size.
        /// </summary>
        public Point ViewDim
        {
            get { return _viewDim; }
            set
            {
                if (_viewDim != value)
                {
                    _viewDim = value;
                    OnPropertyChanged("ViewDim");
                    // The crop fractions do not change; only their view coordinates are recomputed
                    // for the new size.
                    UpdateView();
                }
            }
        }

        /// <summary>
        /// While on, resizing keeps the crop's aspect as it was when the constraint was turned on.
        /// </summary>
        public bool ConstrainCropAspect
        {
            get { return _constrainCropAspect; }
            set
            {
                if (_constrainCropAspect != value)
                {
                    _constrainCropAspect = value;
                    // The aspect is taken from the crop's pixel size. With a zero height, the
                    // previous _aspect is kept.
                    if (_constrainCropAspect && _cropHeight > 0)
                    {
                        _aspect = _cropWidth / _cropHeight;
                    }
                    OnPropertyChanged("ConstrainCropAspect");
                }
            }
        }

        public AspectType CropAspectType
        {
            get { return _cropAspectType; }
            set
            {
                if (_cropAspectType != value)
                {
                    _cropAspectType = value;
                    OnPropertyChanged("CropAspectType");
                }
            }
        }

        public Point OrientedTopLeft
        {
            get { return _orientedTopLeft; }
            set
            {
                if (_orientedTopLeft != value)
                {
                    _orientedTopLeft = value;
                    OnPropertyChanged("OrientedTopLeft");
                }
            }
        }

        public Point OrientedBottomRight
        {
            get { return _orientedBottomRight; }
            set
            {
                if (_orientedBottomRight != value)
                {
                    _orientedBottomRight = value;
                    OnPropertyChanged("OrientedBottomRight");
                }
            }
        }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Starts from the picture's crop. The overscan is the margin the renderer keeps around the
        /// picture; the crop stays within the picture itself.
        /// </summary>
        public void StartCropping(IPicture picToCrop, Size overScanSize)
        {
            CurrentPicture = picToCrop;
            IViewParameters vp = picToCrop.ViewParameters;
            // The view parameters hold the angle with the opposite sign, so it is negated here.
            Rotation = -vp.cropAng;
            // The stored fractions are used as they are, and the view coordinates follow from the
            // current ViewDim.
            SetCrop(new Point(vp.cropLeft, vp.cropTop), new Point(vp.cropRight, vp.cropBottom));
        }

        /// <summary>
        /// Sets the crop from two corners given in view units.
        /// </summary>
        public void UpdateCropRect(Point tl, Point br)
        {
            Point newTL = ToPicture(tl);
            Point newBR = ToPicture(br);
            // A moved crop keeps its size at the picture's edges.
            Vector size = newBR - newTL;
            // The top-left is kept so that top-left plus size stays inside 0 to 1. For a size of 1
            // or more, the bound becomes 0.
            newTL.X = newTL.X.Clamp(0, 1 - Math.Min(1, size.X));
            newTL.Y = newTL.Y.Clamp(0, 1 - Math.Min(1, size.Y));
            SetCrop(newTL, newTL + size);
        }

        /// <summary>
        /// Moves the dragged edge or corner by diff, in view units. An edge dragged past the
        /// opposite one becomes that edge, which is returned.
        /// </summary>
        public EdgeDragged DragEdge(EdgeDragged _edgeDragged, Point diff)
        {
            Rect image = ImageRect();
            // With no view size, the drag cannot be turned into fractions, so nothing moves.
            if (image.Width <= 0 || image.Height <= 0)
            {
                return _edgeDragged;
            }
            // View pixels become fractions of the shown picture. For example, 40 pixels across a
            // 400-wide image is 0.1.
            double dx = diff.X / image.Width;
            double dy = diff.Y / image.Height;
            Point newTL = _orientedTopLeft;
            Point newBR = _orientedBottomRight;
            // Corners set two of these flags; plain edges set one.
            bool left = _edgeDragged == EdgeDragged.Left || _edgeDragged == EdgeDragged.TopLeftCorner || _edgeDragged == EdgeDragged.BottomLeftCorner;
            bool right = _edgeDragged == EdgeDragged.Right || _edgeDragged == EdgeDragged.TopRightCorner || _edgeDragged == EdgeDragged.BottomRightCorner;
            bool top = _edgeDragged == EdgeDragged.Top || _edgeDragged == EdgeDragged.TopLeftCorner || _edgeDragged == EdgeDragged.TopRightCorner;
            bool bottom = _edgeDragged == EdgeDragged.Bottom || _edgeDragged == EdgeDragged.BottomLeftCorner || _edgeDragged == EdgeDragged.BottomRightCorner;
            // Only the flagged corner coordinates move, each kept within the picture. Edges may
            // still cross, which CheckDragOverlap sorts out below.
            newTL.X = left ? (newTL.X + dx).Clamp(0, 1) : newTL.X;
            newBR.X = right ? (newBR.X + dx).Clamp(0, 1) : newBR.X;
            newTL.Y = top ? (newTL.Y + dy).Clamp(0, 1) : newTL.Y;
            newBR.Y = bottom ? (newBR.Y + dy).Clamp(0, 1) : newBR.Y;

            if (_constrainCropAspect)
            {
                // The height follows the width (or, for a top or bottom edge, the width follows
                // the height), growing away from the fixed edge.
                Size picture = PictureSize();
                if (left || right)
                {
                    // Fraction width to pixels, divided by the aspect, then back to a fraction of
                    // the height. For example, 0.5 of a 4000-wide picture at aspect 1.5 gives 1333
                    // pixels, or 0.444 of 3000.
                    double height = (newBR.X - newTL.X) * picture.Width / _aspect / picture.Height;
                    // Top corners move the top; plain left or right edges and bottom corners move
                    // the bottom.
                    if (top)
                    {
                        newTL.Y = newBR.Y - height;
                    }
                    else
                    {
                        newBR.Y = newTL.Y + height;
                    }
                }
                else
                {
                    // A plain top or bottom edge sets the width from the height and grows to the
                    // right.
                    newBR.X = newTL.X + (newBR.Y - newTL.Y) * picture.Height * _aspect / picture.Width;
                }
                // A constrained crop that would leave the picture rejects the whole step: no
                // change is made, and the same edge is returned.
                if (newTL.Y < 0 || newBR.Y > 1 || newBR.X > 1)
                {
                    return _edgeDragged;
                }
            }

            // The overlap is resolved before storing, so the stored top-left never lies right of
            // or below the bottom-right.
            EdgeDragged edge = CheckDragOverlap(_edgeDragged, ref newTL, ref newBR);
            SetCrop(newTL, newBR);
            return edge;
        }

        /// <summary>
        /// As shot takes the whole picture; a ratio takes the largest crop of that ratio (turned
        /// to the picture's own orientation) around the crop's centre.
        /// </summary>
        public void SetCropAspect(NGCropMode cropMode)
        {
            // Modes not listed leave ratio at 0.
            double ratio = 0;
            switch (cropMode)
            {
                case NGCropMode.AsShot:
                    // The constraint goes off through the property, which raises its change.
                    ConstrainCropAspect = false;
                    CropAspectType = AspectType.Original;
                    SetCrop(new Point(0, 0), new Point(1, 1));
                    return;
                case NGCropMode.Custom:
                    ConstrainCropAspect = false;
                    CropAspectType = AspectType.Custom;
                    return;
                case NGCropMode.ThreeByTwo: ratio = 3.0 / 2; break;
                case NGCropMode.SixteenByNine: ratio = 16.0 / 9; break;
                case NGCropMode.FourByThree: ratio = 4.0 / 3; break;
                case NGCropMode.OneByOne: ratio = 1; break;
                case NGCropMode.FourByFive: ratio = 5.0 / 4; break;
                case NGCropMode.FiveBySeven: ratio = 7.0 / 5; break;
                case NGCropMode.EightHalfByEleven: ratio = 11 / 8.5; break;
                case NGCropMode.SixteenByTen: ratio = 16.0 / 10; break;
            }
            Size picture = PictureSize();
            // Ratios are width over height for a wide picture, so they are inverted for a tall
            // picture.
            if (picture.Width < picture.Height)
            {
                ratio = 1 / ratio;
            }
            Point centre = new Point((_orientedTopLeft.X + _orientedBottomRight.X) / 2, (_orientedTopLeft.Y + _orientedBottomRight.Y) / 2);
            // The widest crop of that ratio, capped at the full width. For example, 16:9 on a 6000
            // x 4000 picture gives min(1, 1.778 x 4000 / 6000) = 1 and a height of 6000 / 1.778 /
            // 4000 = 0.844. A ratio of 1:1 gives a width of 0.667 and a height of 1.
            double width = Math.Min(1, ratio * picture.Height / picture.Width);
            double height = width * picture.Width / ratio / picture.Height;
            // The crop is centred on the old crop's centre and kept within 0 to 1 - size on each
            // axis.
            Point newTL = new Point((centre.X - width / 2).Clamp(0, 1 - width), (centre.Y - height / 2).Clamp(0, 1 - height));
            _aspect = ratio;
            // The field is set directly, because the property setter would replace _aspect with
            // the current crop's aspect. The change is raised by hand on the next line.
            _constrainCropAspect = true;
            OnPropertyChanged("ConstrainCropAspect");
            CropAspectType = AspectType.Custom;
            SetCrop(newTL, new Point(newTL.X + width, newTL.Y + height));
        }

        public void ResetCrop()
        {
            Rotation = 0;
            // The rotation is cleared first, so after the reset IsAsShot holds.
            SetCropAspect(NGCropMode.AsShot);
        }

        /// <summary>
        /// Corners that crossed are swapped, and the dragged edge becomes the one it crossed.
        /// </summary>
        public EdgeDragged CheckDragOverlap(EdgeDragged edgeDragged, ref Point newTL, ref Point newBR)
        {
            // X is checked before Y. A corner dragged across both edges is mirrored twice, for
            // example TopLeftCorner becomes TopRightCorner and then BottomRightCorner.
            if (newTL.X > newBR.X)
            {
                double x = newTL.X;
                newTL.X = newBR.X;
                newBR.X = x;
                edgeDragged = Mirror(edgeDragged, true);
            }
            if (newTL.Y > newBR.Y)
            {
                double y = newTL.Y;
                newTL.Y = newBR.Y;
                newBR.Y = y;
                edgeDragged = Mirror(edgeDragged, false);
            }
            return edgeDragged;
        }

        public bool IsAsShot()
        {
            // Compares exactly, so any crop that differs at all from the whole picture is not as
            // shot.
            return _rotation == 0 && _orientedTopLeft == new Point(0, 0) && _orientedBottomRight == new Point(1, 1);
        }

        #endregion Public Methods

        #region Private Methods

        private void SetCrop(Point tl, Point br)
        {
            // The corners are stored first, because the pixel size and UpdateView below read them.
            OrientedTopLeft = tl;
            OrientedBottomRight = br;
            Size picture = PictureSize();
            // Pixel size, rounded. For example, 0.5 of a 4000-wide shown picture is 2000.
            CropWidth = Math.Round((br.X - tl.X) * picture.Width);
            CropHeight = Math.Round((br.Y - tl.Y) * picture.Height);
            UpdateView();
        }

        private void UpdateView()
        {
            Rect image = ImageRect();
            ViewTopLeft = new Point(image.X + _orientedTopLeft.X * image.Width, image.Y + _orientedTopLeft.Y * image.Height);
            ViewBottomRight = new Point(image.X + _orientedBottomRight.X * image.Width, image.Y + _orientedBottomRight.Y * image.Height);
            // Read back from the properties just set, so the size always matches the two view
            // corners.
            ViewCropSize = new Size(ViewBottomRight.X - ViewTopLeft.X, ViewBottomRight.Y - ViewTopLeft.Y);
        }

        private Point ToPicture(Point viewPoint)
        {
            Rect image = ImageRect();
            if (image.Width <= 0 || image.Height <= 0)
            {
                // With no view size, any point maps to (0,0).
                return new Point();
            }
            return new Point((viewPoint.X - image.X) / image.Width, (viewPoint.Y - image.Y) / image.Height);
        }

        /// <summary>
        /// The picture as shown: its pixels turned by its orientation.
        /// </summary>
        private Size PictureSize()
        {
            // The size falls back to 1 x 1, which keeps every division by the picture size finite.
            if (_currentPicture == null || _currentPicture.OriginalImageSize.m_width == 0 || _currentPicture.OriginalImageSize.m_height == 0)
            {
                return new Size(1, 1);
            }
            NGPictureImageSize size = _currentPicture.OriginalImageSize;
            int orientation = _currentPicture.ViewParameters.orientation;
            // Orientation values 6 and 8 swap width and height; every other value keeps them.
            bool turned = orientation == 6 || orientation == 8;
            return new Size(turned ? size.m_height : size.m_width, turned ? size.m_width : size.m_height);
        }

        /// <summary>
        /// Where the whole picture sits in the view: fitted and centred.
        /// </summary>
        private Rect ImageRect()
        {
            Size picture = PictureSize();
            // The smaller scale fits the whole picture. For example, a 4000 x 2000 picture in an
            // 800 x 600 view gets scale 0.2, so it fills 800 x 400 at (0, 100).
            double scale = Math.Min(_viewDim.X / picture.Width, _viewDim.Y / picture.Height);
            double width = picture.Width * scale;
            double height = picture.Height * scale;
            return new Rect((_viewDim.X - width) / 2, (_viewDim.Y - height) / 2, width, height);
        }

        private static EdgeDragged Mirror(EdgeDragged edge, bool horizontally)
        {
            switch (edge)
            {
                case EdgeDragged.Left: return horizontally ? EdgeDragged.Right : edge;
                case EdgeDragged.Right: return horizontally ? EdgeDragged.Left : edge;
                case EdgeDragged.Top: return horizontally ? edge : EdgeDragged.Bottom;
                case EdgeDragged.Bottom: return horizontally ? edge : EdgeDragged.Top;
                case EdgeDragged.TopLeftCorner: return horizontally ? EdgeDragged.TopRightCorner : EdgeDragged.BottomLeftCorner;
                case EdgeDragged.TopRightCorner: return horizontally ? EdgeDragged.TopLeftCorner : EdgeDragged.BottomRightCorner;
                case EdgeDragged.BottomRightCorner: return horizontally ? EdgeDragged.BottomLeftCorner : EdgeDragged.TopRightCorner;
                // The default arm covers BottomLeftCorner.
                default: return horizontally ? EdgeDragged.BottomRightCorner : EdgeDragged.TopLeftCorner;
            }
        }

        #endregion Private Methods
    }
}
