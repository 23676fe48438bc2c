/*
 * Drives the images module's view models and the depth effect session against a fresh library,
 * acting on them the way a user would. Each test gets its own fixture. The constructor maps the
 * view-model and view interfaces in the container, creates a library named "Images", takes its
 * first album as the import target, and makes that library the shell's current one. Tests trigger
 * work by executing commands or by publishing on the shared event aggregator. They catch published
 * arguments with Receive and wait with PumpUntil on the state they then assert. Dispose deletes
 * the camera folder that ConnectCamera fills.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using Alsarel.UI.App.Module.Common.ViewModel;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Common.Interfaces;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Images.Provider.Common.Events;
using Alsarel.UI.Models;
using LFWrapper;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Xunit;

namespace Alsarel.Tests
{
    /// <summary>
    /// The picture panel jobs through the view models of the images module, with the library
    /// provider and the engine behind them. The test thread plays the UI thread; the views are
    /// stand-ins that act as the user would.
    /// </summary>
    [Collection("Engine")]
    public class ImagesModuleTests : TestHost
    {
        /// <summary>
        /// The app setting UsbCameraFolder is resolved against the test's base directory.
        /// ConnectCamera recreates this folder for each test that uses it, and Dispose removes it
        /// afterwards.
        /// </summary>
        private readonly string _camera = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["UsbCameraFolder"]);
        /// <summary>
        /// A new shell is made per test. Tests set its CurrentContext to choose which view model it
        /// treats as current, and read its Pictures to see what was loaded.
        /// </summary>
        private readonly TestShell _shell = new TestShell();
        private readonly ILibrary _library;
        private readonly IAlbum _album;

        public ImagesModuleTests()
        {
            // RegisterType without a lifetime manager is transient in Unity, so each Resolve
            // builds a new view model. Both grid interfaces map to GridView, so the album and
            // library lists each get their own GridView.
            _container.RegisterType<IAlbumViewModel, AlbumViewModel>();
            _container.RegisterType<IPicturesViewModel, PicturesViewModel>();
            _container.RegisterType<IAlbumView, GridView>();
            _container.RegisterType<IPicturesView, GridView>();
            _container.RegisterType<IAlertViewModel, AlertViewModel>();
            // Tests import into this album by default and compare the library's special albums
            // against it.
            _library = NewLibrary("Images");
            _album = _library.Albums.First();
            _shell.CurrentLibrary = _library;
        }

        /// <summary>
        /// The base cleanup runs first. The Exists check is needed because most tests never call
        /// ConnectCamera, and Directory.Delete throws on a missing folder.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (Directory.Exists(_camera))
            {
                Directory.Delete(_camera, true);
            }
        }

        [Fact]
        public void PanelOpensASmartListAndAnAlbumAndGoesBack()
        {
            // The second album holds only the first picture, so its list (one picture) can be told
            // apart from the "All" list (two pictures).
            List<IPicture> pics = ImportPictures(Color.Red, Color.Green);
            IAlbum other = _library.CreateAlbum("Other");
            other.AddPictures(pics.Take(1).ToList());
            var panel = _container.Resolve<ImagePanelController>();
            // Setting MyContext to the shell ties the panel to the shell that the published events
            // carry as Context.
            panel.MyContext = _shell;

            // The "All" payload asks for the library's full list. PumpUntil then waits until both
            // pictures have loaded before the panel's view is checked.
            Receive<PicturesLoadedEvent, AlsarelUIEventArgs>(() => _events.GetEvent<ShowPictureLibraryEvent>().Publish(new AlsarelUIEventArgs { Context = _shell, Payload = "All" }));
            PumpUntil(() => _shell.Pictures != null && _shell.Pictures.Count == 2);
            var list = Assert.IsAssignableFrom<IPicturesViewModel>(_shell.CurrentContext);
            Assert.Same(list.View, panel.CurrentImagesPanelView);

            // The album switch needs no pumping, because its asserts run straight after Publish.
            _events.GetEvent<ShowAlbumEvent>().Publish(new AlsarelUIEventArgs { Context = _shell, Payload = other });
            var album = Assert.IsAssignableFrom<IAlbumViewModel>(_shell.CurrentContext);
            Assert.Same(album.View, panel.CurrentImagesPanelView);
            Assert.Equal(new[] { pics[0] }, _shell.Pictures);

            // Going back must restore the same list view model instance (checked with
            // Assert.Same), not a rebuilt one, with its "All" filter kept.
            Receive<PicturesLoadedEvent, AlsarelUIEventArgs>(() => _events.GetEvent<GoBackEvent>().Publish(new AlsarelUIEventArgs { Context = _shell }));
            PumpUntil(() => _shell.Pictures.Count == 2);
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

            // The selection is set the way the grid sets it, through UpdateSelectionCommand. The
            // flag and rating commands then act on these two pictures.
            album.UpdateSelectionCommand.Execute(pics.Take(2).ToList());
            album.FlagCommand.Execute(null);
            // The rating arrives as a string, as a menu's command parameter would; "4" ends up as
            // Rating 4 on each selected picture and leaves the third at 0.
            album.RatingsCommand.Execute("4");
            // Ids sorts the ids, so the order in which the special album lists its pictures does
            // not matter.
            Assert.Equal(Ids(pics.Take(2)), Ids(_library.GetSpecialAlbum(NGPictureListFilter.Flagged).Pictures));
            Assert.All(pics.Take(2), p => Assert.Equal(4, p.Rating));
            Assert.Equal(0, pics[2].Rating);

            // The new selection is pictures 1 and 2. Picture 1 was already flagged and rated, so
            // rejecting it overlaps the earlier edits.
            album.UpdateSelectionCommand.Execute(pics.Skip(1).ToList());
            var rejected = Receive<PicturesRejectedEvent, AlsarelUIEventArgs>(() => album.RejectCommand.Execute(null));
            // The event's payload is compared in order against the selection, not through Ids.
            Assert.Equal(pics.Skip(1), (IEnumerable<IPicture>)rejected.Payload);
            Assert.Equal(Ids(pics.Skip(1)), Ids(_library.GetSpecialAlbum(NGPictureListFilter.Rejected).Pictures));
            // Rejected pictures leave the album's grid unless it shows them.
            Assert.Equal(Ids(pics.Take(1)), Ids(album.CurrentPictures));

            // With the same selection still current, passing (sbyte)-1 as the parameter leaves the
            // Rejected special album empty again.
            album.RejectCommand.Execute((sbyte)-1);
            Assert.Empty(_library.GetSpecialAlbum(NGPictureListFilter.Rejected).Pictures);
        }

        [Fact]
        public void DropOnTheLibraryGridMakesANewAlbum()
        {
            List<IPicture> pics = ImportPictures(Color.Red, Color.Green);
            var list = (PicturesViewModel)_container.Resolve<IPicturesViewModel>();
            list.MyContext = _shell;

            // This is the library grid's drop handler with no target album. Dropping the pictures
            // makes an album and publishes SwitchToAlbumEvent, whose arguments are returned here.
            var created = Receive<SwitchToAlbumEvent, AlsarelUINewAlbumEventArgs>(() => list.AddNew(null, this, pics.Cast<object>().ToArray(), false, null));

            IAlbum album = Assert.IsAssignableFrom<IAlbum>(created.Payload);
            // ShouldEditName asks the receiver to open the new album's name for editing straight
            // away.
            Assert.True(created.ShouldEditName);
            Assert.Contains(album, _library.Albums);
            // The new album must not take the name "Trip", which the rename test below shows is
            // already held by another album.
            Assert.NotEqual("Trip", album.Name);
            Assert.Equal(pics, album.Pictures);
        }

        [Fact]
        public void EventsRenamesAndDeletesAnAlbum()
        {
            IAlbum second = _library.CreateAlbum("Second");
            var view = new EventsView();
            var alert = new AlertView();
            // DeleteAlbumCommand gets its confirmation dialog from the container, so the alert
            // view must be registered before the command runs.
            _container.RegisterInstance<IAlertView>(alert);
            // The events view model is built by hand so that the test can pass its own view and
            // read what the rename recorded.
            var events = new EventsViewModel(_events, new RegionManager(), _container, view, _appModel, _provider);
            events.MyContext = _shell;
            var cover = new AlbumCover { CurrentAlbum = second };
            events.CurrentAlbumCover = cover;
            events.UpdateSelectionCommand.Execute(new List<object> { cover });
            // The cover is both the current cover and the selection, so the rename and delete
            // commands act on the second album.
            events.UpdateMenuContext(null);

            // A name that another album has is made unique when the rename ends.
            view.NewName = "Trip";
            events.RenameAlbumCommand.Execute(null);
            Assert.Same(cover, view.Renamed);
            Assert.StartsWith("Trip", second.Name);
            Assert.Equal(1, _library.Albums.Count(a => a.Name == "Trip"));

            // The answer is set before the command runs because the command asks its question
            // while executing. "No" leaves the album in place.
            alert.Answer(false);
            events.DeleteAlbumCommand.Execute(null);
            // The question is asked with Yes and No buttons.
            Assert.Equal(AlertButton.YesNo, alert.ViewModel.AlertButtons);
            Assert.Contains(second, _library.Albums);

            alert.Answer(true);
            // On "Yes" the album is removed and AlbumRemovedEvent is published with the album
            // collection as its argument.
            Receive<AlbumRemovedEvent, ObservableCollection<IAlbum>>(() => events.DeleteAlbumCommand.Execute(null));
            Assert.DoesNotContain(second, _library.Albums);
            // Deleting the second album leaves the import album in the library.
            Assert.Contains(_album, _library.Albums);
        }

        [Fact]
        public void DepthEffectEditIsUndoneAndRedone()
        {
            IPicture pic = ImportPictures(Color.Red)[0];
            // Loading a session binds the picture to the aggregator. The session's undo and redo
            // stacks start empty, which the later count checks rely on.
            IDepthFXSession session = new DepthFXSessionInfo().LoadSession(pic, _events);
            FilterContainer container = session.CreateContainer();
            // A new container, and a mask added to it, start enabled, editable and at full blend.
            FilterMask mask = container.CreateMask(0, FilterMaskType.Shape2D);
            Assert.True(container.IsEnabled && container.CanEdit && mask.IsEnabled && mask.CanEdit);
            Assert.Equal(100, mask.Mask2DRadial.Blend);
            int before = container.Blend;
            Assert.Equal(100, before);

            // Blend is a percentage, and the engine property holds it as a fraction: 40 becomes
            // 0.4, compared to three decimals. The change pushes exactly one undo command.
            container.Blend = 40;
            Assert.Equal(0.4f, container.Container.GetFloatProperty("colorCombineBlend"), 3);
            Assert.Equal(1, session.UndoStack.Count);

            // As the depth FX toolbar does: undo moves the edit to the redo stack, redo moves it back.
            IDfxCommand edit = session.UndoStack.Pop();
            edit.Undo();
            session.RedoStack.Push(edit);
            // Undo restores 100, which is 1.0 on the engine side, and the popped command is no
            // longer on the undo stack.
            Assert.Equal(before, container.Blend);
            Assert.Equal(before / 100f, container.Container.GetFloatProperty("colorCombineBlend"), 3);
            Assert.Equal(0, session.UndoStack.Count);

            edit = session.RedoStack.Pop();
            // Execute re-applies 40 (0.4), and pushing the command back gives an undo count of 1
            // again.
            edit.Execute();
            session.UndoStack.Push(edit);
            Assert.Equal(40, container.Blend);
            Assert.Equal(0.4f, container.Container.GetFloatProperty("colorCombineBlend"), 3);
            Assert.Equal(1, session.UndoStack.Count);
        }

        [Fact]
        public void DeviceImportsTheSelectedCameraPictures()
        {
            // Three pictures are placed on the camera. Setting CurrentDevice below lists all three
            // before anything is selected.
            IUsbCamera camera = ConnectCamera(Color.Red, Color.Green, Color.Blue);
            var view = new DeviceView();
            var device = new DeviceViewModel(_events, new RegionManager(), _container, view, _appModel, _provider);
            device.MyContext = _shell;
            device.CurrentDevice = camera;
            Assert.Equal(3, device.CurrentPictures.Count);

            // Only two of the three are selected, so the import must skip the third.
            device.UpdateSelectionCommand.Execute(device.CurrentPictures.Take(2).ToList());
            device.ImportAlbumName = "From camera";
            // Import publishes SwitchToAlbumEvent right away with the new album, named from
            // ImportAlbumName. The transfer itself finishes later.
            var switched = Receive<SwitchToAlbumEvent, AlsarelUINewAlbumEventArgs>(() => device.ImportPicturesCommand.Execute(null));

            IAlbum album = Assert.IsAssignableFrom<IAlbum>(switched.Payload);
            Assert.Equal("From camera", album.Name);
            Assert.Contains(album, _library.Albums);
            // The wait ends only when both pictures are in the album and the camera has returned
            // to its normal state, so the counts below are final.
            PumpUntil(() => album.Pictures.Count == 2 && camera.State == NGUsbCameraState.NGUsbCameraStateNormal);
            // The whole library holds 2 pictures, not 3, which confirms that only the selection
            // was imported.
            Assert.Equal(2, _library.GetSpecialAlbum(NGPictureListFilter.All).Pictures.Count);
            Assert.True(view.Cleared);
            // After importing, the view's album field is cleared and the name property is reset to
            // null.
            Assert.Null(device.ImportAlbumName);
        }

        [Fact]
        public void DeviceDeletesTheSelectedCameraPicturesWhenConfirmed()
        {
            IUsbCamera camera = ConnectCamera(Color.Red, Color.Green);
            var alert = new AlertView();
            // The "Yes" answer is set up front, so the delete goes ahead when the command asks for
            // confirmation.
            alert.Answer(true);
            _container.RegisterInstance<IAlertView>(alert);
            var device = new DeviceViewModel(_events, new RegionManager(), _container, new DeviceView(), _appModel, _provider);
            device.MyContext = _shell;
            device.CurrentDevice = camera;
            device.UpdateSelectionCommand.Execute(device.CurrentPictures.Take(1).ToList());

            // Deleting publishes DeleteDevicePicturesEvent with the camera as its Context.
            var deleted = Receive<DeleteDevicePicturesEvent, AlsarelUIEventArgs>(() => device.DeleteCommand.Execute(null));

            Assert.Equal(AlertButton.YesNo, alert.ViewModel.AlertButtons);
            Assert.Same(camera, deleted.Context);
            // One of the two files remains in the camera folder, and the camera's own library
            // lists one picture in Recents.
            Assert.Single(Directory.GetFiles(_camera));
            Assert.Single(camera.Library.GetSpecialAlbum(NGPictureListFilter.Recents).Pictures);
        }

        [Fact]
        public void DraggingPicturesWithinAnAlbumReordersThem()
        {
            List<IPicture> pics = ImportPictures(Color.Red, Color.Green, Color.Blue, Color.Yellow);
            AlbumViewModel album = ShowAlbum();

            // As the album grid's drop target calls it: dropped on the last picture, the second
            // stands before it; dropped on the free space, the first goes to the end.
            album.Insert(album, pics[3], new object[] { pics[1] }, false, album);
            // Traced from [0,1,2,3]: taking out 1 gives [0,2,3], and inserting it before 3 gives
            // [0,2,1,3]. PumpUntil waits because the reordered list shows up later.
            PumpUntil(() => album.CurrentPictures.SequenceEqual(new[] { pics[0], pics[2], pics[1], pics[3] }));
            // Dropping on the album itself appends: taking 0 out of [0,2,1,3] and adding it at the
            // end gives [2,1,3,0].
            album.AddNew(album, album, new object[] { pics[0] }, false, album);
            PumpUntil(() => album.CurrentPictures.SequenceEqual(new[] { pics[2], pics[1], pics[3], pics[0] }));
        }

        [Fact]
        public void ANewSortOrderReachesTheGrid()
        {
            List<IPicture> pics = ImportPictures(Color.Red, Color.Green, Color.Blue);
            // The ratings 1, 3 and 2 put picture 0 lowest, picture 2 in the middle and picture 1
            // highest.
            pics[0].Rating = 1;
            pics[1].Rating = 3;
            pics[2].Rating = 2;
            AlbumViewModel album = ShowAlbum();

            // Setting SortField re-sorts at once, with no pumping: ascending by rating gives 0, 2,
            // 1, and toggling the direction gives 1, 2, 0.
            album.SortField = "Rating";
            Assert.Equal(new[] { pics[0], pics[2], pics[1] }, album.CurrentPictures);
            album.ToggleSortDirectionCommand.Execute(null);
            Assert.Equal(new[] { pics[1], pics[2], pics[0] }, album.CurrentPictures);
        }

        [Fact]
        public void ImportedCameraPicturesLeaveTheOnlyNewList()
        {
            IUsbCamera camera = ConnectCamera(Color.Red, Color.Green);
            // The app model's filter is switched on before the device view model is built, so the
            // camera's list starts with only new pictures; here both pictures are new.
            _appModel.IsNewFilterOn = true;
            var device = new DeviceViewModel(_events, new RegionManager(), _container, new DeviceView(), _appModel, _provider);
            device.MyContext = _shell;
            device.CurrentDevice = camera;
            Assert.Equal(2, device.CurrentPictures.Count);

            // Nothing is selected, yet the wait below expects both pictures in the library.
            Receive<SwitchToAlbumEvent, AlsarelUINewAlbumEventArgs>(() => device.ImportPicturesCommand.Execute(null));
            PumpUntil(() => _library.GetSpecialAlbum(NGPictureListFilter.All).Pictures.Count == 2 && camera.State == NGUsbCameraState.NGUsbCameraStateNormal);

            // Once imported, the pictures are no longer new, so the filtered list is empty and the
            // import command is disabled.
            Assert.Empty(device.CurrentPictures);
            Assert.False(device.ImportPicturesCommand.CanExecute(null));
        }

        [Fact]
        public void DeviceNewPicturesFilterTogglesWithNoCamera()
        {
            var device = new DeviceViewModel(_events, new RegionManager(), _container, new DeviceView(), _appModel, _provider);
            device.MyContext = _shell;

            // Flipping the filter with no camera set must not fail. The list stays null and import
            // stays disabled.
            device.IsNewFilterOn = !device.IsNewFilterOn;

            Assert.Null(device.CurrentPictures);
            Assert.False(device.ImportPicturesCommand.CanExecute(null));
        }

        [Fact]
        public void FirmwareUpdateIsUnavailableWhileTheCameraTransfers()
        {
            IUsbCamera camera = ConnectCamera(Color.Red);
            var device = new DeviceViewModel(_events, new RegionManager(), _container, new DeviceView(), _appModel, _provider);
            device.MyContext = _shell;
            device.CurrentDevice = camera;
            var canUpdate = new List<bool>();
            // Each CanExecuteChanged records what CanExecute returns at that moment.
            device.UpdateFirmwareCommand.CanExecuteChanged += (sender, e) => canUpdate.Add(device.UpdateFirmwareCommand.CanExecute(null));

            Receive<SwitchToAlbumEvent, AlsarelUINewAlbumEventArgs>(() => device.ImportPicturesCommand.Execute(null));
            // An import raises the change twice: firmware update turns unavailable when the
            // transfer starts and available when it ends, giving [false, true].
            PumpUntil(() => canUpdate.Count == 2 && camera.State == NGUsbCameraState.NGUsbCameraStateNormal);

            Assert.Equal(new[] { false, true }, canUpdate);
        }

        [Fact]
        public void GoingBackFromTheFirstViewKeepsIt()
        {
            var panel = _container.Resolve<ImagePanelController>();
            panel.MyContext = _shell;
            Receive<PicturesLoadedEvent, AlsarelUIEventArgs>(() => _events.GetEvent<ShowPictureLibraryEvent>().Publish(new AlsarelUIEventArgs { Context = _shell, Payload = "All" }));
            var list = Assert.IsAssignableFrom<IPicturesViewModel>(_shell.CurrentContext);

            // Nothing lies before the first view, so going back keeps the same view model and
            // panel view.
            _events.GetEvent<GoBackEvent>().Publish(new AlsarelUIEventArgs { Context = _shell });

            Assert.Same(list, _shell.CurrentContext);
            Assert.Same(list.View, panel.CurrentImagesPanelView);
        }

        [Fact]
        public void WebAlbumKeepsTheSavedDescendingSort()
        {
            _appModel.WebAlbumsSortField = "ViewsCount";
            _appModel.WebAlbumsSortAscending = false;

            // The saved field and direction are read when the view model is constructed, and the
            // ascending setting is not written back as true.
            var webAlbum = new WebAlbumViewModel(_events, new RegionManager(), _container, new WebAlbumView(), _provider, _appModel);

            Assert.Equal("ViewsCount", webAlbum.SortField);
            Assert.Equal(ListSortDirection.Descending, webAlbum.SortDirection);
            Assert.False(_appModel.WebAlbumsSortAscending);
        }

        /// <summary>
        /// Pictures dropped onto an empty playlist play in turn, each for its animation's length,
        /// and playback stops at the end of the timeline.
        /// </summary>
        [Fact]
        public void PlaylistPlaysEachDroppedPictureInTurnAndStops()
        {
            List<IPicture> pics = ImportPictures(Color.Red, Color.Green);
            foreach (IPicture pic in pics)
            {
                // One frame is added to each picture's animation, so each playlist item has a
                // length on the timeline.
                pic.Animation.CreateAnimationFrame(pic, new NGPoint(), 1, 0, new NGPoint(), new NGPoint(), NGAnimationEffect.kNone, 0.3f, -1);
            }
            var playlist = new PlaylistViewModel(_events, new RegionManager(), _container, new PlaylistView(), _provider, _appModel);
            // The playlist starts empty, so the dropped pictures become its only items, in drop
            // order.
            playlist.CurrentPlaylist = new Playlist();
            playlist.AddNew(playlist, playlist, pics.ToArray<object>(), false, null);
            var shown = new List<IPicture>();
            // Every change of CurrentPicture is recorded, so the list shows the order of playback
            // and how many times each picture was shown.
            playlist.PropertyChanged += (sender, e) => { if (e.PropertyName == "CurrentPicture") shown.Add(playlist.CurrentPicture); };

            // The toggle passed to PumpUntil starts playback, and the wait ends when IsPlaying
            // turns false at the end of the timeline.
            PumpUntil(() => !playlist.IsPlaying, () => playlist.TogglePlaybackCommand.Execute(null));

            Assert.Equal(pics, shown);
            // The playhead stops exactly at TotalTime.
            Assert.Equal(playlist.TotalTime, playlist.PlayheadPosition);
        }

        /// <summary>
        /// This repeats the album setup of the flag test and makes the album the shell's current
        /// context.
        /// </summary>
        private AlbumViewModel ShowAlbum()
        {
            var album = (AlbumViewModel)_container.Resolve<IAlbumViewModel>();
            album.MyContext = _shell;
            album.CurrentAlbum = _album;
            _shell.CurrentContext = album;
            return album;
        }

        /// <summary>
        /// Ids are sorted so that sets can be compared regardless of order. Duplicates are kept, so
        /// a picture listed twice would still fail the comparison.
        /// </summary>
        private static IEnumerable<string> Ids(IEnumerable<IPicture> pictures)
        {
            return pictures.Select(p => p.Id).OrderBy(id => id);
        }

        private List<IPicture> ImportPictures(params Color[] colors)
        {
            // The files are made under "Images" and imported into the fixture's first album. Tests
            // index the result in the order of the colours passed.
            return Import(_library, _album, Pictures("Images", colors));
        }

        /// <summary>
        /// Puts one tiny picture of each colour on the camera (the folder App.config names, emptied
        /// first) and lets the camera manager look again, as App does once the engine is up.
        /// </summary>
        private IUsbCamera ConnectCamera(params Color[] colors)
        {
            // Clearing the folder first means files from an earlier call cannot add to the
            // camera's picture count.
            if (Directory.Exists(_camera))
            {
                Directory.Delete(_camera, true);
            }
            Pictures(_camera, colors);
            // The camera manager scans again for cameras after the folder has changed.
            _app.UsbCameraManager.OnAppInit();
            // Assert.Single fails unless exactly one camera was found, and otherwise returns it.
            return Assert.Single(_app.UsbCameraManager.UsbCameras);
        }

        /// <summary>
        /// The album covers: a rename is the user typing NewName into the cover's name box.
        /// </summary>
        private class EventsView : IEventsView
        {
            public string NewName;
            public IAlbumCover Renamed;
            public IEventsViewModel ViewModel { get; set; }
            /// <summary>
            /// The cover is recorded for the test's Assert.Same. The cast needs ViewModel to hold
            /// an EventsViewModel, and the name is changed only while AlbumNameChanging is true.
            /// </summary>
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
        /// The web album's grid, which only binds to its view model.
        /// </summary>
        private class WebAlbumView : IWebAlbumView
        {
            public IWebAlbumViewModel ViewModel { get; set; }
        }

        /// <summary>
        /// The playlist's timeline, which only binds to its view model.
        /// </summary>
        private class PlaylistView : IPlaylistView
        {
            public IPlaylistViewModel ViewModel { get; set; }
            public void UpdatePlayhead() { }
            public void KeepPlayheadInView() { }
        }

        /// <summary>
        /// A playlist held in memory: its items in order, each showing an animation.
        /// </summary>
        private class Playlist : IPlaylist
        {
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Id follows Name, so it stays null while Name is unset, as it is in the playlist
            /// test.
            /// </summary>
            public string Id { get { return Name; } }
            public string Name { get; set; }
            public int PlaylistItemCount { get { return PlaylistItems.Count; } }
            public IObservableNativeCollection<IPlaylistItem> PlaylistItems { get; } = new ObservableNativeCollection<IPlaylistItem>();
            public IEnumerator<IPlaylistItem> GetPlaylistItemsEnumerator() { return PlaylistItems.GetEnumerator(); }
            /// <summary>
            /// The item is only created here; it joins the playlist only when AddPlaylistItem or
            /// InsertPlaylistItem is called.
            /// </summary>
            public IPlaylistItem CreatePlaylistItem(IAnimation animation, NGPlaylistItemTransition transition, float duration)
            {
                return new PlaylistItem { Animation = animation, Transition = transition, TransitionDuration = duration };
            }
            public IPlaylistItem GetPlaylistItem(int index) { return PlaylistItems[index]; }
            public int IndexOfPlaylistItem(IPlaylistItem item) { return PlaylistItems.IndexOf(item); }
            public void AddPlaylistItem(IPlaylistItem item) { PlaylistItems.Add(item); }
            public void InsertPlaylistItem(int index, IPlaylistItem item) { PlaylistItems.Insert(index, item); }
            public bool RemovePlaylistItem(IPlaylistItem item) { return PlaylistItems.Remove(item); }
            /// <summary>
            /// The item at the index is looked up and removed by value, so if the same item appears
            /// twice, the first occurrence is the one removed.
            /// </summary>
            public bool RemovePlaylistItemAt(int index) { return PlaylistItems.Remove(PlaylistItems[index]); }
            /// <summary>
            /// Moving throws NotSupportedException, so any reorder of this playlist fails.
            /// </summary>
            public void MovePlaylistItems(IList<IPlaylistItem> itemsToMove, IPlaylistItem itemNewPositionReference) { throw new NotSupportedException(); }
        }

        private class PlaylistItem : IPlaylistItem
        {
            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// The item's id is its picture's id, taken through the animation.
            /// </summary>
            public string Id { get { return Animation.Picture.Id; } }
            public IAnimation Animation { get; set; }
            public NGPlaylistItemTransition Transition { get; set; }
            public float TransitionDuration { get; set; }
        }

        /// <summary>
        /// The camera's grid, with the field where the user types the album to import into.
        /// </summary>
        private class DeviceView : IDeviceView
        {
            /// <summary>
            /// Set by ClearAlbumField. The import test checks it to see that the album field was
            /// emptied after importing.
            /// </summary>
            public bool Cleared;
            public IDeviceViewModel ViewModel { get; set; }
            public void SelectAll() { }
            public void UnSelectAll() { }
            public void ClearAlbumField() { Cleared = true; }
        }
    }
}
