/*
 * Wraps one backing IDepthFxData and the session it belongs to, and keeps the GUI-facing state in
 * step with that backing object. The IsEnabled setter records undo through the session, writes the
 * value to the backing object and then asks the session to refresh. The rotation helpers map a
 * normalized point between picture space and the orientation- and crop-rotated view.
 * FromRotatedPosition computes the view rectangle, picture size and rotation and stores them in
 * fields that ToRotatedPosition reads, so FromRotatedPosition has to run first.
 * ConvertRotatedAspect flips the sign of an aspect ratio for the two quarter-turn orientations.
 */
namespace Alsarel.UI.Models
{
    using System;
    using System.Windows;
    using System.Windows.Media;
    using Alsarel.UI.Common;

    /// <summary>
    /// ModelBase object for the generic effect data
    /// </summary>
    public class FxData : ModelBase, IFxData, IBaseFxData
    {
        /// <summary>
        /// Backing C++ object for this FxData
        /// </summary>
        protected IDepthFxData _dfxData;

        /// <summary>
        /// Current session this fx is a part of
        /// </summary>
        protected Alsarel.UI.Images.Module.Common.ViewModel.IDepthFXSession _CurrentSession;

        /// <summary>
        /// Whether this object is enabled or not
        /// </summary>
        protected bool _IsEnabled = true;

        /// <summary>
        /// Whether this object is solo'd or not, not exposed to the GUI but used for future implementation
        /// </summary>
        protected bool _IsSolo = false;

        #region Dfx Data
        /// <summary>
        /// Pixel bounds of the rotated crop rectangle, written by FromRotatedPosition and used by
        /// ToRotatedPosition as the crop rectangle to rotate back about.
        /// </summary>
        private Point _viewTopLeft;
        private Point _viewBottomRight;
        private Point _ViewDim;

        /// <summary>
        /// Picture size in pixels, 0 until FromRotatedPosition sets it; ToRotatedPosition scales
        /// and divides by these values without setting them itself.
        /// </summary>
        private uint _pictureDimX = 0;
        private uint _pictureDimY = 0;

        /// <summary>
        /// Crop rotation in degrees: the negated crop angle while the image is cropped, otherwise
        /// 0; ToRotatedPosition applies its opposite.
        /// </summary>
        private double _rotation = 0;
        #endregion Dfx Data

        /// <summary>
        /// The C++ object bound to this model object
        /// </summary>
        public IDepthFxData DfxData
        {
            get { return _dfxData; }
        }

        /// <summary>
        /// The depth fx session we are currently on
        /// </summary>
        public Alsarel.UI.Images.Module.Common.ViewModel.IDepthFXSession CurrentSession
        {
            get { return _CurrentSession; }
            set
            {
                if (_CurrentSession != value)
                {
                    _CurrentSession = value;
                    OnPropertyChanged("CurrentSession");
                }
            }
        }
        
        /// <summary>
        /// Is this object enabled or not
        /// </summary>
        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                if (_IsEnabled != value)
                {
                    // CheckUndo is handed the old and new values before the field changes; the
                    // backing object is written next, and UpdateDfxData comes last so the refresh
                    // sees the new value.
                    _CurrentSession.CheckUndo(this, "IsEnabled", _IsEnabled, value);
                    _IsEnabled = value;
                    OnPropertyChanged("IsEnabled");
                    _dfxData.SetBoolProperty("enable", _IsEnabled);
                    _CurrentSession.UpdateDfxData();
                }
            }
        }
        /// <summary>
        /// Is this particular object solo'd or not
        /// </summary>
        public bool IsSolo
        {
            get { return _IsSolo; }
            set
            {
                if (_IsSolo != value)
                {
                    _IsSolo = value;
                    OnPropertyChanged("IsSolo");
                }
            }
        }
        /// <summary>
        /// Tells whether this object can be edited
        /// </summary>
        protected bool _CanEdit = true;
        /// <summary>
        /// Tells whether this obect can be edited or not
        /// </summary>
        public bool CanEdit
        {
            get { return _CanEdit; }
            set
            {
                if (_CanEdit != value)
                {
                    _CanEdit = value;
                    OnPropertyChanged("CanEdit");
                }
            }
        }

        /// <summary>
        /// Constructor for the FxData
        /// </summary>
        /// <param name="dfxData">Backing C++ dfxData object</param>
        /// <param name="currentSession">Depth fx session it belongs to</param>
        public FxData(IDepthFxData dfxData, Alsarel.UI.Images.Module.Common.ViewModel.IDepthFXSession currentSession)
        {
            // Neither argument is checked here; the IsEnabled setter and the rotation helpers
            // dereference both later.
            _dfxData = dfxData;
            _CurrentSession = currentSession;
        }

        #region Rotation

        protected Point FromRotatedPosition(Point pt)
        {
            // Takes the crop rectangle and angle from the current picture's view parameters, while
            // the overload below reads orientation from the session's VP.
            var vp = _CurrentSession.CurrentPicture.ViewParameters;
            return FromRotatedPosition(pt, vp.cropTop, vp.cropLeft, vp.cropRight, vp.cropBottom, vp.cropAng);
        }

        protected Point FromRotatedPosition(Point pt, double cropTop, double cropLeft, double cropRight, double cropBottom, double cropAngle)
        {
            // A picture that reports a zero width or height is treated as 1080 pixels on that
            // axis, which keeps the later divisions by these fields away from zero.
            _pictureDimX = (_CurrentSession.CurrentPicture.OriginalImageSize.m_width == 0) ? 1080 : _CurrentSession.CurrentPicture.OriginalImageSize.m_width;
            _pictureDimY = (_CurrentSession.CurrentPicture.OriginalImageSize.m_height == 0) ? 1080 : _CurrentSession.CurrentPicture.OriginalImageSize.m_height;

            

            // The crop angle counts only when the crop differs from the full frame (0,0)-(1,1);
            // for example cropLeft 0.1 with angle 5 gives _rotation -5, while an uncropped image
            // gives 0 whatever the angle.
            if (cropTop > 0.0 || cropLeft > 0.0 || cropBottom < 1.0 || cropRight < 1.0)
            {
                _rotation = -cropAngle;
            }
            else
            {
                _rotation = 0;
            }

            Point topLeft = new Point(cropLeft, cropTop);
            Point bottomRight = new Point(cropRight, cropBottom);

            Point oTL = topLeft;
            Point oBR = bottomRight;
            Point pos = pt;
            // Orientation 1 is left alone; 3, 6 and 8 turn the normalized crop corners and the
            // point by 180, 90 and -90 degrees about (0.5, 0.5), and any other value gives a
            // 0-degree turn. Example for 6: (0.25, 0.5) shifts to (-0.25, 0), turns to (0, -0.25)
            // and shifts back to (0.5, 0.25).
            if (_CurrentSession.VP.orientation != 1)
            {
                double orientation = 0;
                if (_CurrentSession.VP.orientation == 3)
                {
                    orientation = 180;

                }
                else if (_CurrentSession.VP.orientation == 6)
                {
                    orientation = 90;
                }
                else if (_CurrentSession.VP.orientation == 8)
                {
                    orientation = -90;
                }
                Point centerComputations = new Point(0.5, 0.5);

                Matrix tfm = Matrix.Identity;
                tfm.Translate(-centerComputations.X, -centerComputations.Y);
                tfm.Rotate(orientation);
                tfm.Translate(centerComputations.X, centerComputations.Y);

                oTL = tfm.Transform(oTL);
                oBR = tfm.Transform(oBR);
                pos = tfm.Transform(pos);
            }
            // From here on the work is in pixels, so the rotation about the crop centre is not
            // skewed by a non-square picture.
            pos = new Point(pos.X * (double)_pictureDimX, pos.Y * (double)_pictureDimY);

            oTL = new Point(oTL.X * (double)_pictureDimX, oTL.Y * (double)_pictureDimY);
            oBR = new Point(oBR.X * (double)_pictureDimX, oBR.Y * (double)_pictureDimY);
            double w = oBR.X - oTL.X;
            double h = oBR.Y - oTL.Y;
            // The crop rotation pivots on the centre of the crop rectangle, so a point at that
            // centre does not move.
            Point rotCenter = new Point(oTL.X + w / 2.0, oTL.Y + h / 2.0);
            Matrix m = Matrix.Identity;

            m.Translate(-rotCenter.X, -rotCenter.Y);
            m.Rotate(_rotation);
            m.Translate(rotCenter.X, rotCenter.Y);

            Point rotTL = m.Transform(oTL);
            Point rotBR = m.Transform(oBR);

            // After rotation the two corners can swap sides, so the stored bounds use their
            // per-axis minimum and maximum to keep top-left above and left of bottom-right.
            Point rotMin = new Point(Math.Min(rotTL.X, rotBR.X), Math.Min(rotTL.Y, rotBR.Y));
            Point rotMax = new Point(Math.Max(rotTL.X, rotBR.X), Math.Max(rotTL.Y, rotBR.Y));
         
            pos = m.Transform(pos);
            Point TL = rotMin;
            Point BR = rotMax;

            _viewTopLeft = TL;
            _viewBottomRight = BR;
            _ViewDim = new Point(_pictureDimX, _pictureDimY);

            // The point goes back to normalized coordinates, while the stored bounds stay in
            // pixels.
            pos = new Point(pos.X / (double)_pictureDimX, pos.Y / (double)_pictureDimY);
            return pos;

        }
        /// <summary>
        /// Undoes FromRotatedPosition for a normalized point, using the bounds, picture size and
        /// rotation that the last FromRotatedPosition call left behind.
        /// </summary>
        protected Point ToRotatedPosition(Point pt)
        {
            Point pos = pt;
            Point TL = _viewTopLeft;
            Point BR = _viewBottomRight;

            Point ovTL = TL;
            Point ovBR = BR;
            Size size = new Size(ovBR.X - ovTL.X, ovBR.Y - ovTL.Y);
            // An odd pixel width or height is cut by one from the bottom-right, so 1001 becomes
            // 1000; the % also catches fractions, so a width of 100.5 drops to 99.5.
            ClampDimensions(ref ovTL, ref ovBR, ref size);

            //Center of the Crop Rectangle
            Point rotCenter = new Point(ovTL.X + size.Width / 2f, ovTL.Y + size.Height / 2f);

            //Undo Orientation (if needed)
            if (_CurrentSession.CurrentPicture.ViewParameters.orientation != 1)
            {
                // The other two corners of the crop rectangle, used to pick the swapped corners
                // for quarter turns. The centre is computed before this block, so the swap leaves
                // it unchanged.
                Point tr = new Point(ovBR.X, ovTL.Y);
                Point bl = new Point(ovTL.X, ovBR.Y);

                // Temp vars to assist in flipping TL and BR
                Point ptTL = ovTL;
                Point ptBR = ovBR;

                // orientation = 3 - Undo a 180 rotation
                // orientation = 6 - Undo a 90 rotation
                // orientation = 8 - Undo a -90 rotation

                if (_CurrentSession.CurrentPicture.ViewParameters.orientation == 3)
                {
                    ptTL = ovBR;
                    ptBR = ovTL;
                }
                else if (_CurrentSession.CurrentPicture.ViewParameters.orientation == 6)
                {
                    ptTL = tr;
                    ptBR = bl;
                }
                else if (_CurrentSession.CurrentPicture.ViewParameters.orientation == 8)
                {
                    ptTL = bl;
                    ptBR = tr;
                }

                ovTL = ptTL;
                ovBR = ptBR;
            }

            // Turns by the opposite of _rotation about the same crop centre, which reverses the
            // crop rotation done in FromRotatedPosition.
            Matrix m = Matrix.Identity;
            m.Translate(-rotCenter.X, -rotCenter.Y);
            m.Rotate(-_rotation);
            m.Translate(rotCenter.X, rotCenter.Y);
            Point rotatedMinCoords = m.Transform(ovTL);
            Point rotatedMaxCoords = m.Transform(ovBR);
            // The point is scaled to pixels for the rotation and divided back afterwards, matching
            // the order used in FromRotatedPosition.
            pos = new Point(pos.X * (double)_pictureDimX, pos.Y * (double)_pictureDimY);
            pos = m.Transform(pos);

            Point finalMin = new Point(rotatedMinCoords.X / (double)_pictureDimX, rotatedMinCoords.Y / (double)_pictureDimY);
            Point finalMax = new Point(rotatedMaxCoords.X / (double)_pictureDimX, rotatedMaxCoords.Y / (double)_pictureDimY);
            pos = new Point(pos.X / (double)_pictureDimX, pos.Y / (double)_pictureDimY);


            // Undo Orientation (if needed)
            if (_CurrentSession.CurrentPicture.ViewParameters.orientation != 1)
            {
                // orientation = 3 - Re-apply a 180 rotation
                // orientation = 6 - Re-apply a 90 rotation
                // orientation = 8 - Re-apply a -90 rotation
                double orientation = 0;
                // The signs are the reverse of FromRotatedPosition (3 to -180, 6 to -90, 8 to 90),
                // so the orientation turn is undone about (0.5, 0.5); here the orientation comes
                // from the current picture's view parameters.
                if (_CurrentSession.CurrentPicture.ViewParameters.orientation == 3)
                {
                    orientation = -180;
                }
                else if (_CurrentSession.CurrentPicture.ViewParameters.orientation == 6)
                {
                    orientation = -90;
                }
                else if (_CurrentSession.CurrentPicture.ViewParameters.orientation == 8)
                {
                    orientation = 90;
                }

                Point centerComputations = new Point(0.5, 0.5);

                Matrix tfm = Matrix.Identity;
                tfm.Translate(-centerComputations.X, -centerComputations.Y);
                tfm.Rotate(orientation);
                tfm.Translate(centerComputations.X, centerComputations.Y);
                pos = tfm.Transform(pos);
            }

            return pos;
        }

        /// <summary>
        /// Adds 0.5 and truncates toward zero: 2.5 gives 3, and -1.4 gives (int)(-0.9), which is 0.
        /// </summary>
        private int MyRound(double val)
        {
            return (int)(val + 0.5);
        }
        private void ClampDimensions(ref Point ovTL, ref Point ovBR, ref Size newSize)
        {
            if ((newSize.Width % 2) != 0)
            {
                ovBR.X -= 1;
            }
            if ((newSize.Height % 2) != 0)
            {
                ovBR.Y -= 1;
            }
            newSize = new Size(ovBR.X - ovTL.X, ovBR.Y - ovTL.Y);
        }

        #endregion Rotation

        /// <summary>
        /// Takes the aspect ratio that this depthfx library app uses and invert it to display as something that UCrawl understands
        /// </summary>
        /// <param name="aspectRatio">The original aspect ratio</param>
        /// <returns>The inverted aspect ratio that the GUI uses</returns>
        protected float ConvertRotatedAspect(float aspectRatio)
        {
            // Orientations 6 and 8 are the quarter turns, and for them only the sign is flipped,
            // so 1.5 becomes -1.5; every other orientation passes the value through.
            if ((_CurrentSession.VP.orientation == 6) || _CurrentSession.VP.orientation == 8)
            {
                return -aspectRatio;
            }
            else
            {
                return aspectRatio;
            }
        }
    }
}
