using System.Drawing;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Models;
using Xunit;
using Point = System.Windows.Point;

namespace Alsarel.Tests
{
    /// <summary>
    /// The crop of the picture view: the crop view model reads the picture's crop, moves its edges
    /// as the crop view drags them, and hands back the crop the picture view model saves.
    /// </summary>
    [Collection("Engine")]
    public class CropTests : TestHost
    {
        [Fact]
        public void CropFollowsTheDraggedEdgesAndTheChosenAspect()
        {
            ILibrary library = NewLibrary("Crop");
            IPicture picture = Import(library, library.Albums[0], Pictures("Crop", Color.Black))[0];
            IViewParameters vp = picture.ViewParameters;
            vp.cropLeft = 0.25f;
            vp.cropTop = 0.5f;
            vp.cropRight = 0.75f;
            vp.cropBottom = 1;
            picture.ViewParameters = vp;
            var crop = new CropViewModel(_events, null, new CropView());
            // The 8 x 6 picture fills an 800 x 600 view.
            crop.ViewDim = new Point(800, 600);

            crop.StartCropping(picture, new System.Windows.Size());
            Assert.Equal(new Point(200, 300), crop.ViewTopLeft);
            Assert.Equal(new Point(600, 600), crop.ViewBottomRight);
            Assert.False(crop.IsAsShot());

            // The left edge dragged past the right one goes on as the right edge.
            Assert.Equal(EdgeDragged.Right, crop.DragEdge(EdgeDragged.Left, new Point(700, 0)));
            Assert.Equal(new Point(0.75, 0.5), crop.OrientedTopLeft);
            Assert.Equal(new Point(1, 1), crop.OrientedBottomRight);

            crop.UpdateCropRect(new Point(-100, 0), new Point(100, 300));
            Assert.Equal(new Point(0, 0), crop.OrientedTopLeft);
            Assert.Equal(new Point(0.25, 0.5), crop.OrientedBottomRight);

            crop.SetCropAspect(NGCropMode.OneByOne);
            Assert.Equal(crop.CropWidth, crop.CropHeight);
            Assert.True(crop.ConstrainCropAspect);
            // A constrained corner keeps the square.
            crop.DragEdge(EdgeDragged.BottomRightCorner, new Point(-100, 0));
            Assert.Equal(crop.CropWidth, crop.CropHeight);

            crop.ResetCrop();
            Assert.True(crop.IsAsShot());
        }

        private class CropView : ICropView
        {
            public ICropViewModel ViewModel { get; set; }
        }
    }
}
