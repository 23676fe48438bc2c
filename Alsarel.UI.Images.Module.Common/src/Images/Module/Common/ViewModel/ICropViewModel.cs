/*
 * Crop editing state for a crop view, with change notification: rotation, crop size, corners in
 * view and in oriented coordinates, and aspect constraints. A crop begins with StartCropping,
 * which takes the picture and an overscan size. Edge drags and rectangle updates then move the
 * corners until the crop is reset or compared with the as-shot state through IsAsShot.
 */
#region Namespaces

using System.ComponentModel;
using System.Windows;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Models;

#endregion //Namespaces

namespace Alsarel.UI.Images.Module.Common.ViewModel
{
    /// <summary>
    /// Interfaces expected of the crop view model.
    /// </summary>
    public interface ICropViewModel : INotifyPropertyChanged
    {
        ICropView View { get; set; }
        IPicture CurrentPicture { get; set; }
        double Rotation { get; set; }
        double CropWidth { get; set; }
        double CropHeight { get; set; }
        Size ViewCropSize { get; set; }
        Point ViewTopLeft { get; set; }
        Point ViewBottomRight { get; set; }
        Point ViewDim { get; set; }
        bool ConstrainCropAspect { get; set; }
        AspectType CropAspectType { get; set; }
        Point OrientedTopLeft { get; set; }
        Point OrientedBottomRight { get; set; }

        void StartCropping(IPicture picToCrop, Size overScanSize);
        void UpdateCropRect(Point tl, Point br);
        /// <summary>
        /// Takes the edge being dragged and a point offset, and returns an EdgeDragged value that
        /// the caller keeps for the next step.
        /// </summary>
        EdgeDragged DragEdge(EdgeDragged _edgeDragged, Point diff);
        void SetCropAspect(NGCropMode cropMode);
        void ResetCrop();
        /// <summary>
        /// Takes the candidate corners by ref so they can be adjusted in place, and returns an
        /// EdgeDragged value as well.
        /// </summary>
        EdgeDragged CheckDragOverlap(EdgeDragged edgeDragged, ref Point newTL, ref Point newBR);
        bool IsAsShot();
    }
}
