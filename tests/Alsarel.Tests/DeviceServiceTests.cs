using System;
using System.Collections.Generic;
using System.Configuration;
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
    /// The camera and web service jobs through LibraryProvider as the bootstrapper registers it
    /// (the camera taken as App takes it), each read from the event the provider publishes. The
    /// stand-ins' folders (the tests' App.config) sit beside the tests.
    /// </summary>
    [Collection("Engine")]
    public class DeviceServiceTests : IDisposable
    {
        private readonly string _camera = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Camera");
        private readonly string _user = Guid.NewGuid().ToString("N") + "@example.com";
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

        public void Dispose()
        {
            foreach (string folder in new[] { _camera, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["WebServiceFolder"], _user) })
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
        }

        [Fact]
        public void DeletingCameraPicturesRemovesTheirFiles()
        {
            IUsbCamera camera = ConnectCamera(Color.Red, Color.Green);
            List<IPicture> pics = camera.Library.GetSpecialAlbum(NGPictureListFilter.Recents).Pictures.Take(1).ToList();

            var deleted = Receive<DeleteDevicePicturesEvent, AlsarelUIEventArgs>(() => _provider.DeleteDevicePictures(camera, pics));

            Assert.Same(camera, deleted.Context);
            Assert.Single(Directory.GetFiles(_camera));
            Assert.Single(camera.Library.GetSpecialAlbum(NGPictureListFilter.Recents).Pictures);
        }

        [Fact]
        public void SigningInNeedsAPasswordAndGivesATokenThatSignsInAgain()
        {
            IServerLibrary server = Receive<ServerConnectionEvent, IServerLibrary>(() => _provider.GetServerConnection("production"));

            IOperationStatus failed = Receive<LoggingInEvent, IOperationStatus>(() => _provider.LoginWithUserCredentials(server, _user, string.Empty));

            Assert.Equal(NGOperationState.Done, failed.State);
            Assert.True(failed.Error);
            Assert.False(server.LoggedIn);

            IOperationStatus signedIn = Receive<LoggingInEvent, IOperationStatus>(() => _provider.LoginWithUserCredentials(server, _user, "secret"));

            Assert.Equal(NGOperationState.Done, signedIn.State);
            Assert.False(signedIn.Error);
            Assert.True(server.LoggedIn);

            // App keeps the token and signs in with it when it next connects.
            IServerLibrary later = Receive<ServerConnectionEvent, IServerLibrary>(() => _provider.GetServerConnection("production"));
            Receive<LoggingInEvent, IOperationStatus>(() => _provider.LoginWithAuthenticationToken(later, server.AuthenticationToken));

            Assert.True(later.LoggedIn);
        }

        /// <summary>
        /// Puts one tiny picture of each colour on the camera (its folder, emptied first) and lets
        /// the camera manager look again, as App does once the engine is up.
        /// </summary>
        private IUsbCamera ConnectCamera(params Color[] colors)
        {
            if (Directory.Exists(_camera))
            {
                Directory.Delete(_camera, true);
            }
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
