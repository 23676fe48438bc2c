using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Images.Provider;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.UI.Models;
using LFWrapper;
using Microsoft.Practices.Prism.Events;
using Unity;
using Unity.Lifetime;
using Xunit;
using Point = System.Windows.Point;

namespace Alsarel.Tests
{
    /// <summary>
    /// The crop of the picture view: the crop view model reads the picture's crop, moves its edges
    /// as the crop view drags them, and hands back the crop the picture view model saves.
    /// </summary>
    [Collection("Engine")]
    public class CropTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "AlsarelCropTests", Guid.NewGuid().ToString("N"));
        private readonly IEventAggregator _events = new EventAggregator();
        private readonly IPicture _picture;

        public CropTests()
        {
            IUnityContainer container = new UnityContainer();
            container.RegisterInstance<IEventAggregator>(_events);
            container.RegisterType<ILibraryProvider, LibraryProvider>(new ContainerControlledLifetimeManager());
            container.RegisterType<ILibraryService, LibraryService>(new ContainerControlledLifetimeManager());
            IApp app = container.Resolve<ILibraryProvider>().GetApp("tests");
            Directory.CreateDirectory(_root);
            ILibrary library = app.LibraryManager.CreateNewLibrary(Path.Combine(_root, "Crop"));
            string file = Path.Combine(_root, "picture.jpg");
            using (var bitmap = new Bitmap(8, 6))
            {
                bitmap.Save(file, ImageFormat.Jpeg);
            }
            NGLoader.LoadPicturesFromFilesystem(new[] { file }, library);
            _picture = library.GetSpecialAlbum(NGPictureListFilter.All).Pictures.Single();
        }

        public void Dispose()
        {
            try
            {
                Directory.Delete(_root, true);
            }
            catch (IOException)
            {
            }
        }

        [Fact]
        public void CropFollowsTheDraggedEdgesAndTheChosenAspect()
        {
            IViewParameters vp = _picture.ViewParameters;
            vp.cropLeft = 0.25f;
            vp.cropTop = 0.5f;
            vp.cropRight = 0.75f;
            vp.cropBottom = 1;
            _picture.ViewParameters = vp;
            var crop = new CropViewModel(_events, null, new CropView());
            // The 8 x 6 picture fills an 800 x 600 view.
            crop.ViewDim = new Point(800, 600);

            crop.StartCropping(_picture, new System.Windows.Size());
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
