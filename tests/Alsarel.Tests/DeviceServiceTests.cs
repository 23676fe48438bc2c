using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Images.Provider;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.UI.Images.Provider.Common.Events;
using Alsarel.UI.Models;
using LFWrapper;
using Microsoft.Practices.Prism.Events;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace Alsarel.Tests
{
    /// <summary>
    /// The camera and web service jobs: the engine started through LibraryProvider as the
    /// bootstrapper registers it, the camera taken as App takes it, and the rest through the
    /// provider's events. The stand-ins' folders (the tests' App.config) sit beside the tests.
    /// </summary>
    [Collection("Engine")]
    public class DeviceServiceTests : IDisposable
    {
        private readonly string _camera = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Camera");
        private readonly string _root = Path.Combine(Path.GetTempPath(), "AlsarelDeviceTests", Guid.NewGuid().ToString("N"));
        private IEventAggregator _events;
        private ILibraryProvider _provider;
        private IApp _app;

        public DeviceServiceTests()
        {
            IUnityContainer container = new UnityContainer();
            container.RegisterInstance<IEventAggregator>(new EventAggregator());
            container.RegisterType<ILibraryProvider, LibraryProvider>(new ContainerControlledLifetimeManager());
            container.RegisterType<ILibraryService, LibraryService>(new ContainerControlledLifetimeManager());
            _events = container.Resolve<IEventAggregator>();
            _provider = container.Resolve<ILibraryProvider>();
            _app = _provider.GetApp("tests");
        }

        /// <summary>
        /// Takes the camera's folder away, and with it the camera, as the manager finds when it
        /// looks again.
        /// </summary>
        public void Dispose()
        {
            foreach (string folder in new[] { _camera, _root, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebService") })
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
            _app.UsbCameraManager.OnAppInit();
        }

        [Fact]
        public void ImportingFromTheCameraCopiesItsPicturesIntoTheAlbum()
        {
            IUsbCamera camera = ConnectCamera(Color.Red, Color.Green);
            ILibrary library = _app.LibraryManager.CreateNewLibrary(Path.Combine(_root, "Library"));
            IAlbum album = library.CreateAlbum("Camera");

            // As the device view's import command: nothing selected imports every picture.
            WaitUntilDone(camera.ImportSelectedInto(library, album, new ObservableCollection<IPicture>(), false, false));

            Assert.Equal(2, album.Pictures.Count);
            Assert.Equal(2, library.GetSpecialAlbum(NGPictureListFilter.All).Pictures.Count);
            Assert.Equal(NGUsbCameraState.NGUsbCameraStateNormal, camera.State);

            // With the new-pictures filter, pictures already in the library are not imported again.
            WaitUntilDone(camera.ImportSelectedInto(library, null, new ObservableCollection<IPicture>(), true, false));

            Assert.Equal(2, library.GetSpecialAlbum(NGPictureListFilter.All).Pictures.Count);
        }

        [Fact]
        public void DeletingCameraPicturesRemovesTheirFiles()
        {
            IUsbCamera camera = ConnectCamera(Color.Red, Color.Green);
            List<IPicture> pics = camera.Library.GetSpecialAlbum(NGPictureListFilter.Recents).Pictures.Take(1).ToList();

            var deleted = Receive<DeleteDevicePicturesEvent, AlsarelUIEventArgs>(() => _provider.DeleteDevicePictures(camera, pics));

            Assert.Same(camera, deleted.Context);
            Assert.Single(Directory.GetFiles(_camera).Select(Path.GetFileName));
            Assert.Single(camera.Library.GetSpecialAlbum(NGPictureListFilter.Recents).Pictures);
        }

        [Fact]
        public void SigningInNeedsAPasswordAndGivesATokenThatSignsInAgain()
        {
            IServerLibrary server = Receive<ServerConnectionEvent, IServerLibrary>(() => _provider.GetServerConnection("production"));

            IOperationStatus failed = Receive<LoggingInEvent, IOperationStatus>(() => _provider.LoginWithUserCredentials(server, "me@example.org", string.Empty));

            Assert.Equal(NGOperationState.Done, failed.State);
            Assert.True(failed.Error);
            Assert.False(server.LoggedIn);

            IOperationStatus signedIn = Receive<LoggingInEvent, IOperationStatus>(() => _provider.LoginWithUserCredentials(server, "me@example.org", "secret"));

            Assert.Equal(NGOperationState.Done, signedIn.State);
            Assert.False(signedIn.Error);
            Assert.True(server.LoggedIn);

            // App keeps the token and signs in with it when it next connects.
            IServerLibrary later = Receive<ServerConnectionEvent, IServerLibrary>(() => _provider.GetServerConnection("production"));
            Receive<LoggingInEvent, IOperationStatus>(() => _provider.LoginWithAuthenticationToken(later, server.AuthenticationToken));

            Assert.True(later.LoggedIn);
        }

        [Fact]
        public void SharingPostsTheSelectedPicturesAsAWebAlbum()
        {
            IUsbCamera camera = ConnectCamera(Color.Blue);
            IServerLibrary server = Receive<ServerConnectionEvent, IServerLibrary>(() => _provider.GetServerConnection("production"));
            Receive<LoggingInEvent, IOperationStatus>(() => _provider.LoginWithUserCredentials(server, "me@example.org", "secret"));
            NGPostParams post = new NGPostParams { Title = "Trip", Description = "Our trip", MakePublic = true, PicsToPost = camera.Library.GetSpecialAlbum(NGPictureListFilter.Recents).Pictures.ToList() };
            object context = new object();

            var uploaded = Receive<PicturesUploadedEvent, AlsarelUIEventArgs>(() => _provider.UploadPictures(context, server, post));

            Assert.Same(context, uploaded.Context);
            IOperationStatus status = Assert.IsAssignableFrom<IOperationStatus>(uploaded.Payload);
            Assert.Equal(NGOperationState.Done, status.State);
            Assert.False(status.Error);
            ISimpleWebAlbum album = Assert.Single(server.WebAlbums);
            Assert.Equal("Our trip", album.Description);
        }

        /// <summary>
        /// Puts one tiny picture of each colour on the camera (its folder) and lets the camera
        /// manager look again, as App does once the engine is up.
        /// </summary>
        private IUsbCamera ConnectCamera(params Color[] colors)
        {
            Directory.CreateDirectory(_camera);
            foreach (Color color in colors)
            {
                using (var bitmap = new Bitmap(8, 6))
                {
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.Clear(color);
                    }
                    bitmap.Save(Path.Combine(_camera, color.Name + ".jpg"), ImageFormat.Jpeg);
                }
            }
            _app.UsbCameraManager.OnAppInit();
            return Assert.Single(_app.UsbCameraManager.UsbCameras);
        }

        /// <summary>
        /// Waits until the operation is Done, for at most a minute.
        /// </summary>
        private static void WaitUntilDone(IOperationStatus operation)
        {
            Assert.True(SpinWait.SpinUntil(() => operation.State == NGOperationState.Done, 60000), "The operation did not finish.");
        }

        /// <summary>
        /// Runs the job and pumps the dispatcher until TEvent comes, for at most a minute.
        /// </summary>
        private TPayload Receive<TEvent, TPayload>(Action job) where TEvent : CompositePresentationEvent<TPayload>, new()
        {
            var frame = new DispatcherFrame();
            bool received = false;
            TPayload payload = default(TPayload);
            _events.GetEvent<TEvent>().Subscribe(p => { received = true; payload = p; frame.Continue = false; }, ThreadOption.UIThread, true);
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
            using (new Timer(s => dispatcher.BeginInvoke(new Action(() => frame.Continue = false)), null, 60000, Timeout.Infinite))
            {
                job();
                if (!received)
                {
                    Dispatcher.PushFrame(frame);
                }
            }
            Assert.True(received, typeof(TEvent).Name + " was not published.");
            return payload;
        }
    }
}
