using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Alsarel.UI;
using Alsarel.UI.App.Module.Common.ViewModel;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Images.Provider;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.UI.Images.Provider.Common.Events;
using Alsarel.UI.ModePanel.Module.Common.Presets;
using Alsarel.UI.ModePanel.Module.Common.View;
using Alsarel.UI.ModePanel.Module.Common.ViewModel;
using Alsarel.UI.Models;
using LFWrapper;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using NG.Player;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace Alsarel.Tests
{
    /// <summary>
    /// The side-panel jobs through the ModePanel view models, with the library provider and the
    /// engine behind them. The test thread plays the UI thread; the views are stand-ins that act as
    /// the user would.
    /// </summary>
    [Collection("Engine")]
    public class ModePanelTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "AlsarelModePanelTests", Guid.NewGuid().ToString("N"));
        private readonly IUnityContainer _container = new UnityContainer();
        private readonly TestShell _shell = new TestShell();
        private IEventAggregator _events;
        private ILibraryProvider _provider;
        private ILibrary _library;

        public ModePanelTests()
        {
            _events = new EventAggregator();
            _container.RegisterInstance<IEventAggregator>(_events);
            _container.RegisterType<IRegionManager, RegionManager>();
            _container.RegisterType<ILibraryProvider, LibraryProvider>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ILibraryService, LibraryService>(new ContainerControlledLifetimeManager());
            _provider = _container.Resolve<ILibraryProvider>();
            IApp app = _provider.GetApp("tests");
            Directory.CreateDirectory(_root);
            _library = app.LibraryManager.CreateNewLibrary(Path.Combine(_root, "ModePanel"));
            _library.CreateAlbum("Trip");
            _shell.CurrentLibrary = _library;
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
        public void SavedPresetIsListedAndSetsAnotherPicturesAdjustments()
        {
            List<IPicture> pics = ImportPictures(Color.Red, Color.Blue);
            IViewParameters vp = pics[0].ViewParameters;
            vp.exposure = 1.5f;
            vp.contrast = 20;
            pics[0].ViewParameters = vp;

            var saveView = new SavePresetView();
            var selectView = new SelectPresetView();
            _container.RegisterInstance<ISavePresetView>(saveView);
            _container.RegisterInstance<ISelectPresetView>(selectView);
            _container.RegisterType<ISavePresetViewModel, SavePresetViewModel>();
            _container.RegisterType<ISelectPresetViewModel, SelectPresetViewModel>();
            _container.RegisterInstance<IAdjustmentsView>(new AdjustmentsView());
            _container.RegisterInstance<IDepthEditorToolbarViewModel>(new DepthEditorToolbar());
            var adjustments = _container.Resolve<AdjustmentsViewModel>();
            _shell.CurrentContext = _library;
            Select(pics[0]);
            adjustments.SetContext(_shell);

            // An empty name cannot be saved; the user can only cancel.
            saveView.Title = string.Empty;
            adjustments.SavePresetCommand.Execute(null);
            Assert.DoesNotContain(AdjustmentPresets.Presets, p => p.Name == string.Empty);

            string name = "Bright " + Guid.NewGuid().ToString("N");
            saveView.Title = name;
            adjustments.SavePresetCommand.Execute(null);
            // A name that is taken replaces the earlier preset.
            adjustments.SavePresetCommand.Execute(null);
            Assert.Single(AdjustmentPresets.Presets, p => p.Name == name);

            Select(pics[1]);
            selectView.Choose = name;
            // The provider redraws the picture with its new adjustments.
            bool redrawn = false;
            pics[1].PropertyChanged += (s, e) => redrawn |= e.PropertyName == "ThumbName";
            PumpUntil(() => redrawn, () => adjustments.LoadPresetCommand.Execute(null));

            Assert.Contains(name, selectView.Listed);
            Assert.Equal(1.5f, pics[1].ViewParameters.exposure);
            Assert.Equal(20, pics[1].ViewParameters.contrast);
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

            library.AddNewAlbumCommand.Execute(null);
            IAlbum album = library.CurrentAlbum;
            Assert.Contains(album, _library.Albums);
            Assert.Same(album, view.Shown);

            // The rename edits the name in place; a name that is taken is made unique.
            view.NewName = "Trip";
            library.RenameAlbumCommand.Execute(null);
            Assert.StartsWith("Trip", album.Name);
            Assert.Equal(1, _library.Albums.Count(a => a.Name == "Trip"));

            alert.Answer = false;
            library.DeleteAlbumCommand.Execute(null);
            Assert.Equal(AlertButton.YesNo, alert.ViewModel.AlertButtons);
            Assert.Contains(album, _library.Albums);

            alert.Answer = true;
            Receive<AlbumRemovedEvent, ObservableCollection<IAlbum>>(() => library.DeleteAlbumCommand.Execute(null));
            Assert.DoesNotContain(album, _library.Albums);
            Assert.True(view.AllAlbumsSelected);
        }

        [Fact]
        public void FilterPickedInThePanelIsAppliedToTheSelectedPicture()
        {
            IPicture picture = ImportPictures(Color.Green)[0];
            ImagePanelController panel = StartImagePanel();
            var filters = new FiltersViewModel(_events, new RegionManager(), new FiltersView());
            filters.SetContext(_shell);
            PicturesViewModel pictures = ShowAllPictures();

            pictures.UpdateSelectionCommand.Execute(new object[] { picture });
            Assert.True(filters.CanSetFilter);
            Assert.Same(filters.Filters[0], filters.CurrentFilter);

            filters.CurrentFilter = filters.Filters.First(f => f.PostFilterName == "Pop");
            Receive<FilterAppliedEvent, IList<IPicture>>(() => filters.SelectFilterCommand.Execute(null));
            Assert.Equal("Pop", picture.PostFilterName);
            GC.KeepAlive(panel);
        }

        [Fact]
        public void InfoPanelShowsTheSelectedPicture()
        {
            IPicture picture = ImportPictures(Color.Green)[0];
            picture.Caption = "Harbour at dusk";
            ImagePanelController panel = StartImagePanel();
            PicturesViewModel pictures = ShowAllPictures();
            var allPicturesInfo = new AllPicturesInfoView();
            _container.RegisterInstance<IInfoView>(new InfoView());
            _container.RegisterInstance<IAllPicturesInfoView>(allPicturesInfo);
            _container.RegisterType<IPictureInfoView, PictureInfoView>();
            _container.RegisterType<IInfoViewModel, InfoViewModel>();
            var modePanel = new ModePanelViewModel(_events, new RegionManager(), _container, new ModePanelView());
            modePanel.MyContext = _shell;

            _events.GetEvent<ShowInfoEvent>().Publish(new AlsarelUIEventArgs { Context = _shell });
            Assert.Same(allPicturesInfo, modePanel.CurrentModePanelView);
            Assert.Same(pictures, allPicturesInfo.Context);
            Assert.Null(allPicturesInfo.SubView);

            // The grid makes the clicked picture current and passes on the selection.
            pictures.CurrentPicture = picture;
            pictures.UpdateSelectionCommand.Execute(new object[] { picture });
            var pictureInfo = Assert.IsType<PictureInfoView>(allPicturesInfo.SubView);
            Assert.Equal("Harbour at dusk", Assert.IsAssignableFrom<IPicturesViewModel>(pictureInfo.Context).CurrentPicture.Caption);
            GC.KeepAlive(panel);
        }

        [Fact]
        public void EffectPickedInTheAnimationPanelIsStoredWithThePicture()
        {
            IPicture picture = ImportPictures(Color.Green)[0];
            ImagePanelController panel = StartImagePanel();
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

            animation.CurrentEffect = animation.EffectList.First(e => e.Effect == NGAnimationEffect.kSnapFocus);
            animation.SelectEffectCommand.Execute(null);
            Assert.Equal(NGAnimationEffect.kSnapFocus, picture.Animation.AnimationFrames.GetItemAtIndex(0).AnimationEffect);
            GC.KeepAlive(panel);
        }

        /// <summary>
        /// The image panel of the window, with the pictures and picture views it switches to.
        /// </summary>
        private ImagePanelController StartImagePanel()
        {
            _container.RegisterInstance<IAppModel>(new AppModel(new Settings()));
            _container.RegisterInstance<IPicturesView>(new PicturesView());
            _container.RegisterType<IPicturesViewModel, PicturesViewModel>();
            _container.RegisterInstance<IPictureView>(new PictureView());
            _container.RegisterType<IPictureViewModel, PictureViewModel>();
            _container.RegisterType<IDepthFXSessionInfo, DepthFXSessionInfo>(new ContainerControlledLifetimeManager());
            var panel = _container.Resolve<ImagePanelController>();
            panel.MyContext = _shell;
            return panel;
        }

        private PicturesViewModel ShowAllPictures()
        {
            Receive<PicturesLoadedEvent, AlsarelUIEventArgs>(() => _events.GetEvent<ShowPictureLibraryEvent>().Publish(new AlsarelUIEventArgs { Context = _shell, Payload = "All" }));
            return Assert.IsAssignableFrom<PicturesViewModel>(_shell.CurrentContext);
        }

        private void Select(IPicture picture)
        {
            _shell.SelectedPics = new ObservableCollection<IPicture> { picture };
            _events.GetEvent<SelectedPicsChangedEvent>().Publish(new AlsarelUIEventArgs { Context = _shell, Payload = _shell.SelectedPics });
        }

        private List<IPicture> ImportPictures(params Color[] colors)
        {
            string dir = Directory.CreateDirectory(Path.Combine(_root, "Source")).FullName;
            string[] files = colors.Select(color =>
            {
                // A light-field file carrying a JPEG preview, so the picture can be adjusted.
                string path = Path.Combine(dir, color.Name + ".lfp");
                using (var bitmap = new Bitmap(8, 6))
                {
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.Clear(color);
                    }
                    bitmap.Save(path, ImageFormat.Jpeg);
                }
                return path;
            }).ToArray();
            IAlbum album = _library.Albums.First();
            Receive<PicsImportedEvent, AlsarelUIEventArgs>(() => _provider.ImportLFPs(_library, files, album));
            return album.Pictures.ToList();
        }

        /// <summary>
        /// Runs the job and pumps the dispatcher until TEvent comes, for at most a minute.
        /// </summary>
        private TPayload Receive<TEvent, TPayload>(Action job) where TEvent : CompositePresentationEvent<TPayload>, new()
        {
            bool received = false;
            TPayload payload = default(TPayload);
            _events.GetEvent<TEvent>().Subscribe(p => { received = true; payload = p; }, ThreadOption.UIThread, true);
            PumpUntil(() => received, job);
            return payload;
        }

        private static void PumpUntil(Func<bool> done, Action job)
        {
            DateTime end = DateTime.Now.AddMinutes(1);
            job();
            while (!done() && DateTime.Now < end)
            {
                var frame = new DispatcherFrame();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
                Dispatcher.PushFrame(frame);
                Thread.Sleep(10);
            }
            Assert.True(done(), "The job did not finish.");
        }

        /// <summary>
        /// The window the panels work for: its selection and current context.
        /// </summary>
        private class TestShell : IShellViewModel, IWindowModel, INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;
            public IShellView View { get; set; }
            public ObservableCollection<IPicture> SelectedPics { get; set; } = new ObservableCollection<IPicture>();
            public ObservableCollection<IAlbum> SelectedAlbums { get; set; }
            public IObservableNativeCollection<IPicture> Pictures { get; set; }
            public IList<ModelBase> SelectedFxData { get; set; }
            public bool CanUndo { get; set; }
            public bool CanRedo { get; set; }
            public bool CanUndoDfx { get; set; }
            public bool CanRedoDfx { get; set; }
            public object CurrentContext { get; set; }
            public ILibrary CurrentLibrary { get; set; }
            public bool AppInitializing { get; set; }
            public bool LibraryLoadFailed { get; set; }
            public bool ShowingRatings { get; set; }
            public bool ShowingDepthScore { get; set; }
            public bool ShowingPSIcons { get; set; }
            public string ColorProfile { get; set; }
            public bool IsInternalBuild { get; set; }
            public AppMode SelectedAppMode { get; set; }
            public void LoadLibrary(ILibrary library) { }
            public void CloseAlbumView(IAlbumWindowViewModel albumWindowViewModel) { }
            public void SelectAll() { }
            public void SetActiveWindow() { }
            public void MigrateDB(string migrationPath) { }
            public bool HandlePicker(bool isOn) { return false; }
            public bool CanHandlePicker() { return false; }
            public bool IsDepthEditorContext() { return false; }
            public bool IsCropContext() { return false; }
            public bool IsDepthFXContext() { return false; }
        }

        /// <summary>
        /// The save dialog: the user types Title, ticks every adjustment and saves when the
        /// dialog lets him, else cancels.
        /// </summary>
        private class SavePresetView : ISavePresetView
        {
            public string Title;
            public ISavePresetViewModel ViewModel { get; set; }
            public void CloseView() { }
            public bool ShowView(object context)
            {
                var vm = (SavePresetViewModel)ViewModel;
                vm.Title = Title;
                vm.ToggleSelectAllCommand.Execute(null);
                if (vm.SaveCommand.CanExecute(null))
                    vm.SaveCommand.Execute(null);
                else
                    vm.CancelCommand.Execute(null);
                return true;
            }
        }

        /// <summary>
        /// The select dialog: the user picks the preset named Choose from the list.
        /// </summary>
        private class SelectPresetView : ISelectPresetView
        {
            public string Choose;
            public List<string> Listed;
            public ISelectPresetViewModel ViewModel { get; set; }
            public void CloseView() { }
            public bool ShowView(object context)
            {
                var vm = (SelectPresetViewModel)ViewModel;
                Listed = vm.Presets.Select(p => p.Name).ToList();
                vm.SelectedPreset = vm.Presets.First(p => p.Name == Choose);
                vm.SelectCommand.Execute(null);
                return true;
            }
        }

        private class PicturesView : IPicturesView
        {
            public IPicturesViewModel ViewModel { get; set; }
            public void SelectAll() { }
            public void UnSelectAll() { }
            public void ShowPicture(IPicture currentPicture) { }
            public void UpdateThumbs() { }
        }

        private class FiltersView : IFiltersView
        {
            public IFiltersViewModel ViewModel { get; set; }
        }

        /// <summary>
        /// The user settings, kept in memory.
        /// </summary>
        private class Settings : IAppSettings
        {
            public string LastLibraryPath { get; set; }
            public string AuthToken { get; set; }
            public bool MakePostPublic { get; set; }
            public bool ShareToFacebook { get; set; }
            public ObservableCollection<string> RecentLibraries { get; set; }
            public byte[] AvatarData { get; set; }
            public NGPictureListSortOrder FilteredAlbumSortOrder { get; set; }
            public NGPictureListSortOrder AllAlbumsSortOrder { get; set; }
            public bool IsNewFilterOn { get; set; }
            public bool DeletePicturesAfterImport { get; set; }
            public bool ProcessPicturesAfterImport { get; set; }
            public bool AutoCheckForSoftwareUpdate { get; set; }
            public bool AutoCheckForCameraUpdate { get; set; }
            public bool IsFTU { get; set; }
            public string LastImportFolder { get; set; }
            public string LastOpenLibraryFolder { get; set; }
            public string LastExportFolder { get; set; }
            public int AlbumThumbZoom { get; set; }
            public List<string> FirmwareSkipList { get; set; }
            public bool InitiallyShowEDOF { get; set; }
            public bool ShowingRatings { get; set; }
            public bool ShowingDepthScore { get; set; }
            public bool ShowingPSIcons { get; set; }
            public string WebAlbumsSortField { get; set; }
            public bool WebAlbumsSortAscending { get; set; }
            public bool EnableGPUProcessing { get; set; }
            public NGPlayerQuality PictureQuality { get; set; }
            public AdjustmentsSaved AdjustmentSelections { get; set; }
            public bool LenticularAntiAliasImages { get; set; }
            public int LenticularNumberOfFrames { get; set; }
            public UIExportType LastExportType { get; set; }
        }

        private class PictureView : IPictureView
        {
            private readonly INitroRenderer _renderer = new NitroRenderer();
            public IPictureViewModel ViewModel { get; set; }
            public INitroRenderer Renderer { get { return _renderer; } }
            public void LoadPicture(IPicture picture) { _renderer.LoadPicture(picture); }
            public void ClearPreviousPicture() { }
            public void ApplyFilter(string filterName) { }
            public void ShowPicInFilmstrip(IPicture picture) { }
            public bool IsActive() { return true; }
            public void ShowDepthMap(bool isVisible) { }
            public void SetViewMode(NGStereoMode PlayerMode) { }
            public void IncrementStereoBaseline() { }
            public void DecrementStereoBaseline() { }
            public void AutoPlay(bool autoPlaying) { }
            public void ShowEDOF() { }
            public void EnterPreviewMode() { }
            public void ExitPreviewMode() { }
            public void EnterCpuPreviewMode() { }
            public void ExitCpuPreviewMode() { }
            public void EnterVirtualCameraPreviewMode() { }
            public void ExitVirtualCameraPreviewMode() { }
            public void UpdateViewProperties(IViewParameters viewProps) { }
            public void UpdateViewProperty(SetViewParameterPropertyDelegate setPropertyOnViewParameters) { }
            public void SaveViewProperties(IList<SetViewParameterPropertyDelegate> props) { }
            public void ReloadAnimation() { }
            public void RevertToOriginal() { }
            public void RefreshColorPicker() { }
            public void ColorPicking(bool isColorPicking) { }
            public void ZoomPicking(bool isZoomPicking) { }
            public void DepthPicking(bool isDepthPicking) { }
            public void SetColorProfile(string profileFileName) { }
        }

        private class AnimationView : IAnimationView
        {
            public IAnimationViewModel ViewModel { get; set; }
        }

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

        private class PictureInfoView : IPictureInfoView
        {
            public object Context;
            public void SetContext(object newContext) { Context = newContext; }
        }

        private class AllPicturesInfoView : IAllPicturesInfoView
        {
            public object Context;
            public object SubView;
            public void SetContext(object newContext) { Context = newContext; }
            public void SetSubView(object view) { SubView = view; }
        }

        private class AdjustmentsView : IAdjustmentsView
        {
            public IAdjustmentsViewModel ViewModel { get; set; }
            public void UpdateHistograms(IHistogramCollection histogramCollection) { }
        }

        private class DepthEditorToolbar : IDepthEditorToolbarViewModel
        {
            public IDepthEditorToolbarView View { get; set; }
            public object MyContext { get; set; }
            public IDepthEditorViewModel DepthEditorVM { get; set; }
            public void SetContext(object context) { MyContext = context; }
        }

        /// <summary>
        /// The library tree: a rename is the user typing NewName into the album's name box.
        /// </summary>
        private class LibraryView : ILibraryView
        {
            public string NewName;
            public IAlbum Shown;
            public bool AllAlbumsSelected;
            public ILibraryViewModel ViewModel { get; set; }
            public void SelectAllAlbums() { AllAlbumsSelected = true; }
            public void SelectAllPictures() { }
            public void SelectFilteredAlbum(string tag) { }
            public void InitiateRename(IAlbum album)
            {
                var vm = (LibraryViewModel)ViewModel;
                vm.AlbumNameChanging = true;
                album.Name = NewName;
                vm.AlbumNameChanging = false;
            }
            public void InitiateWebAlbumRename(IWebAlbum album) { }
            public void ShowAlbum(IAlbum album) { Shown = album; }
        }

        /// <summary>
        /// The alert dialog, answered with Answer.
        /// </summary>
        private class AlertView : IAlertView
        {
            public bool Answer;
            public IAlertViewModel ViewModel { get; set; }
            public void CloseView() { }
            public bool ShowView(object context) { return ShowView(context, false); }
            public bool ShowView(object context, bool useLargeDialog)
            {
                var vm = (AlertViewModel)ViewModel;
                (Answer ? vm.OKCommand : vm.CancelCommand).Execute(null);
                return true;
            }
        }
    }
}
