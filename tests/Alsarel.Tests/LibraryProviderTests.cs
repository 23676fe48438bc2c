using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Alsarel.UI.Common;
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
    /// The library jobs through LibraryProvider as the bootstrapper registers it, each read from the
    /// event it publishes back on the calling (UI) thread.
    /// </summary>
    [Collection("Engine")]
    public partial class LibraryProviderTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "AlsarelProviderTests", Guid.NewGuid().ToString("N"));
        private readonly object _context = new object();
        private IEventAggregator _events;
        private ILibraryProvider _provider;
        private IApp _app;
        private Exception _appException;
        private DispatcherFrame _frame;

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
        public void OpeningALibraryPublishesItForTheCaller()
        {
            Start();
            string path = NewLibrary("Open").Path;

            var opened = Receive<LibraryOpenedEvent, AlsarelUIEventArgs>(() => _provider.OpenLibrary(_context, path));

            Assert.Same(_context, opened.Context);
            ILibrary library = Assert.IsAssignableFrom<ILibrary>(opened.Payload);
            Assert.Equal(path, library.Path);
            Assert.Contains(library.Albums, a => a.Name == "Trip");
        }

        [Fact]
        public void CreatingALibraryPublishesItOrTheFailure()
        {
            Start();

            var created = Receive<LibraryCreatedEvent, AlsarelUIEventArgs>(() => _provider.CreateLibrary(_context, Path.Combine(_root, "New")));

            Assert.Same(_context, created.Context);
            ILibrary library = Assert.IsAssignableFrom<ILibrary>(created.Payload);
            // The service adds the library extension to a path without it.
            Assert.StartsWith(Path.Combine(_root, "New."), library.Path);
            Assert.True(Directory.Exists(library.Path));

            string file = Path.Combine(_root, "NotAFolder");
            File.WriteAllText(file, string.Empty);
            Assert.NotNull(Receive<LibraryCreatedFailureEvent, Exception>(() => _provider.CreateLibrary(_context, Path.Combine(file, "Lib"))));
        }

        [Fact]
        public void ImportingPicturesFillsTheAlbum()
        {
            Start();
            ILibrary library = NewLibrary("Import");
            IAlbum album = library.Albums.First();
            IAlbum folderAlbum = library.CreateAlbum("Folder");
            string[] files = Pictures("Files", Color.Red, Color.Green);
            string folder = Path.GetDirectoryName(Pictures("Folder", Color.Blue)[0]);
            var cover = new AlbumCover { CurrentAlbum = folderAlbum };
            var listedIndeterminate = new List<bool>();
            _app.OperationStatusCollection.OperationStatuses.CollectionChanged += (s, e) =>
                listedIndeterminate.AddRange((e.NewItems ?? new object[0]).Cast<IOperationStatus>().Select(op => op.IsIndeterminate));

            Receive<PicsImportedEvent, AlsarelUIEventArgs>(() => _provider.ImportLFPs(library, files, album));
            Receive<PicsImportedEvent, AlsarelUIEventArgs>(() => _provider.ImportLFPs(library, folder, folderAlbum));

            Assert.Equal(2, album.Pictures.Count);
            Assert.Equal(1, folderAlbum.Pictures.Count);
            Assert.Equal(3, library.GetSpecialAlbum(NGPictureListFilter.All).Pictures.Count);
            // The cover of the album that was empty shows its first picture.
            Assert.Same(folderAlbum.Pictures[0], cover.CurrentPicture);
            // An import is listed with its length known, which the picture view's progress bar asks.
            Assert.NotEmpty(listedIndeterminate);
            Assert.DoesNotContain(true, listedIndeterminate);
        }

        [Fact]
        public void LoadingAListPublishesItsPicturesForTheCaller()
        {
            Start();
            ILibrary library = ImportedLibrary("Load");

            // "All" is what the shell's show-all command asks for.
            var loaded = Receive<PicturesLoadedEvent, AlsarelUIEventArgs>(() => _provider.GetPictures(_context, library, "All"));

            Assert.Same(_context, loaded.Context);
            Assert.Equal(2, Assert.IsAssignableFrom<IPictureList>(loaded.Payload).Pictures.Count);
        }

        [Fact]
        public void DeletingPicturesRemovesThemFromTheLibrary()
        {
            Start();
            ILibrary library = ImportedLibrary("Delete");
            IAlbum album = library.Albums.First();
            List<IPicture> pics = album.Pictures.Take(1).ToList();
            var cover = new AlbumCover { CurrentAlbum = album };
            Assert.Same(pics[0], cover.CurrentPicture);

            var deleted = Receive<DeletePicturesEvent, AlsarelUIEventArgs>(() => _provider.DeletePictures(_context, pics));

            Assert.Same(_context, deleted.Context);
            Assert.Same(pics, deleted.Payload);
            Assert.Equal(1, album.Pictures.Count);
            // The album's cover moves on from the deleted picture.
            Assert.Same(album.Pictures[0], cover.CurrentPicture);
            Assert.Equal(1, library.GetSpecialAlbum(NGPictureListFilter.All).Pictures.Count);
        }

        [Fact]
        public void ExportingPicturesWritesOneFilePerName()
        {
            Start();
            ILibrary library = ImportedLibrary("Export");
            List<IPicture> pics = library.Albums.First().Pictures.ToList();
            string output = Directory.CreateDirectory(Path.Combine(_root, "Exported")).FullName;

            Receive<PicturesExportedEvent, object>(() => _provider.ExportPictures(pics, output, "Trip", NGExportType.RefocusedJpeg, ExportWarningOption.OverwriteExistingFiles, new List<string> { "Trip", "Trip-1" }));

            Assert.Equal(new[] { "Trip", "Trip-1" }, Directory.GetFiles(output).Select(Path.GetFileNameWithoutExtension).OrderBy(n => n));
        }

        /// <summary>
        /// Builds the provider as the bootstrapper's container does, on this thread, which then plays
        /// the UI thread: the aggregator delivers UIThread events through its dispatcher.
        /// </summary>
        private void Start()
        {
            IUnityContainer container = new UnityContainer();
            container.RegisterInstance<IEventAggregator>(new EventAggregator());
            container.RegisterType<ILibraryProvider, LibraryProvider>(new ContainerControlledLifetimeManager());
            container.RegisterType<ILibraryService, LibraryService>(new ContainerControlledLifetimeManager());
            _events = container.Resolve<IEventAggregator>();
            _provider = container.Resolve<ILibraryProvider>();
            _events.GetEvent<AppExceptionEvent>().Subscribe(OnAppException, ThreadOption.UIThread, true);
            _app = _provider.GetApp("tests");
            Assert.True(_appException == null, "The engine does not start: " + _appException);
            Directory.CreateDirectory(_root);
        }

        private void OnAppException(Exception e)
        {
            _appException = e;
            if (_frame != null)
            {
                _frame.Continue = false;
            }
        }

        /// <summary>
        /// Runs the job and pumps the dispatcher until TEvent comes, or AppExceptionEvent, for at
        /// most a minute.
        /// </summary>
        private TPayload Receive<TEvent, TPayload>(Action job) where TEvent : CompositePresentationEvent<TPayload>, new()
        {
            var frame = _frame = new DispatcherFrame();
            _appException = null;
            bool received = false;
            TPayload payload = default(TPayload);
            _events.GetEvent<TEvent>().Subscribe(p => { received = true; payload = p; frame.Continue = false; }, ThreadOption.UIThread, true);
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
            using (new Timer(s => dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => frame.Continue = false)), null, 60000, Timeout.Infinite))
            {
                job();
                if (!received)
                {
                    Dispatcher.PushFrame(frame);
                }
            }
            Assert.True(received, typeof(TEvent).Name + " was not published. " + _appException);
            return payload;
        }

        /// <summary>
        /// A library made by the engine, with the album "Trip".
        /// </summary>
        private ILibrary NewLibrary(string name)
        {
            ILibrary library = _app.LibraryManager.CreateNewLibrary(Path.Combine(_root, name));
            library.CreateAlbum("Trip");
            return library;
        }

        private ILibrary ImportedLibrary(string name)
        {
            ILibrary library = NewLibrary(name);
            string[] files = Pictures(name, Color.Red, Color.Green);
            Receive<PicsImportedEvent, AlsarelUIEventArgs>(() => _provider.ImportLFPs(library, files, library.Albums.First()));
            return library;
        }

        /// <summary>
        /// One tiny picture of each colour, in a folder of its own.
        /// </summary>
        private string[] Pictures(string folder, params Color[] colors)
        {
            string dir = Directory.CreateDirectory(Path.Combine(_root, "Source", folder)).FullName;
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
    }
}
