/*
 * Exercises the side-panel view models (adjustments, presets, library tree, filters, info, depth
 * effects, animation and fullscreen) against a real library and engine. Each test registers only
 * the views it needs in _container and resolves or builds the view models from there. All of them
 * are bound to one TestShell, whose CurrentLibrary is a fresh library for each test. Selection
 * reaches the view models through SelectedPicsChangedEvent, published by Select. The grid and
 * picture views come from an ImagePanelController set up by StartImagePanel. Results that arrive
 * later are waited for with Receive or PumpUntil.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using Alsarel.UI;
using Alsarel.UI.App.Module.Common.ViewModel;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Images.Provider.Common.Events;
using Alsarel.UI.ModePanel.Module.Common.Presets;
using Alsarel.UI.ModePanel.Module.Common.View;
using Alsarel.UI.ModePanel.Module.Common.ViewModel;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using NG.Player;
using Unity;
using Xunit;

namespace Alsarel.Tests
{
    /// <summary>
    /// The side-panel jobs through the ModePanel view models, with the library provider and the
    /// engine behind them. The test thread plays the UI thread; the views are stand-ins that act as
    /// the user would.
    /// </summary>
    [Collection("Engine")]
    public class ModePanelTests : TestHost
    {
        /// <summary>
        /// The shell stands in for the window. View models read the current library, context and
        /// selection from it, and the image panel writes the current context back into it.
        /// </summary>
        private readonly TestShell _shell = new TestShell();
        private readonly ILibrary _library;

        /// <summary>
        /// xUnit makes a new instance for each test, so each test imports into a library of its
        /// own.
        /// </summary>
        public ModePanelTests()
        {
            _library = NewLibrary("ModePanel");
            _shell.CurrentLibrary = _library;
        }

        [Fact]
        public void SavedPresetIsListedAndSetsAnotherPicturesAdjustments()
        {
            List<IPicture> pics = ImportPictures(Color.Red, Color.Blue);
            IViewParameters vp = pics[0].ViewParameters;
            vp.exposure = 1.5f;
            vp.contrast = 20;
            pics[0].ViewParameters = vp;

            string title = string.Empty;
            List<string> listed = null;
            // The save dialog: the user types the title, ticks every adjustment and saves when the
            // dialog lets him, else cancels.
            _container.RegisterInstance<ISavePresetView>(new SavePresetView
            {
                User = vm =>
                {
                    var save = (SavePresetViewModel)vm;
                    save.Title = title;
                    // Ticking every adjustment makes sure exposure and contrast are both saved in
                    // the preset.
                    save.ToggleSelectAllCommand.Execute(null);
                    (save.SaveCommand.CanExecute(null) ? save.SaveCommand : save.CancelCommand).Execute(null);
                }
            });
            // The select dialog: the user picks the preset named title from the list.
            _container.RegisterInstance<ISelectPresetView>(new SelectPresetView
            {
                User = vm =>
                {
                    var select = (SelectPresetViewModel)vm;
                    listed = select.Presets.Select(p => p.Name).ToList();
                    select.SelectedPreset = select.Presets.First(p => p.Name == title);
                    select.SelectCommand.Execute(null);
                }
            });
            _container.RegisterType<ISavePresetViewModel, SavePresetViewModel>();
            _container.RegisterType<ISelectPresetViewModel, SelectPresetViewModel>();
            _container.RegisterInstance<IAdjustmentsView>(new AdjustmentsView());
            _container.RegisterInstance<IDepthEditorToolbarViewModel>(new DepthEditorToolbar());
            var adjustments = _container.Resolve<AdjustmentsViewModel>();
            // The context and selection are set before SetContext, so the view model starts on
            // pics[0], whose values become the preset.
            _shell.CurrentContext = _library;
            Select(pics[0]);
            adjustments.SetContext(_shell);

            // An empty name cannot be saved; the user can only cancel.
            adjustments.SavePresetCommand.Execute(null);
            Assert.DoesNotContain(AdjustmentPresets.Presets, p => p.Name == string.Empty);

            // A GUID keeps the name apart from presets saved by other tests or runs, because the
            // list is read from the type rather than from this test's objects.
            string name = title = "Bright " + Guid.NewGuid().ToString("N");
            adjustments.SavePresetCommand.Execute(null);
            // A name that is taken replaces the earlier preset.
            adjustments.SavePresetCommand.Execute(null);
            // Saving under the same name twice leaves exactly one entry with that name.
            Assert.Single(AdjustmentPresets.Presets, p => p.Name == name);

            Select(pics[1]);
            // The provider redraws the picture with its new adjustments.
            bool redrawn = false;
            pics[1].PropertyChanged += (s, e) => redrawn |= e.PropertyName == "ThumbName";
            PumpUntil(() => redrawn, () => adjustments.LoadPresetCommand.Execute(null));

            Assert.Contains(name, listed);
            Assert.Equal(1.5f, pics[1].ViewParameters.exposure);
            Assert.Equal(20, pics[1].ViewParameters.contrast);
        }

        [Fact]
        public void PerspectiveSlidersShowTheSelectedPicturesValues()
        {
            // Only pics[1] gets perspective values; pics[0] keeps zeros, which the sliders must
            // show when it is selected again.
            List<IPicture> pics = ImportPictures(Color.Red, Color.Blue);
            IViewParameters vp = pics[1].ViewParameters;
            vp.perspectiveV = 0.5f;
            vp.perspectiveU = -0.25f;
            pics[1].ViewParameters = vp;
            _container.RegisterInstance<IAdjustmentsView>(new AdjustmentsView());
            _container.RegisterInstance<IDepthEditorToolbarViewModel>(new DepthEditorToolbar());
            var adjustments = _container.Resolve<AdjustmentsViewModel>();
            _shell.CurrentContext = _library;
            Select(pics[0]);
            adjustments.SetContext(_shell);

            // Each selection change refills the sliders from the parameters of the newly selected
            // picture.
            Select(pics[1]);
            Assert.Equal(0.5f, adjustments.VerticalValue);
            Assert.Equal(-0.25f, adjustments.HorizontalValue);
            Select(pics[0]);
            Assert.Equal(0f, adjustments.VerticalValue);
            Assert.Equal(0f, adjustments.HorizontalValue);
            // Loading the sliders leaves the pictures as they were.
            Assert.Equal(0.5f, pics[1].ViewParameters.perspectiveV);
            // Filling the sliders is not recorded as an edit, so there is nothing to undo.
            Assert.False(adjustments.CanUndo);
        }

        [Fact]
        public void AlbumIsCreatedRenamedAndDeletedOnlyWhenConfirmed()
        {
            var view = new LibraryView();
            var library = new LibraryViewModel(_events, new RegionManager(), _container, view, null);
            library.MyContext = _shell;
            var alert = new AlertView();
            _container.RegisterInstance<IAlertView>(alert);
            _container.RegisterType<IAlertViewModel, AlertViewModel>();

            // A new album becomes the current album and is shown in the view.
            library.AddNewAlbumCommand.Execute(null);
            IAlbum album = library.CurrentAlbum;
            Assert.Contains(album, _library.Albums);
            Assert.Same(album, view.Shown);

            // The rename edits the name in place; a name that is taken is made unique.
            view.NewName = "Trip";
            // The rename command calls InitiateRename on the view, which writes NewName as the
            // user would. Whether or not Trip was free, only one album is named Trip afterwards.
            library.RenameAlbumCommand.Execute(null);
            Assert.StartsWith("Trip", album.Name);
            Assert.Equal(1, _library.Albums.Count(a => a.Name == "Trip"));

            // With the answer No, the album stays; the confirmation asked with Yes and No buttons.
            alert.Answer(false);
            library.DeleteAlbumCommand.Execute(null);
            Assert.Equal(AlertButton.YesNo, alert.ViewModel.AlertButtons);
            Assert.Contains(album, _library.Albums);

            // With the answer Yes, the album is removed through the provider.
            alert.Answer(true);
            Receive<AlbumRemovedEvent, ObservableCollection<IAlbum>>(() => library.DeleteAlbumCommand.Execute(null));
            Assert.DoesNotContain(album, _library.Albums);
            // After the delete, the tree selects all albums.
            Assert.True(view.AllAlbumsSelected);
        }

        [Fact]
        public void FilterPickedInThePanelIsAppliedToTheSelectedPicture()
        {
            IPicture picture = ImportPictures(Color.Green)[0];
            ImagePanelController panel = StartImagePanel();
            // The filters view model shares the shell with the grid that ShowAllPictures puts into
            // CurrentContext.
            var filters = new FiltersViewModel(_events, new RegionManager(), new FiltersView());
            filters.SetContext(_shell);
            PicturesViewModel pictures = ShowAllPictures();

            // The grid passes on a click through UpdateSelectionCommand. After it, a filter can be
            // set, and the first filter is the current one.
            pictures.UpdateSelectionCommand.Execute(new object[] { picture });
            Assert.True(filters.CanSetFilter);
            Assert.Same(filters.Filters[0], filters.CurrentFilter);

            // Pop is picked by its PostFilterName and then applied. FilterAppliedEvent carries the
            // changed pictures.
            filters.CurrentFilter = filters.Filters.First(f => f.PostFilterName == "Pop");
            Receive<FilterAppliedEvent, IList<IPicture>>(() => filters.SelectFilterCommand.Execute(null));
            Assert.Equal("Pop", picture.PostFilterName);
            // Prism event subscriptions hold their subscriber weakly by default, so the panel
            // controller is kept reachable until here.
            GC.KeepAlive(panel);
        }

        [Fact]
        public void InfoPanelShowsTheSelectedPicture()
        {
            IPicture picture = ImportPictures(Color.Green)[0];
            // The caption is set before any panel opens; the info view has to read it from the
            // picture.
            picture.Caption = "Harbour at dusk";
            ImagePanelController panel = StartImagePanel();
            PicturesViewModel pictures = ShowAllPictures();
            var allPicturesInfo = new AllPicturesInfoView();
            _container.RegisterInstance<IInfoView>(new InfoView());
            _container.RegisterInstance<IAllPicturesInfoView>(allPicturesInfo);
            _container.RegisterType<IPictureInfoView, PictureInfoView>();
            _container.RegisterType<IInfoViewModel, InfoViewModel>();
            // When ShowInfoEvent arrives, the panel uses the info views registered in the
            // container.
            var modePanel = new ModePanelViewModel(_events, new RegionManager(), _container, new ModePanelView());
            modePanel.MyContext = _shell;

            // With the grid as the current context, the panel shows the all-pictures info view,
            // with the grid as its context and no sub-view yet.
            _events.GetEvent<ShowInfoEvent>().Publish(new AlsarelUIEventArgs { Context = _shell });
            Assert.Same(allPicturesInfo, modePanel.CurrentModePanelView);
            Assert.Same(pictures, allPicturesInfo.Context);
            Assert.Null(allPicturesInfo.SubView);

            // The grid makes the clicked picture current and passes on the selection.
            pictures.CurrentPicture = picture;
            pictures.UpdateSelectionCommand.Execute(new object[] { picture });
            // After the selection, the sub-view is a PictureInfoView whose context is the picture
            // list, and the current picture's caption is read through it.
            var pictureInfo = Assert.IsType<PictureInfoView>(allPicturesInfo.SubView);
            Assert.Equal("Harbour at dusk", Assert.IsAssignableFrom<IPicturesViewModel>(pictureInfo.Context).CurrentPicture.Caption);
            GC.KeepAlive(panel);
        }

        [Fact]
        public void InfoPanelOpenedBeforeAnyViewTakesASelectionChange()
        {
            IPicture picture = ImportPictures(Color.Green)[0];
            _container.RegisterInstance<IInfoView>(new InfoView());
            _container.RegisterType<IInfoViewModel, InfoViewModel>();
            var modePanel = new ModePanelViewModel(_events, new RegionManager(), _container, new ModePanelView());
            modePanel.MyContext = _shell;

            // No view is shown yet, so the panel has no info view of its own for it.
            _events.GetEvent<ShowInfoEvent>().Publish(new AlsarelUIEventArgs { Context = _shell });
            // The selection change arrives after the panel opened and leaves the plain InfoView in
            // place.
            Select(picture);
            Assert.IsType<InfoView>(modePanel.CurrentModePanelView);
        }

        [Fact]
        public void CopyWithAContainerSelectedPutsACopyOfTheContainerOnTheClipboard()
        {
            IPicture picture = ImportPictures(Color.Red)[0];
            _container.RegisterInstance<IDepthFXToolbarView>(new DepthFXToolbarView());
            var depthFx = _container.Resolve<DepthFXToolbarViewModel>();
            depthFx.MyContext = _shell;
            // The session is loaded for the picture. A container is made in it, holding one 2D
            // shape mask at index 0.
            depthFx.CurrentSession = new DepthFXSessionInfo().LoadSession(picture, _events);
            FilterContainer container = depthFx.CurrentSession.CreateContainer();
            container.CreateMask(0, FilterMaskType.Shape2D);

            // As the shell's copy shortcut passes on the selection.
            _events.GetEvent<CopyFxDataEvent>().Publish(new AlsarelUIEventArgs { Context = _shell, Payload = new List<ModelBase> { container } });
            // The copy lands in _appModel.CopiedFxData as a separate FilterContainer that still
            // holds its one mask.
            var copied = Assert.IsType<FilterContainer>(Assert.Single(_appModel.CopiedFxData));
            Assert.NotSame(container, copied);
            Assert.Single(copied.Masks);
        }

        [Fact]
        public void EffectPickedInTheAnimationPanelIsStoredWithThePicture()
        {
            IPicture picture = ImportPictures(Color.Green)[0];
            ImagePanelController panel = StartImagePanel();
            // The grid selection is what the animation panel works on. The timeline view is
            // resolved each time it is used.
            ShowAllPictures().UpdateSelectionCommand.Execute(new object[] { picture });
            _container.RegisterType<ITimelineView, TimelineView>();
            _container.RegisterInstance<IAnimationView>(new AnimationView());
            _container.RegisterType<IAnimationViewModel, AnimationViewModel>();
            var modePanel = new ModePanelViewModel(_events, new RegionManager(), _container, new ModePanelView());
            modePanel.MyContext = _shell;

            // The animation button opens the picture, the animation panel and its editor.
            _events.GetEvent<ShowAnimationEvent>().Publish(new AlsarelUIEventArgs { Context = _shell });
            var animation = (AnimationViewModel)((AnimationView)modePanel.CurrentModePanelView).ViewModel;
            Assert.True(animation.CanDoEffects);
            // The timeline's add button makes the first keyframe, and the playhead picks it.
            var pictureView = Assert.IsType<PictureViewModel>(_shell.CurrentContext);
            pictureView.InsertKeyframeCommand.Execute(null);
            pictureView.PlayheadPosition = 0;

            // Snap focus is picked and applied, and it is stored on the picture's first animation
            // frame, the keyframe made above.
            animation.CurrentEffect = animation.EffectList.First(e => e.Effect == NGAnimationEffect.kSnapFocus);
            animation.SelectEffectCommand.Execute(null);
            Assert.Equal(NGAnimationEffect.kSnapFocus, picture.Animation.AnimationFrames.GetItemAtIndex(0).AnimationEffect);
            GC.KeepAlive(panel);
        }

        /// <summary>
        /// Auto tilt and revert (and auto tone, which reads the histogram of a frame drawn, which
        /// needs PresentationCore) are the renderer's edits.
        /// </summary>
        [Fact]
        public void AutoTiltAndRevertInThePictureViewAreThePictures()
        {
            // The picture starts with exposure and tilt set, and is then opened in the picture
            // view, whose renderer the commands act on.
            IPicture picture = ImportPictures(Color.Red)[0];
            IViewParameters vp = picture.ViewParameters;
            vp.exposure = 1.5f;
            vp.tiltAngle = 10;
            picture.ViewParameters = vp;
            ImagePanelController panel = StartImagePanel();
            OpenPicture(picture);
            // The alert answers Yes in advance, so any confirmation these commands ask for is
            // accepted.
            var alert = new AlertView();
            alert.Answer(true);
            _container.RegisterInstance<IAlertView>(alert);
            _container.RegisterType<IAlertViewModel, AlertViewModel>();
            _container.RegisterInstance<IAdjustmentsView>(new AdjustmentsView());
            _container.RegisterInstance<IDepthEditorToolbarViewModel>(new DepthEditorToolbar());
            var adjustments = _container.Resolve<AdjustmentsViewModel>();
            adjustments.SetContext(_shell);

            // Auto tilt brings the tilt to zero in the picture and on the slider, and leaves
            // exposure untouched.
            adjustments.AutoTiltCommand.Execute("OffAddPerspective");
            Assert.Equal(0f, picture.ViewParameters.tiltAngle);
            Assert.Equal(0f, adjustments.TiltValue);
            Assert.Equal(1.5f, picture.ViewParameters.exposure);

            // Revert puts the adjustments back, exposure to 0, and the slider follows.
            adjustments.RevertCommand.Execute(null);
            Assert.Equal(0f, picture.ViewParameters.exposure);
            Assert.Equal(0f, adjustments.ExposureValue);
            GC.KeepAlive(panel);
        }

        [Fact]
        public void RotateInThePictureViewTurnsThePictureShown()
        {
            IPicture picture = ImportPictures(Color.Red)[0];
            ImagePanelController panel = StartImagePanel();
            PictureViewModel pictureView = OpenPicture(picture);
            // The window turns the pictures the picture view names, as the shell does.
            _events.GetEvent<RotatePicturesEvent>().Subscribe(e => _provider.RotatePictures((IList<IPicture>)e.Payload, true), ThreadOption.UIThread, true);
            // The renderer's orientation before the turn, to compare with afterwards.
            int shown = pictureView.View.Renderer.ViewParameters.orientation;
            // The engine draws the turned thumbnail last.
            bool turned = false;
            picture.PropertyChanged += (s, e) => turned |= e.PropertyName == "ThumbName";

            // Once the thumbnail has been redrawn, the stored orientation has changed, and the
            // renderer shows the same orientation as the picture.
            PumpUntil(() => turned, () => pictureView.RotateCommand.Execute(null));
            Assert.NotEqual(shown, picture.ViewParameters.orientation);
            Assert.Equal(picture.ViewParameters.orientation, pictureView.View.Renderer.ViewParameters.orientation);
            GC.KeepAlive(panel);
        }

        [Fact]
        public void FullscreenRejectsAndDeletesThePictureShown()
        {
            // Three pictures, so that both the reject and the delete leave another picture to move
            // on to.
            List<IPicture> pics = ImportPictures(Color.Red, Color.Green, Color.Blue);
            ImagePanelController panel = StartImagePanel();
            PictureViewModel pictureView = OpenPicture(pics[0]);
            var alert = new AlertView();
            _container.RegisterInstance<IAlertView>(alert);
            _container.RegisterType<IAlertViewModel, AlertViewModel>();
            _container.RegisterType<IFullscreen3DView, FullscreenView>();
            // As the picture view opens it (on the first screen).
            var fullscreen = _container.Resolve<Fullscreen3DViewModel>();
            fullscreen.MyContext = _shell;
            fullscreen.Show3DView(NGStereoMode.kOff, pictureView, 0, 0);

            // Reject gives the shown picture a rating of -1 and moves on to another picture.
            fullscreen.RejectCommand.Execute(null);
            Assert.Equal(-1, pics[0].Rating);
            Assert.NotSame(pics[0], fullscreen.CurrentPicture);

            // The confirmed delete goes out as DeletePicturesEvent, removes the picture from the
            // library and moves the fullscreen view on again.
            IPicture deleted = fullscreen.CurrentPicture;
            alert.Answer(true);
            Receive<DeletePicturesEvent, AlsarelUIEventArgs>(() => fullscreen.DeleteSelectionsCommand.Execute(null));
            Assert.Equal(AlertButton.YesNo, alert.ViewModel.AlertButtons);
            Assert.DoesNotContain(deleted, _library.GetSpecialAlbum(NGPictureListFilter.All).Pictures);
            Assert.NotSame(deleted, fullscreen.CurrentPicture);
            GC.KeepAlive(panel);
        }

        /// <summary>
        /// The image panel of the window, with the pictures and picture views it switches to.
        /// </summary>
        private ImagePanelController StartImagePanel()
        {
            _container.RegisterType<IPicturesView, GridView>();
            _container.RegisterType<IPicturesViewModel, PicturesViewModel>();
            _container.RegisterInstance<IPictureView>(new PictureView());
            _container.RegisterType<IPictureViewModel, PictureViewModel>();
            var panel = _container.Resolve<ImagePanelController>();
            panel.MyContext = _shell;
            return panel;
        }

        private PicturesViewModel ShowAllPictures()
        {
            // ShowPictureLibraryEvent with "All" loads the All list. Waiting for
            // PicturesLoadedEvent means the grid is filled before it is returned.
            Receive<PicturesLoadedEvent, AlsarelUIEventArgs>(() => _events.GetEvent<ShowPictureLibraryEvent>().Publish(new AlsarelUIEventArgs { Context = _shell, Payload = "All" }));
            return Assert.IsAssignableFrom<PicturesViewModel>(_shell.CurrentContext);
        }

        /// <summary>
        /// The picture opened from the grid, in the picture view.
        /// </summary>
        private PictureViewModel OpenPicture(IPicture picture)
        {
            // OpenPictureCommand opens the grid's current picture, after which the shell's context
            // is the picture view.
            PicturesViewModel pictures = ShowAllPictures();
            pictures.CurrentPicture = picture;
            pictures.OpenPictureCommand.Execute(null);
            return Assert.IsType<PictureViewModel>(_shell.CurrentContext);
        }

        private void Select(IPicture picture)
        {
            // The shell's selection is set first and then announced, so a view model can read it
            // from either the shell or the event payload.
            _shell.SelectedPics = new ObservableCollection<IPicture> { picture };
            _events.GetEvent<SelectedPicsChangedEvent>().Publish(new AlsarelUIEventArgs { Context = _shell, Payload = _shell.SelectedPics });
        }

        private List<IPicture> ImportPictures(params Color[] colors)
        {
            // Light-field files for the given colours are imported into the library's first album,
            // and the pictures are returned as Import lists them.
            return Import(_library, _library.Albums.First(), LightFieldPictures("ModePanel", colors));
        }

        private class SelectPresetView : DialogView<ISelectPresetViewModel>, ISelectPresetView { }

        private class FiltersView : IFiltersView
        {
            public IFiltersViewModel ViewModel { get; set; }
        }

        /// <summary>
        /// Only LoadPicture does work: it passes the picture to the renderer. The other members do
        /// nothing, and ShowView reports success.
        /// </summary>
        private class FullscreenView : IFullscreen3DView
        {
            public IFullscreen3DViewModel ViewModel { get; set; }
            public INitroRenderer Renderer { get; set; }
            public void CloseView() { }
            public bool ShowView(object MyContext, int screen) { return true; }
            public void LoadPicture(IPicture picture) { Renderer.LoadPicture(picture); }
            public void SetViewMode(NGStereoMode PlayerMode) { }
            public void IncrementStereoBaseline() { }
            public void DecrementStereoBaseline() { }
            public void AutoPlay(bool autoPlaying) { }
            public void PlayerMouseUp(double normX, double normY) { }
            public void PlayerMouseDown(double normX, double normY) { }
            public void PlayerMouseMove(double normX, double normY) { }
            public void PlayerMouseDrag(double normX, double normY) { }
            public void PlayerMouseWheel(double normX, double normY, double delta) { }
            public void PlayerMousePan(double normX, double normY) { }
            public void ShowEDOF() { }
            public void ShowPicInFilmstrip(IPicture picture) { }
            public void EnterPreviewMode() { }
            public void ExitPreviewMode() { }
        }

        private class AnimationView : IAnimationView
        {
            public IAnimationViewModel ViewModel { get; set; }
        }

        /// <summary>
        /// Registered for the animation test. Its members do nothing.
        /// </summary>
        private class TimelineView : ITimelineView
        {
            public IPictureViewModel ViewModel { get; set; }
            public INitroRenderer Renderer { get; set; }
            public void UpdatePlayhead() { }
            public void SeekToKeyframe(IAnimationFrame kf) { }
        }

        private class ModePanelView : IModePanelView
        {
            public IModePanelViewModel ViewModel { get; set; }
        }

        private class InfoView : IInfoView
        {
            public IInfoViewModel ViewModel { get; set; }
        }

        /// <summary>
        /// Records the context it is given, so a test can check what the info panel passed in.
        /// </summary>
        private class PictureInfoView : IPictureInfoView
        {
            public object Context;
            public void SetContext(object newContext) { Context = newContext; }
        }

        /// <summary>
        /// Records the context and sub-view the info panel sets, so a test can check both.
        /// </summary>
        private class AllPicturesInfoView : IAllPicturesInfoView
        {
            public object Context;
            public object SubView;
            public void SetContext(object newContext) { Context = newContext; }
            public void SetSubView(object view) { SubView = view; }
        }

        /// <summary>
        /// The library tree: a rename is the user typing NewName into the album's name box.
        /// </summary>
        private class LibraryView : ILibraryView
        {
            /// <summary>
            /// InitiateRename writes NewName. Shown and AllAlbumsSelected record the calls the view
            /// model makes.
            /// </summary>
            public string NewName;
            public IAlbum Shown;
            public bool AllAlbumsSelected;
            public ILibraryViewModel ViewModel { get; set; }
            public void SelectAllAlbums() { AllAlbumsSelected = true; }
            public void SelectAllPictures() { }
            public void SelectFilteredAlbum(string tag) { }
            public void InitiateRename(IAlbum album)
            {
                // AlbumNameChanging is set around the write, as during the user's own edit of the
                // name box.
                var vm = (LibraryViewModel)ViewModel;
                vm.AlbumNameChanging = true;
                album.Name = NewName;
                vm.AlbumNameChanging = false;
            }
            public void InitiateWebAlbumRename(IWebAlbum album) { }
            public void ShowAlbum(IAlbum album) { Shown = album; }
        }
    }
}
