using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Common.Interfaces;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Images.Provider;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.UI.Images.Provider.Common.Events;
using Alsarel.UI.Models;
using LFWrapper;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace Alsarel.Tests
{
    /// <summary>
    /// The picture panel jobs through the view models of the images module, with the library
    /// provider and the engine behind them. The test thread plays the UI thread; the views are
    /// stand-ins that act as the user would.
    /// </summary>
    [Collection("Engine")]
    public class ImagesModuleTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "AlsarelImagesTests", Guid.NewGuid().ToString("N"));
        private readonly IUnityContainer _container = new UnityContainer();
        private readonly Shell _shell = new Shell();
        private readonly IEventAggregator _events = new EventAggregator();
        private readonly ILibraryProvider _provider;
        private readonly ILibrary _library;
        private readonly IAlbum _album;

        public ImagesModuleTests()
        {
            _container.RegisterInstance<IEventAggregator>(_events);
            _container.RegisterType<IRegionManager, RegionManager>();
            _container.RegisterType<ILibraryProvider, LibraryProvider>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ILibraryService, LibraryService>(new ContainerControlledLifetimeManager());
            _container.RegisterInstance<IAppSettings>(new Settings());
            _container.RegisterType<IAppModel, AppModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IAlbumViewModel, AlbumViewModel>();
            _container.RegisterType<IPicturesViewModel, PicturesViewModel>();
            _container.RegisterType<IAlbumView, GridView>();
            _container.RegisterType<IPicturesView, GridView>();
            _provider = _container.Resolve<ILibraryProvider>();
            IApp app = _provider.GetApp("tests");
            Directory.CreateDirectory(_root);
            _library = app.LibraryManager.CreateNewLibrary(Path.Combine(_root, "Images"));
            _album = _library.CreateAlbum("Trip");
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
        public void PanelOpensASmartListAndAnAlbumAndGoesBack()
        {
            List<IPicture> pics = ImportPictures(Color.Red, Color.Green);
            IAlbum other = _library.CreateAlbum("Other");
            other.AddPictures(pics.Take(1).ToList());
            var panel = _container.Resolve<ImagePanelController>();
            panel.MyContext = _shell;

            Receive<PicturesLoadedEvent, AlsarelUIEventArgs>(() => _events.GetEvent<ShowPictureLibraryEvent>().Publish(new AlsarelUIEventArgs { Context = _shell, Payload = "All" }));
            PumpUntil(() => _shell.Pictures != null && _shell.Pictures.Count == 2, () => { });
            var list = Assert.IsAssignableFrom<IPicturesViewModel>(_shell.CurrentContext);
            Assert.Same(list.View, panel.CurrentImagesPanelView);

            _events.GetEvent<ShowAlbumEvent>().Publish(new AlsarelUIEventArgs { Context = _shell, Payload = other });
            var album = Assert.IsAssignableFrom<IAlbumViewModel>(_shell.CurrentContext);
            Assert.Same(album.View, panel.CurrentImagesPanelView);
            Assert.Equal(new[] { pics[0] }, _shell.Pictures);

            Receive<PicturesLoadedEvent, AlsarelUIEventArgs>(() => _events.GetEvent<GoBackEvent>().Publish(new AlsarelUIEventArgs { Context = _shell }));
            PumpUntil(() => _shell.Pictures.Count == 2, () => { });
            Assert.Same(list, _shell.CurrentContext);
            Assert.Same(list.View, panel.CurrentImagesPanelView);
            Assert.Equal("All", list.CurrentFilter);
        }

        [Fact]
        public void AlbumFlagsRatesAndRejectsTheSelectedPictures()
        {
            List<IPicture> pics = ImportPictures(Color.Red, Color.Green, Color.Blue);
            var album = (AlbumViewModel)_container.Resolve<IAlbumViewModel>();
            album.MyContext = _shell;
            album.CurrentAlbum = _album;
            _shell.CurrentContext = album;

            album.UpdateSelectionCommand.Execute(pics.Take(2).ToList());
            album.FlagCommand.Execute(null);
            album.RatingsCommand.Execute("4");
            Assert.Equal(Ids(pics.Take(2)), Ids(_library.GetSpecialAlbum(NGPictureListFilter.Flagged).Pictures));
            Assert.All(pics.Take(2), p => Assert.Equal(4, p.Rating));
            Assert.Equal(0, pics[2].Rating);

            album.UpdateSelectionCommand.Execute(pics.Skip(1).ToList());
            var rejected = Receive<PicturesRejectedEvent, AlsarelUIEventArgs>(() => album.RejectCommand.Execute(null));
            Assert.Equal(pics.Skip(1), (IEnumerable<IPicture>)rejected.Payload);
            Assert.Equal(Ids(pics.Skip(1)), Ids(_library.GetSpecialAlbum(NGPictureListFilter.Rejected).Pictures));
            // Rejected pictures leave the album's grid unless it shows them.
            Assert.Equal(Ids(pics.Take(1)), Ids(album.CurrentPictures));

            album.RejectCommand.Execute((sbyte)-1);
            Assert.Empty(_library.GetSpecialAlbum(NGPictureListFilter.Rejected).Pictures);
        }

        [Fact]
        public void DropOnTheLibraryGridMakesANewAlbum()
        {
            List<IPicture> pics = ImportPictures(Color.Red, Color.Green);
            var list = (PicturesViewModel)_container.Resolve<IPicturesViewModel>();
            list.MyContext = _shell;

            var created = Receive<SwitchToAlbumEvent, AlsarelUINewAlbumEventArgs>(() => list.AddNew(null, this, pics.Cast<object>().ToArray(), false, null));

            IAlbum album = Assert.IsAssignableFrom<IAlbum>(created.Payload);
            Assert.True(created.ShouldEditName);
            Assert.Contains(album, _library.Albums);
            Assert.NotEqual("Trip", album.Name);
            Assert.Equal(pics, album.Pictures);
        }

        [Fact]
        public void EventsRenamesAndDeletesAnAlbum()
        {
            IAlbum second = _library.CreateAlbum("Second");
            var view = new EventsView();
            var alert = new Alert();
            _container.RegisterInstance<IAlertViewModel>(alert);
            var events = new EventsViewModel(_events, new RegionManager(), _container, view, _container.Resolve<IAppModel>(), _provider);
            events.MyContext = _shell;
            var cover = new AlbumCover { CurrentAlbum = second };
            events.CurrentAlbumCover = cover;
            events.UpdateSelectionCommand.Execute(new List<object> { cover });
            events.UpdateMenuContext(null);

            // A name that another album has is made unique when the rename ends.
            view.NewName = "Trip";
            events.RenameAlbumCommand.Execute(null);
            Assert.Same(cover, view.Renamed);
            Assert.StartsWith("Trip", second.Name);
            Assert.Equal(1, _library.Albums.Count(a => a.Name == "Trip"));

            alert.Answer = false;
            events.DeleteAlbumCommand.Execute(null);
            Assert.Equal(AlertButton.YesNo, alert.AlertButtons);
            Assert.Contains(second, _library.Albums);

            alert.Answer = true;
            Receive<AlbumRemovedEvent, ObservableCollection<IAlbum>>(() => events.DeleteAlbumCommand.Execute(null));
            Assert.DoesNotContain(second, _library.Albums);
            Assert.Contains(_album, _library.Albums);
        }

        [Fact]
        public void DepthEffectEditIsUndoneAndRedone()
        {
            IPicture pic = ImportPictures(Color.Red)[0];
            IDepthFXSession session = new DepthFXSessionInfo().LoadSession(pic, _events);
            FilterContainer container = session.CreateContainer();
            // A new container, and a mask added to it, start enabled, editable and at full blend.
            FilterMask mask = container.CreateMask(0, FilterMaskType.Shape2D);
            Assert.True(container.IsEnabled && container.CanEdit && mask.IsEnabled && mask.CanEdit);
            Assert.Equal(100, mask.Mask2DRadial.Blend);
            int before = container.Blend;
            Assert.Equal(100, before);

            container.Blend = 40;
            Assert.Equal(0.4f, container.Container.GetFloatProperty("colorCombineBlend"), 3);
            Assert.Equal(1, session.UndoStack.Count);

            // As the depth FX toolbar does: undo moves the edit to the redo stack, redo moves it back.
            IDfxCommand edit = session.UndoStack.Pop();
            edit.Undo();
            session.RedoStack.Push(edit);
            Assert.Equal(before, container.Blend);
            Assert.Equal(before / 100f, container.Container.GetFloatProperty("colorCombineBlend"), 3);
            Assert.Equal(0, session.UndoStack.Count);

            edit = session.RedoStack.Pop();
            edit.Execute();
            session.UndoStack.Push(edit);
            Assert.Equal(40, container.Blend);
            Assert.Equal(0.4f, container.Container.GetFloatProperty("colorCombineBlend"), 3);
            Assert.Equal(1, session.UndoStack.Count);
        }

        [Fact]
        public void DeviceImportsTheSelectedCameraPictures()
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Camera");
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
            Pictures(folder, Color.Red, Color.Green, Color.Blue);
            IUsbCameraManager cameras = _provider.GetApp("tests").UsbCameraManager;
            cameras.OnAppInit();
            IUsbCamera camera = Assert.Single(cameras.UsbCameras);
            var view = new DeviceView();
            var device = new DeviceViewModel(_events, new RegionManager(), _container, view, _container.Resolve<IAppModel>(), _provider);
            device.MyContext = _shell;
            device.CurrentDevice = camera;
            Assert.Equal(3, device.CurrentPictures.Count);

            device.UpdateSelectionCommand.Execute(device.CurrentPictures.Take(2).ToList());
            device.ImportAlbumName = "From camera";
            var switched = Receive<SwitchToAlbumEvent, AlsarelUINewAlbumEventArgs>(() => device.ImportPicturesCommand.Execute(null));

            IAlbum album = Assert.IsAssignableFrom<IAlbum>(switched.Payload);
            Assert.Equal("From camera", album.Name);
            Assert.Contains(album, _library.Albums);
            PumpUntil(() => album.Pictures.Count == 2 && camera.State == NGUsbCameraState.NGUsbCameraStateNormal, () => { });
            Assert.Equal(2, _library.GetSpecialAlbum(NGPictureListFilter.All).Pictures.Count);
            Assert.True(view.Cleared);
            Assert.Null(device.ImportAlbumName);
        }

        private static IEnumerable<string> Ids(IEnumerable<IPicture> pictures)
        {
            return pictures.Select(p => p.Id).OrderBy(id => id);
        }

        private List<IPicture> ImportPictures(params Color[] colors)
        {
            string[] files = Pictures(Path.Combine(_root, "Source"), colors);
            Receive<PicsImportedEvent, AlsarelUIEventArgs>(() => _provider.ImportLFPs(_library, files, _album));
            return _album.Pictures.ToList();
        }

        /// <summary>
        /// One tiny picture of each colour, in the folder.
        /// </summary>
        private static string[] Pictures(string dir, params Color[] colors)
        {
            Directory.CreateDirectory(dir);
            return colors.Select(color =>
            {
                string path = Path.Combine(dir, color.Name + ".jpg");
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
        /// The window the panels work for: its library, picture list, selection and current view.
        /// </summary>
        private class Shell : IShellViewModel, IWindowModel
        {
            public IShellView View { get; set; }
            public ObservableCollection<IPicture> SelectedPics { get; set; }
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
        /// A thumbnail grid of an album or of a smart list.
        /// </summary>
        private class GridView : IAlbumView, IPicturesView
        {
            public IAlbumViewModel ViewModel { get; set; }
            IPicturesViewModel IPicturesView.ViewModel { get; set; }
            public void SelectAll() { }
            public void UnSelectAll() { }
            public void ShowPicture(IPicture currentPicture) { }
            public void UpdateThumbs() { }
        }

        /// <summary>
        /// The album covers: a rename is the user typing NewName into the cover's name box.
        /// </summary>
        private class EventsView : IEventsView
        {
            public string NewName;
            public IAlbumCover Renamed;
            public IEventsViewModel ViewModel { get; set; }
            public void InitiateRename(IAlbumCover cover)
            {
                Renamed = cover;
                var vm = (EventsViewModel)ViewModel;
                vm.AlbumNameChanging = true;
                cover.CurrentAlbum.Name = NewName;
                vm.AlbumNameChanging = false;
            }
            public void RefreshThumbs() { }
        }

        /// <summary>
        /// The camera's grid, with the field where the user types the album to import into.
        /// </summary>
        private class DeviceView : IDeviceView
        {
            public bool Cleared;
            public IDeviceViewModel ViewModel { get; set; }
            public void SelectAll() { }
            public void UnSelectAll() { }
            public void ClearAlbumField() { Cleared = true; }
        }

        /// <summary>
        /// The alert dialog, answered with Answer.
        /// </summary>
        private class Alert : IAlertViewModel
        {
            public bool Answer;
            public object MyContext { get; set; }
            public string Caption { get; set; }
            public string Message { get; set; }
            public string SubMessage { get; set; }
            public string Link { get; set; }
            public string LinkText { get; set; }
            public AlertButton AlertButtons { get; set; }
            public bool SelectResult { get; set; }
            public string ActionText { get; set; }
            public object ActionToPublish { get; set; }
            public AlsarelUIEventArgs ActionArgs { get; set; }
            public string AlternateActionText { get; set; }
            public object AlternateActionToPublish { get; set; }
            public AlsarelUIEventArgs AlternateActionArgs { get; set; }
            public void ShowAlert() { SelectResult = Answer; }
            public void ShowAlert(bool useLargeDialog) { SelectResult = Answer; }
            public void ShowAlert(INotification notification) { SelectResult = Answer; }
        }

        /// <summary>
        /// The user settings store App hands the app model, kept in memory.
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
            public NG.Player.NGPlayerQuality PictureQuality { get; set; }
            public AdjustmentsSaved AdjustmentSelections { get; set; }
            public bool LenticularAntiAliasImages { get; set; }
            public int LenticularNumberOfFrames { get; set; }
            public UIExportType LastExportType { get; set; }
        }
    }
}
