using System;
using System.Windows;
using Alsarel.UI.Common;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;

namespace Alsarel.UI.Images.Module.Common.ViewModel
{
    /// <summary>
    /// The crop rectangle of the picture being cropped. The Oriented corners are fractions (0 to 1)
    /// of the picture as it is shown, the form the view parameters keep; the View corners are the
    /// same corners in the crop view, whose whole picture measures ViewDim. The crop stays within
    /// the picture (the overscan around it is not cropped into); with ConstrainCropAspect its width
    /// over height stays as SetCropAspect chose.
    /// </summary>
    public class CropViewModel : ViewModelBase, ICropViewModel
    {
        private IPicture _CurrentPicture;
        private double _Rotation;
        private double _CropWidth;
        private double _CropHeight;
        private Size _ViewCropSize;
        private Point _ViewTopLeft;
        private Point _ViewBottomRight;
        private Point _ViewDim = new Point(1, 1);
        private bool _ConstrainCropAspect;
        private AspectType _CropAspectType = AspectType.Original;
        private Point _OrientedTopLeft = new Point(0, 0);
        private Point _OrientedBottomRight = new Point(1, 1);
        private Size _pictureSize = new Size(1, 1);
        private double _aspect;

        public CropViewModel(IEventAggregator eventAggr, IRegionManager regMgr, ICropView view)
            : base(eventAggr, regMgr)
        {
            View = view;
            View.ViewModel = this;
        }

        public ICropView View { get; set; }

        public IPicture CurrentPicture
        {
            get { return _CurrentPicture; }
            set
            {
                if (_CurrentPicture != value)
                {
                    _CurrentPicture = value;
                    OnPropertyChanged("CurrentPicture");
                }
            }
        }

        /// <summary>
        /// The straightening angle in degrees; the view parameters keep it with the opposite sign.
        /// </summary>
        public double Rotation
        {
            get { return _Rotation; }
            set
            {
                if (_Rotation != value)
                {
                    _Rotation = value;
                    OnPropertyChanged("Rotation");
                }
            }
        }

        /// <summary>
        /// The size of the crop in pixels of the picture.
        /// </summary>
        public double CropWidth
        {
            get { return _CropWidth; }
            set
            {
                if (_CropWidth != value)
                {
                    _CropWidth = value;
                    OnPropertyChanged("CropWidth");
                }
            }
        }

        public double CropHeight
        {
            get { return _CropHeight; }
            set
            {
                if (_CropHeight != value)
                {
                    _CropHeight = value;
                    OnPropertyChanged("CropHeight");
                }
            }
        }

        public Size ViewCropSize
        {
            get { return _ViewCropSize; }
            set
            {
                if (_ViewCropSize != value)
                {
                    _ViewCropSize = value;
                    OnPropertyChanged("ViewCropSize");
                }
            }
        }

        public Point ViewTopLeft
        {
            get { return _ViewTopLeft; }
            set
            {
                if (_ViewTopLeft != value)
                {
                    _ViewTopLeft = value;
                    OnPropertyChanged("ViewTopLeft");
                }
            }
        }

        public Point ViewBottomRight
        {
            get { return _ViewBottomRight; }
            set
            {
                if (_ViewBottomRight != value)
                {
                    _ViewBottomRight = value;
                    OnPropertyChanged("ViewBottomRight");
                }
            }
        }

        /// <summary>
        /// The size of the whole picture in the crop view; the view sets it when it is laid out.
        /// </summary>
        public Point ViewDim
        {
            get { return _ViewDim; }
            set
            {
                if (_ViewDim != value)
                {
                    _ViewDim = value;
                    OnPropertyChanged("ViewDim");
                    UpdateSizes();
                }
            }
        }

        public bool ConstrainCropAspect
        {
            get { return _ConstrainCropAspect; }
            set
            {
                if (_ConstrainCropAspect != value)
                {
                    _ConstrainCropAspect = value;
                    OnPropertyChanged("ConstrainCropAspect");
                }
            }
        }

        public AspectType CropAspectType
        {
            get { return _CropAspectType; }
            set
            {
                if (_CropAspectType != value)
                {
                    _CropAspectType = value;
                    OnPropertyChanged("CropAspectType");
                }
            }
        }

        public Point OrientedTopLeft
        {
            get { return _OrientedTopLeft; }
            set
            {
                if (_OrientedTopLeft != value)
                {
                    _OrientedTopLeft = value;
                    OnPropertyChanged("OrientedTopLeft");
                }
            }
        }

        public Point OrientedBottomRight
        {
            get { return _OrientedBottomRight; }
            set
            {
                if (_OrientedBottomRight != value)
                {
                    _OrientedBottomRight = value;
                    OnPropertyChanged("OrientedBottomRight");
                }
            }
        }

        /// <summary>
        /// Starts from the crop the picture has. A crop whose edges enclose nothing is the whole
        /// picture, as the renderer shows it.
        /// </summary>
        public void StartCropping(IPicture picToCrop, Size overScanSize)
        {
            CurrentPicture = picToCrop;
            IViewParameters vp = picToCrop.ViewParameters;

            // Orientations 5 to 8 turn the picture a quarter, so it shows its height as its width.
            NGPictureImageSize size = picToCrop.OriginalImageSize;
            _pictureSize = vp.orientation >= 5 ? new Size(size.m_height, size.m_width) : new Size(size.m_width, size.m_height);
            // Until the view lays itself out, it shows the picture pixel for pixel.
            ViewDim = new Point(_pictureSize.Width, _pictureSize.Height);

            ConstrainCropAspect = false;
            CropAspectType = AspectType.Original;
            Rotation = -vp.cropAng;
            if (vp.cropRight <= vp.cropLeft || vp.cropBottom <= vp.cropTop)
            {
                SetOriented(new Point(0, 0), new Point(1, 1));
            }
            else
            {
                SetOriented(new Point(vp.cropLeft, vp.cropTop), new Point(vp.cropRight, vp.cropBottom));
            }
        }

        /// <summary>
        /// Takes the corners the view has drawn.
        /// </summary>
        public void UpdateCropRect(Point tl, Point br)
        {
            SetOriented(new Point(tl.X / _ViewDim.X, tl.Y / _ViewDim.Y), new Point(br.X / _ViewDim.X, br.Y / _ViewDim.Y));
        }

        /// <summary>
        /// Moves the dragged edge or corner by diff (in view units), or the whole crop for an edge
        /// of no kind. Corners that cross over swap, so the edge dragged can change.
        /// </summary>
        public EdgeDragged DragEdge(EdgeDragged _edgeDragged, Point diff)
        {
            Point tl = _ViewTopLeft;
            Point br = _ViewBottomRight;
            bool left = _edgeDragged == EdgeDragged.Left || _edgeDragged == EdgeDragged.TopLeftCorner || _edgeDragged == EdgeDragged.BottomLeftCorner;
            bool right = _edgeDragged == EdgeDragged.Right || _edgeDragged == EdgeDragged.TopRightCorner || _edgeDragged == EdgeDragged.BottomRightCorner;
            bool top = _edgeDragged == EdgeDragged.Top || _edgeDragged == EdgeDragged.TopLeftCorner || _edgeDragged == EdgeDragged.TopRightCorner;
            bool bottom = _edgeDragged == EdgeDragged.Bottom || _edgeDragged == EdgeDragged.BottomLeftCorner || _edgeDragged == EdgeDragged.BottomRightCorner;

            if (!left && !right && !top && !bottom)
            {
                // The whole crop moves, as far as the picture lets it.
                double dx = Math.Max(-tl.X, Math.Min(diff.X, _ViewDim.X - br.X));
                double dy = Math.Max(-tl.Y, Math.Min(diff.Y, _ViewDim.Y - br.Y));
                UpdateCropRect(new Point(tl.X + dx, tl.Y + dy), new Point(br.X + dx, br.Y + dy));
                return _edgeDragged;
            }

            if (left) tl.X = Clamp(tl.X + diff.X, 0, _ViewDim.X);
            if (right) br.X = Clamp(br.X + diff.X, 0, _ViewDim.X);
            if (top) tl.Y = Clamp(tl.Y + diff.Y, 0, _ViewDim.Y);
            if (bottom) br.Y = Clamp(br.Y + diff.Y, 0, _ViewDim.Y);

            EdgeDragged edge = CheckDragOverlap(_edgeDragged, ref tl, ref br);

            if (_ConstrainCropAspect && _aspect > 0)
            {
                // The height follows the width (or, for the top and bottom edges, the width
                // follows the height), growing away from the edge held still.
                double viewAspect = _aspect * _ViewDim.X / _ViewDim.Y * _pictureSize.Height / _pictureSize.Width;
                if (left || right)
                {
                    double height = (br.X - tl.X) / viewAspect;
                    if (top) tl.Y = br.Y - height; else br.Y = tl.Y + height;
                }
                else
                {
                    double width = (br.Y - tl.Y) * viewAspect;
                    br.X = tl.X + width;
                }
                if (tl.X < 0 || tl.Y < 0 || br.X > _ViewDim.X || br.Y > _ViewDim.Y)
                {
                    // A constrained crop that would leave the picture keeps its last size.
                    return _edgeDragged;
                }
            }

            UpdateCropRect(tl, br);
            return edge;
        }

        /// <summary>
        /// Keeps the crop the chosen shape: the largest crop of that width over height, centred on
        /// the current one, that fits the picture. AsShot is the whole picture; Custom frees the
        /// shape. A ratio takes the crop's own direction, so a portrait crop stays portrait.
        /// </summary>
        public void SetCropAspect(NGCropMode cropMode)
        {
            double ratio;
            switch (cropMode)
            {
                case NGCropMode.AsShot:
                    ConstrainCropAspect = false;
                    CropAspectType = AspectType.Original;
                    SetOriented(new Point(0, 0), new Point(1, 1));
                    return;
                case NGCropMode.Custom:
                    ConstrainCropAspect = false;
                    CropAspectType = AspectType.Custom;
                    return;
                case NGCropMode.ThreeByTwo: ratio = 3.0 / 2.0; break;
                case NGCropMode.SixteenByNine: ratio = 16.0 / 9.0; break;
                case NGCropMode.FourByThree: ratio = 4.0 / 3.0; break;
                case NGCropMode.OneByOne: ratio = 1.0; break;
                case NGCropMode.FourByFive: ratio = 5.0 / 4.0; break;
                case NGCropMode.FiveBySeven: ratio = 7.0 / 5.0; break;
                case NGCropMode.EightHalfByEleven: ratio = 11.0 / 8.5; break;
                default: ratio = 16.0 / 10.0; break;
            }
            if (_CropHeight > _CropWidth)
            {
                ratio = 1 / ratio;
            }

            _aspect = ratio;
            ConstrainCropAspect = true;
            CropAspectType = AspectType.Custom;

            // In pixels: as wide as the current crop, or as high, whichever fits the picture.
            double width = Math.Max(_CropWidth, _CropHeight * ratio);
            double height = width / ratio;
            double scale = Math.Min(1, Math.Min(_pictureSize.Width / width, _pictureSize.Height / height));
            double w = width * scale / _pictureSize.Width;
            double h = height * scale / _pictureSize.Height;
            double cx = Clamp((_OrientedTopLeft.X + _OrientedBottomRight.X) / 2, w / 2, 1 - w / 2);
            double cy = Clamp((_OrientedTopLeft.Y + _OrientedBottomRight.Y) / 2, h / 2, 1 - h / 2);
            SetOriented(new Point(cx - w / 2, cy - h / 2), new Point(cx + w / 2, cy + h / 2));
        }

        /// <summary>
        /// Back to the picture as taken: all of it, not turned.
        /// </summary>
        public void ResetCrop()
        {
            ConstrainCropAspect = false;
            CropAspectType = AspectType.Original;
            Rotation = 0;
            SetOriented(new Point(0, 0), new Point(1, 1));
        }

        /// <summary>
        /// Where the corners have crossed, they swap, and the edge dragged becomes the one on the
        /// other side.
        /// </summary>
        public EdgeDragged CheckDragOverlap(EdgeDragged edgeDragged, ref Point newTL, ref Point newBR)
        {
            EdgeDragged edge = edgeDragged;
            if (newTL.X > newBR.X)
            {
                double x = newTL.X;
                newTL.X = newBR.X;
                newBR.X = x;
                switch (edge)
                {
                    case EdgeDragged.Left: edge = EdgeDragged.Right; break;
                    case EdgeDragged.Right: edge = EdgeDragged.Left; break;
                    case EdgeDragged.TopLeftCorner: edge = EdgeDragged.TopRightCorner; break;
                    case EdgeDragged.TopRightCorner: edge = EdgeDragged.TopLeftCorner; break;
                    case EdgeDragged.BottomLeftCorner: edge = EdgeDragged.BottomRightCorner; break;
                    case EdgeDragged.BottomRightCorner: edge = EdgeDragged.BottomLeftCorner; break;
                }
            }
            if (newTL.Y > newBR.Y)
            {
                double y = newTL.Y;
                newTL.Y = newBR.Y;
                newBR.Y = y;
                switch (edge)
                {
                    case EdgeDragged.Top: edge = EdgeDragged.Bottom; break;
                    case EdgeDragged.Bottom: edge = EdgeDragged.Top; break;
                    case EdgeDragged.TopLeftCorner: edge = EdgeDragged.BottomLeftCorner; break;
                    case EdgeDragged.BottomLeftCorner: edge = EdgeDragged.TopLeftCorner; break;
                    case EdgeDragged.TopRightCorner: edge = EdgeDragged.BottomRightCorner; break;
                    case EdgeDragged.BottomRightCorner: edge = EdgeDragged.TopRightCorner; break;
                }
            }
            return edge;
        }

        public bool IsAsShot()
        {
            return _Rotation == 0 && _OrientedTopLeft.X <= 0 && _OrientedTopLeft.Y <= 0 && _OrientedBottomRight.X >= 1 && _OrientedBottomRight.Y >= 1;
        }

        private void SetOriented(Point tl, Point br)
        {
            OrientedTopLeft = new Point(Clamp(tl.X, 0, 1), Clamp(tl.Y, 0, 1));
            OrientedBottomRight = new Point(Clamp(br.X, 0, 1), Clamp(br.Y, 0, 1));
            UpdateSizes();
        }

        private void UpdateSizes()
        {
            ViewTopLeft = new Point(_OrientedTopLeft.X * _ViewDim.X, _OrientedTopLeft.Y * _ViewDim.Y);
            ViewBottomRight = new Point(_OrientedBottomRight.X * _ViewDim.X, _OrientedBottomRight.Y * _ViewDim.Y);
            ViewCropSize = new Size(_ViewBottomRight.X - _ViewTopLeft.X, _ViewBottomRight.Y - _ViewTopLeft.Y);
            CropWidth = (_OrientedBottomRight.X - _OrientedTopLeft.X) * _pictureSize.Width;
            CropHeight = (_OrientedBottomRight.Y - _OrientedTopLeft.Y) * _pictureSize.Height;
        }

        private static double Clamp(double value, double min, double max)
        {
            return Math.Max(min, Math.Min(max, value));
        }
    }
}
