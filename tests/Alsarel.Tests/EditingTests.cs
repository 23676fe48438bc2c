using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Alsarel.UI;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.UI.Images.Provider.Common.Events;
using Alsarel.UI.ModePanel.Module.Common.View;
using Alsarel.UI.ModePanel.Module.Common.ViewModel;
using Alsarel.UI.Models;
using LFWrapper;
using NG.Player;
using Unity;
using Xunit;

namespace Alsarel.Tests
{
    /// <summary>
    /// The picture view's editing jobs (depth effects, adjustments, depth maps) through their
    /// view models, the library provider and the engine. The test thread plays the UI thread; the
    /// views are stand-ins.
    /// </summary>
    [Collection("Engine")]
    public class EditingTests : TestHost
    {
        private readonly TestShell _shell = new TestShell();
        private readonly ILibrary _library;

        public EditingTests()
        {
            _library = NewLibrary("Editing");
            _shell.CurrentLibrary = _library;
        }

        /// <summary>
        /// A light-field picture opened in the picture view takes depth effects without an
        /// upgrade, and offers auto tone and upgrade in the adjustments panel.
        /// </summary>
        [Fact]
        public void NewLightFieldPictureTakesDepthEffectsAndAutoTone()
        {
            IPicture pic = ImportPictures(Color.Green)[0];
            OpenInPictureView(pic);
            _container.RegisterInstance<IDepthFXToolbarView>(new DepthFXToolbarView());
            var depthFx = _container.Resolve<DepthFXToolbarViewModel>();
            depthFx.SetContext(_shell);
            _container.RegisterInstance<IAdjustmentsView>(new AdjustmentsView());
            _container.RegisterInstance<IDepthEditorToolbarViewModel>(new DepthEditorToolbar());
            var adjustments = _container.Resolve<AdjustmentsViewModel>();
            adjustments.SetContext(_shell);

            Assert.Same(pic, depthFx.CurrentPicture);
            Assert.False(depthFx.ShowNeedsUpgrade);
            Assert.True(depthFx.CanEditDFX);
            Assert.Same(pic, adjustments.CurrentPicture);
            Assert.True(adjustments.CanUpgrade);
            Assert.True(adjustments.AutoToneCommand.CanExecute(null));
        }

        [Fact]
        public void DepthEffectFiltersAreStoredOnce()
        {
            IDepthFXSession session = new DepthFXSessionInfo().LoadSession(ImportPictures(Color.Red)[0], _events);
            FilterContainer container = session.CreateContainer();

            container.CreateMask(0, FilterMaskType.Shape2D);
            container.CreateMask(1, FilterMaskType.Shape2D);
            Assert.Equal(2, container.Container.Filters.Count);
            Assert.All(container.Masks, m => Assert.Contains(m.DfxData, container.Container.Filters));
        }

        /// <summary>
        /// Masks created at the end or in the middle of the mask list take the same order among
        /// the container's filters in the engine.
        /// </summary>
        [Fact]
        public void CreatedMasksKeepTheirListOrderInTheEngine()
        {
            IDepthFXSession session = new DepthFXSessionInfo().LoadSession(ImportPictures(Color.Red)[0], _events);
            FilterContainer container = session.CreateContainer();

            container.CreateMask(0, FilterMaskType.Shape2D);
            container.CreateMask(1, FilterMaskType.Shape2D);
            container.CreateMask(1, FilterMaskType.Shape3D);
            Assert.Equal(container.Masks.Select(m => m.DfxData), container.Container.Filters);
        }

        /// <summary>
        /// On a picture whose crop is turned, moving a shape mask along one axis stores the same
        /// turned centre, on both axes, as placing it at that point.
        /// </summary>
        [Fact]
        public void ShapeMaskMovedOnATurnedCropStoresItsWholeCentre()
        {
            IPicture pic = ImportPictures(Color.Red)[0];
            IViewParameters vp = pic.ViewParameters;
            vp.cropLeft = 0.25f;
            vp.cropRight = 0.75f;
            vp.cropAng = 30;
            pic.ViewParameters = vp;
            IDepthFXSession session = new DepthFXSessionInfo().LoadSession(pic, _events);
            FilterContainer container = session.CreateContainer();

            foreach (FilterMaskType type in new[] { FilterMaskType.Shape2D, FilterMaskType.Shape3D })
            {
                FilterMask moved = container.CreateMask(0, type), placed = container.CreateMask(0, type);
                IFxRadialData shape = Shape(moved);
                shape.PositionX = 0.4f;
                Shape(placed).Position = new System.Windows.Point(0.4f, 0.5f);
                AssertSameCentre(placed, moved);
                shape.PositionY = 0.6f;
                Shape(placed).Position = new System.Windows.Point(0.4f, 0.6f);
                AssertSameCentre(placed, moved);
            }
        }

        private static IFxRadialData Shape(FilterMask mask)
        {
            return mask.MaskType == FilterMaskType.Shape2D ? (IFxRadialData)mask.Mask2DRadial : mask.Mask3DRadial;
        }

        private static void AssertSameCentre(FilterMask expected, FilterMask actual)
        {
            Assert.Equal(expected.DfxData.GetFloatProperty("cx"), actual.DfxData.GetFloatProperty("cx"));
            Assert.Equal(expected.DfxData.GetFloatProperty("cy"), actual.DfxData.GetFloatProperty("cy"));
        }

        /// <summary>
        /// The score spreads with the depths of the map the engine makes from the picture's
        /// brightness: one depth scores low, half near and half far excellent.
        /// </summary>
        [Fact]
        public void DepthScoreComesFromThePicturesDepthMap()
        {
            string halves = Path.Combine(_root, "Halves.jpg");
            using (var bitmap = new Bitmap(8, 6))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.Black);
                    g.FillRectangle(Brushes.White, 0, 0, 4, 6);
                }
                bitmap.Save(halves, ImageFormat.Jpeg);
            }
            List<IPicture> pics = Import(_library, _library.Albums.First(), new[] { Pictures("Flat", Color.Red)[0], halves });

            IPicture flat = pics.Single(p => p.Name == "Red"), deep = pics.Single(p => p.Name == "Halves");
            Assert.Equal(NGPictureDepthQuality.low, flat.DepthQuality);
            Assert.True(deep.DepthScore > 0.5f, "depth score " + deep.DepthScore);
            Assert.Equal(NGPictureDepthQuality.excellent, deep.DepthQuality);
        }

        /// <summary>
        /// Depth maps exported from the grid are found again by the Import dialog's depth-map
        /// branch, which matches file names to picture Ids among the recent pictures.
        /// </summary>
        [Fact]
        public void ExportedDepthMapsImportAgain()
        {
            List<IPicture> pics = ImportPictures(Color.Red, Color.Green);
            string folder = Path.Combine(_root, "DepthMaps");
            Receive<PicturesExportedEvent, object>(() => _provider.ExportPictures(pics, outputPath: folder, filePrefix: string.Empty,
                expType: NGExportType.DepthMap, exportWarningOption: ExportWarningOption.OverwriteExistingFiles, exportNames: null));

            // As ShellViewModel.OnImportCommand does with the files chosen for "Import depth map".
            string[] files = Directory.GetFiles(folder, "*.png");
            foreach (IPicture pic in _library.GetSpecialAlbum(NGPictureListFilter.Recents).Pictures)
            {
                string file = files.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f).Equals(pic.Id, StringComparison.InvariantCultureIgnoreCase));
                if (file != null)
                {
                    Receive<DepthMapImportedEvent, AlsarelUIEventArgs>(() => _provider.ImportDepthMap(pic, file));
                }
            }
            Assert.All(pics, p => Assert.True(p.HasCustomDepthMap, p.Name));
        }

        /// <summary>
        /// The grid of all pictures with the picture selected, then the depth effects button,
        /// which opens it in the picture view.
        /// </summary>
        private void OpenInPictureView(IPicture picture)
        {
            _container.RegisterType<IPicturesView, GridView>();
            _container.RegisterType<IPicturesViewModel, PicturesViewModel>();
            _container.RegisterInstance<IPictureView>(new PictureView());
            _container.RegisterType<IPictureViewModel, PictureViewModel>();
            var panel = _container.Resolve<ImagePanelController>();
            panel.MyContext = _shell;
            Receive<PicturesLoadedEvent, AlsarelUIEventArgs>(() => _events.GetEvent<ShowPictureLibraryEvent>().Publish(new AlsarelUIEventArgs { Context = _shell, Payload = "All" }));
            ((PicturesViewModel)_shell.CurrentContext).UpdateSelectionCommand.Execute(new object[] { picture });
            _shell.SelectedPics = new ObservableCollection<IPicture> { picture };
            _events.GetEvent<ShowDepthFXEvent>().Publish(new AlsarelUIEventArgs { Context = _shell });
            Assert.Same(picture, Assert.IsType<PictureViewModel>(_shell.CurrentContext).CurrentPicture);
            GC.KeepAlive(panel);
        }

        private List<IPicture> ImportPictures(params Color[] colors)
        {
            return Import(_library, _library.Albums.First(), LightFieldPictures("Editing", colors));
        }
    }
}
