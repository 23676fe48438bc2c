/*
 * Drives the library jobs of LibraryProvider end to end against real folders under _root, and
 * checks both the event payloads and the library state afterwards. Each job runs inside Receive,
 * which waits for the named event and returns its payload, so the assertions after it see the job
 * finished. Shutdown followed by Start replaces the provider and app, so a reopened library has to
 * come from what was saved to disk. Pictures are written to disk by Pictures and brought in
 * through ImportLFPs; as the assertions show, the picture names follow the colour names.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Images.Provider;
using Alsarel.UI.Images.Provider.Common.Events;
using Alsarel.UI.Models;
using Xunit;

namespace Alsarel.Tests
{
    /// <summary>
    /// The library jobs through LibraryProvider as the bootstrapper registers it, each read from the
    /// event it publishes back on the calling (UI) thread; then albums, pictures and lists through
    /// the library it hands out, as the view models use them.
    /// </summary>
    [Collection("Engine")]
    public class LibraryProviderTests : TestHost
    {
        /// <summary>
        /// Any object serves as the context. The tests only check that the provider hands this same
        /// instance back in each event's Context, which lets a caller match a reply to its request.
        /// </summary>
        private readonly object _context = new object();

        [Fact]
        public void FirstStartOpensTheEmptyDefaultFolderAsALibrary()
        {
            // The folder exists and is empty before InitializeApp runs, which is the first-start
            // case. The assertions show it is opened as a compatible library; a folder holding
            // other files is refused in a later test.
            string path = Directory.CreateDirectory(Path.Combine(_root, "Default")).FullName;

            // InitializeApp answers with AppInitializedEvent, whose payload is the IApp whose
            // LibraryManager is checked below.
            IApp app = Receive<AppInitializedEvent, IApp>(() => _provider.InitializeApp(path, "tests"));

            Assert.Contains(app.LibraryManager.Libraries, l => l.Path == path);
            Assert.True(app.LibraryManager.LibraryExists(path));
            Assert.Equal(NGVersionCompatibility.kLibCompatible, app.LibraryManager.GetVersionState(path));
        }

        [Fact]
        public void CreatingALibraryPublishesItOrTheFailure()
        {
            // The path has no extension, so the path the event reports differs from the one passed
            // in, as the StartsWith check shows.
            var created = Receive<LibraryCreatedEvent, AlsarelUIEventArgs>(() => _provider.CreateLibrary(_context, Path.Combine(_root, "New")));

            Assert.Same(_context, created.Context);
            ILibrary library = Assert.IsAssignableFrom<ILibrary>(created.Payload);
            // The service adds the library extension to a path without it.
            Assert.StartsWith(Path.Combine(_root, "New."), library.Path);
            Assert.True(Directory.Exists(library.Path));

            // A plain file stands where a parent folder is needed, so the create cannot succeed.
            // The provider reports this through LibraryCreatedFailureEvent, with the exception as
            // the payload, instead of throwing to the caller.
            string file = Path.Combine(_root, "NotAFolder");
            File.WriteAllText(file, string.Empty);
            Assert.NotNull(Receive<LibraryCreatedFailureEvent, Exception>(() => _provider.CreateLibrary(_context, Path.Combine(file, "Lib"))));
        }

        [Fact]
        public void ALibraryReopensWithItsAlbumsPicturesAndMarks()
        {
            ILibrary library = ImportedLibrary("Reopen");
            IAlbum album = library.Albums.First();
            album.Name = "Summer";
            IPicture red = album.Pictures.First(p => p.Name == "Red");
            IPicture green = album.Pictures.First(p => p.Name == "Green");
            // A rating of -1 is the rejected mark; the Rejected list in
            // EachSmartListHoldsWhatItsFilterSays holds the picture rated -1.
            red.Rating = -1;
            green.Rating = 4;
            green.FlagStatus = true;
            // The parameters are read, changed and written back through the setter before the
            // restart, so the exposure change is what gets saved.
            IViewParameters view = green.ViewParameters;
            view.exposure = 1.5f;
            green.ViewParameters = view;

            // The restart drops everything held in memory, so every value checked below was read
            // back from disk. NotSame confirms the reopened library is a new object.
            _provider.Shutdown();
            Start();
            var opened = Receive<LibraryOpenedEvent, AlsarelUIEventArgs>(() => _provider.OpenLibrary(_context, library.Path));

            Assert.Same(_context, opened.Context);
            ILibrary reopened = Assert.IsAssignableFrom<ILibrary>(opened.Payload);
            Assert.NotSame(library, reopened);
            Assert.Equal(library.Path, reopened.Path);
            IAlbum summer = Assert.Single(reopened.Albums);
            Assert.Equal("Summer", summer.Name);
            // The picture order inside the album survives the reopen, so index 0 is Red and index
            // 1 is Green in the checks that follow.
            Assert.Equal(new[] { "Red", "Green" }, summer.Pictures.Select(p => p.Name));
            Assert.Equal(-1, summer.Pictures[0].Rating);
            Assert.Equal(4, summer.Pictures[1].Rating);
            Assert.True(summer.Pictures[1].FlagStatus);
            Assert.False(summer.Pictures[0].FlagStatus);
            Assert.Equal(1.5f, summer.Pictures[1].ViewParameters.exposure);
        }

        [Fact]
        public void AlbumNamesStayUniqueThroughCreateRenameAndRemove()
        {
            // As the first assertion shows, this library's first album is already named Trip.
            // Creating "Trip" gives Trip-copy, and creating "trip" gives trip-copy2. The name
            // check ignores case, while the suffix keeps the case that was asked for and counts
            // up.
            ILibrary library = NewLibrary("Albums");

            IAlbum second = library.CreateAlbum("Trip");
            IAlbum third = library.CreateAlbum("trip");
            Assert.Equal(new[] { "Trip", "Trip-copy", "trip-copy2" }, library.Albums.Select(a => a.Name));

            // Renaming to a name in use: the album view asks the library for a unique one.
            third.Name = "Trip";
            // Setting Name alone leaves the duplicate in place. GetUniqueName then renames the
            // album: Trip and Trip-copy are taken, so it becomes Trip-copy2, keeping the case of
            // the name just set.
            library.GetUniqueName(third);
            Assert.Equal("Trip-copy2", third.Name);

            // RemoveAlbums publishes AlbumRemovedEvent, with the removed albums as the payload.
            var removed = Receive<AlbumRemovedEvent, ObservableCollection<IAlbum>>(() => _provider.RemoveAlbums(library, new ObservableCollection<IAlbum> { second }));
            Assert.Same(second, removed.Single());
            Assert.Equal(new[] { "Trip", "Trip-copy2" }, library.Albums.Select(a => a.Name));
            // With Trip-copy removed, that name is free again, so the next unique name for Trip
            // reuses it instead of counting past copy2.
            Assert.Equal("Trip-copy", library.GetUniqueAlbumName("Trip"));
        }

        [Fact]
        public void ImportingPicturesFillsTheAlbum()
        {
            ILibrary library = NewLibrary("Import");
            IAlbum album = library.Albums.First();
            // The cover is made while folderAlbum is still empty. The later check therefore shows
            // that the cover picks up a picture added after it was made.
            IAlbum folderAlbum = library.CreateAlbum("Folder");
            string[] files = Pictures("Files", Color.Red, Color.Green);
            string folder = Path.GetDirectoryName(Pictures("Folder", Color.Blue)[0]);
            var cover = new AlbumCover { CurrentAlbum = folderAlbum };
            var listedIndeterminate = new List<bool>();
            // Records IsIndeterminate for each operation status added while the imports run. The
            // handler stays subscribed for the rest of the test.
            _app.OperationStatusCollection.OperationStatuses.CollectionChanged += (s, e) =>
                listedIndeterminate.AddRange((e.NewItems ?? new object[0]).Cast<IOperationStatus>().Select(op => op.IsIndeterminate));

            // One call imports a list of files and the next a whole folder. Each is waited for
            // through PicsImportedEvent before the next starts, so the counts below are final.
            Receive<PicsImportedEvent, AlsarelUIEventArgs>(() => _provider.ImportLFPs(library, files, album));
            Receive<PicsImportedEvent, AlsarelUIEventArgs>(() => _provider.ImportLFPs(library, folder, folderAlbum));

            Assert.Equal(2, album.Pictures.Count);
            Assert.Equal(1, folderAlbum.Pictures.Count);
            // The All special album counts the pictures of every album: 2 + 1 = 3.
            Assert.Equal(3, library.GetSpecialAlbum(NGPictureListFilter.All).Pictures.Count);
            // The cover of the album that was empty shows its first picture.
            Assert.Same(folderAlbum.Pictures[0], cover.CurrentPicture);
            // An import is listed with its length known, which the picture view's progress bar asks.
            Assert.NotEmpty(listedIndeterminate);
            Assert.DoesNotContain(true, listedIndeterminate);
        }

        [Fact]
        public void AlbumPicturesAreAddedMovedAndRemovedInOrder()
        {
            ILibrary library = NewLibrary("Order");
            // The import is given no target album, so the pictures are read from the All list. The
            // album used below is created empty afterwards.
            Receive<PicsImportedEvent, AlsarelUIEventArgs>(() => _provider.ImportLFPs(library, Pictures("Order", Color.Red, Color.Green, Color.Blue), null));
            // Sorted by name, the list is Blue, Green, Red, so all[0] is Blue and all[2] is Red.
            IList<IPicture> all = library.GetSpecialAlbum(NGPictureListFilter.All).Pictures.OrderBy(p => p.Name).ToList();
            IAlbum album = library.CreateAlbum("Ordered");
            var service = new LibraryService();

            // The second call adds Blue again. The album still holds three pictures in the first
            // order, so a picture already in the album is not added twice.
            service.AddPictures(album, all);
            service.AddPictures(album, all.Take(1).ToList());
            Assert.Equal(new[] { "Blue", "Green", "Red" }, album.Pictures.Select(p => p.Name));

            // Moving Red (all[2]) to index 0 shifts the others down, so Blue, Green, Red becomes
            // Red, Blue, Green.
            service.MovePictures(album, all.Skip(2).ToList(), 0);
            Assert.Equal(new[] { "Red", "Blue", "Green" }, album.Pictures.Select(p => p.Name));

            // Removing Blue goes through the provider and is answered by AlbumPictureRemovedEvent.
            // Blue leaves the album but stays in the library, as the All count of 3 shows.
            Receive<AlbumPictureRemovedEvent, IAlbum>(() => _provider.RemoveAlbumPicture(album, all[0]));
            Assert.Equal(new[] { "Red", "Green" }, album.Pictures.Select(p => p.Name));
            Assert.Equal(3, library.GetSpecialAlbum(NGPictureListFilter.All).PictureCount);
        }

        /// <summary>
        /// Each list as the provider loads it for the caller ("All" is what the shell's show-all
        /// command asks for).
        /// </summary>
        [Fact]
        public void EachSmartListHoldsWhatItsFilterSays()
        {
            ILibrary library = NewLibrary("Lists");
            string[] files = Pictures("Lists", Color.Red, Color.Green, Color.Blue);
            // Blue's file is dated two months back. LastWeek and LastMonth below leave Blue out,
            // so these lists go by the file's write time rather than by when the picture was
            // imported.
            File.SetLastWriteTime(files[2], DateTime.Now.AddMonths(-2));
            Receive<PicsImportedEvent, AlsarelUIEventArgs>(() => _provider.ImportLFPs(library, files, null));
            // Black comes from a second, later import, which makes it the only picture in
            // LastImported.
            Receive<PicsImportedEvent, AlsarelUIEventArgs>(() => _provider.ImportLFPs(library, Pictures("Later", Color.Black), null));
            Func<string, IPicture> picture = name => library.GetSpecialAlbum(NGPictureListFilter.All).Pictures.Single(p => p.Name == name);
            picture("Red").Rating = -1;
            picture("Green").FlagStatus = true;
            // Processing Blue for parallax puts it in PerspectiveShiftExists. ImagesShiftedEvent
            // arrives once the shift is done.
            Receive<ImagesShiftedEvent, IList<IPicture>>(() => _provider.ProcessForParallax(new[] { picture("Blue") }));

            Func<string, string[]> list = filter =>
            {
                // GetPictures takes the filter by name and answers with PicturesLoadedEvent, whose
                // payload is an IPictureList. The names are sorted so the checks do not depend on
                // list order.
                var loaded = Receive<PicturesLoadedEvent, AlsarelUIEventArgs>(() => _provider.GetPictures(_context, library, filter));
                Assert.Same(_context, loaded.Context);
                return Assert.IsAssignableFrom<IPictureList>(loaded.Payload).Pictures.Select(p => p.Name).OrderBy(n => n).ToArray();
            };
            Assert.Equal(new[] { "Black", "Blue", "Green", "Red" }, list("All"));
            Assert.Equal(new[] { "Red" }, list("Rejected"));
            Assert.Equal(new[] { "Green" }, list("Flagged"));
            Assert.Equal(new[] { "Blue" }, list("PerspectiveShiftExists"));
            Assert.Equal(new[] { "Black" }, list("LastImported"));
            Assert.Equal(new[] { "Black", "Green", "Red" }, list("LastWeek"));
            Assert.Equal(new[] { "Black", "Green", "Red" }, list("LastMonth"));
            Assert.Empty(list("Unprocessed"));
            // FilterBy on the All album applies the filters in memory; a rejected picture is not
            // among the Approved ones.
            Assert.DoesNotContain("Red", library.GetSpecialAlbum(NGPictureListFilter.All).FilterBy(NGPictureListFilter.Approved).Pictures.Select(p => p.Name));
        }

        [Fact]
        public void DeletingPicturesRemovesThemFromTheLibrary()
        {
            ILibrary library = ImportedLibrary("Delete");
            IAlbum album = library.Albums.First();
            List<IPicture> pics = album.Pictures.Take(1).ToList();
            // The cover starts on the first picture, which is the one about to be deleted.
            var cover = new AlbumCover { CurrentAlbum = album };
            Assert.Same(pics[0], cover.CurrentPicture);

            // DeletePicturesEvent carries the very list instance that was passed in, as the Same
            // check below shows.
            var deleted = Receive<DeletePicturesEvent, AlsarelUIEventArgs>(() => _provider.DeletePictures(_context, pics));

            Assert.Same(_context, deleted.Context);
            Assert.Same(pics, deleted.Payload);
            Assert.Equal(1, album.Pictures.Count);
            // The album's cover moves on from the deleted picture.
            Assert.Same(album.Pictures[0], cover.CurrentPicture);
            Assert.Equal(1, library.GetSpecialAlbum(NGPictureListFilter.All).Pictures.Count);
        }

        [Fact]
        public void BackupCopiesTheLibraryFileAndRestoresItWhenItBreaks()
        {
            ILibrary library = ImportedLibrary("Backup");
            // library.json inside the library folder is the file that BackupLibrary copies and
            // that the test breaks further down.
            string file = Path.Combine(library.Path, "library.json");

            // The call writes exactly one copy under Backups, with the same text as library.json.
            _provider.BackupLibrary(library.Path, true);
            string backup = Assert.Single(Directory.GetFiles(Path.Combine(library.Path, "Backups")));
            Assert.Equal(File.ReadAllText(file), File.ReadAllText(backup));

            _provider.Shutdown();
            // The library file is broken while the provider is down. The restarted app then
            // reports kLibRecoverable instead of failing, and opening the library brings back the
            // backed-up content: one album with two pictures.
            File.WriteAllText(file, "{ broken");
            Start();
            Assert.Equal(NGVersionCompatibility.kLibRecoverable, _app.LibraryManager.GetVersionState(library.Path));
            ILibrary restored = (ILibrary)Receive<LibraryOpenedEvent, AlsarelUIEventArgs>(() => _provider.OpenLibrary(_context, library.Path)).Payload;
            Assert.Equal(2, restored.Albums.Single().PictureCount);
        }

        [Fact]
        public void AFolderOfOtherFilesIsNoLibraryAndALibraryIsNotMadeTwice()
        {
            string folder = Directory.CreateDirectory(Path.Combine(_root, "Documents")).FullName;
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "notes");
            string library = NewLibrary("Twice").Path;

            Assert.Equal(NGVersionCompatibility.kLibNotALibrary, _app.LibraryManager.GetVersionState(folder));
            Assert.False(_app.LibraryManager.LibraryExists(folder));
            // Creating a library where one already exists throws an IOException rather than
            // overwriting it.
            Assert.ThrowsAny<IOException>(() => _app.LibraryManager.CreateNewLibrary(library));
            // Opening a folder that is not a library publishes LibraryOpenedFailureEvent, with the
            // folder path as the payload. Its files are left in place.
            Assert.Equal(folder, Receive<LibraryOpenedFailureEvent, AlsarelUIEventArgs>(() => _provider.OpenLibrary(_context, folder)).Payload);
            Assert.True(File.Exists(Path.Combine(folder, "notes.txt")));
        }

        [Fact]
        public void AFileTheEngineCannotReadStaysOutAndIsReported()
        {
            ILibrary library = NewLibrary("Unreadable");
            string[] files = Pictures("Unreadable", Color.Red, Color.Green);
            // notes.txt sits next to the pictures and is passed to the import along with them.
            string notes = Path.Combine(Path.GetDirectoryName(files[0]), "notes.txt");
            File.WriteAllText(notes, "notes");

            // The unreadable file does not stop the import: both pictures still arrive in the
            // first album.
            Receive<PicsImportedEvent, AlsarelUIEventArgs>(() => _provider.ImportLFPs(library, files.Concat(new[] { notes }).ToArray(), library.Albums.First()));

            Assert.Equal(new[] { "Green", "Red" }, library.GetSpecialAlbum(NGPictureListFilter.All).Pictures.Select(p => p.Name).OrderBy(n => n));
            // Only the two pictures get a folder under Pictures; the skipped file leaves nothing
            // behind.
            Assert.Equal(2, Directory.GetDirectories(Path.Combine(library.Path, "Pictures")).Length);
            // The one skipped file is reported in a single PictureImportFailure notification,
            // whose count is stored as the string "1".
            INotification failure = Assert.Single(_app.NotificationManager.Notifications, n => n.TypeId == NGNotificationTypeId.PictureImportFailure);
            Assert.Equal("1", failure.GetData(NGNotificationDataKey.Count));
        }

        /// <summary>
        /// A landscape JPEG, red on the left and blue on the right, whose EXIF data says it was
        /// taken with the camera turned a quarter clockwise (orientation 6): upright, red is on top.
        /// </summary>
        [Fact]
        public void APictureStartsAtItsFilesOrientationAndIsDrawnUpright()
        {
            ILibrary library = NewLibrary("Turned");
            // The file is written outside the library, under _root/Source/Turned, and is then
            // imported like any other picture.
            string file = Path.Combine(Directory.CreateDirectory(Path.Combine(_root, "Source", "Turned")).FullName, "Portrait.jpg");
            // The bitmap is 40 wide by 30 high, and the red rectangle covers its left half, from x
            // 0 to 20.
            using (var bitmap = new Bitmap(40, 30))
            using (var stream = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.Blue);
                    g.FillRectangle(Brushes.Red, 0, 0, 20, 30);
                }
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                byte[] jpeg = stream.ToArray();
                // APP1 with EXIF data whose first IFD holds one entry: Orientation (0x0112), SHORT, 6.
                byte[] exif = { 0xFF, 0xE1, 0, 34, (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0, (byte)'I', (byte)'I', 42, 0, 8, 0, 0, 0,
                    1, 0, 0x12, 0x01, 3, 0, 1, 0, 0, 0, 6, 0, 0, 0, 0, 0, 0, 0 };
                // The EXIF segment is placed right after the first two bytes of the JPEG, the
                // start-of-image marker, which is where an APP1 segment belongs.
                File.WriteAllBytes(file, jpeg.Take(2).Concat(exif).Concat(jpeg.Skip(2)).ToArray());
            }

            IPicture picture = Import(library, library.Albums.First(), new[] { file }).Single();

            // Orientation 6 is taken both as CameraOrientation and as the starting orientation of
            // the view parameters.
            Assert.Equal(6, picture.CameraOrientation);
            Assert.Equal(6, picture.ViewParameters.orientation);
            // Turned upright, the 40 by 30 picture becomes 30 by 40, so the aspect ratio is 30 /
            // 40 = 0.75 and the thumbnail is 30 wide and 40 high.
            Assert.Equal(0.75f, picture.AspectRatio);
            using (var thumb = new Bitmap(picture.ThumbName))
            {
                Assert.Equal(new Size(30, 40), thumb.Size);
                // Upright, the red left half becomes the top. Pixel (15, 5) near the top is red
                // and (15, 35) near the bottom is blue. The bounds are loose because JPEG
                // compression shifts colours.
                Assert.True(thumb.GetPixel(15, 5).R > 200 && thumb.GetPixel(15, 5).B < 60);
                Assert.True(thumb.GetPixel(15, 35).B > 200 && thumb.GetPixel(15, 35).R < 60);
            }
        }

        [Fact]
        public void AFolderOfPicturesOutsideALibraryIsReadAsAnOldLibrary()
        {
            // Pictures writes into Old/2014, so two GetDirectoryName steps give the Old folder.
            // The assertions show that the library.db file written there is what makes it read as
            // an old library.
            string old = Path.GetDirectoryName(Path.GetDirectoryName(Pictures(Path.Combine("Old", "2014"), Color.Red)[0]));
            File.WriteAllText(Path.Combine(old, "library.db"), string.Empty);
            string loose = Path.GetDirectoryName(Pictures("Loose", Color.Blue)[0]);
            // The current library has its own pictures, Red and Green, and must not itself be read
            // as an old library.
            ILibrary library = ImportedLibrary("Current");

            Assert.True(_app.LibraryManager.IsGlycerineLibrary(old));
            Assert.False(_app.LibraryManager.IsGlycerineLibrary(loose));
            Assert.False(_app.LibraryManager.IsGlycerineLibrary(library.Path));
            // App.CheckLibraryVersion asks to convert an old library before the shell's Open branch
            // for it, and refuses a folder of loose pictures.
            Assert.Equal(NGVersionCompatibility.kLibInvalidLibrary, _app.LibraryManager.GetVersionState(old));
            Assert.Equal(NGVersionCompatibility.kLibNotALibrary, _app.LibraryManager.GetVersionState(loose));
            // As the shell's import of a folder recognised as an old library does.
            Receive<LibraryMigratedEvent, AlsarelUIEventArgs>(() => _provider.MigrateLibrary(_context, library, old, false));
            // The migration brings the old folder's Red into a library that already holds Red and
            // Green, which gives two Reds.
            Assert.Equal(new[] { "Green", "Red", "Red" }, library.GetSpecialAlbum(NGPictureListFilter.All).Pictures.Select(p => p.Name).OrderBy(n => n));
        }
    }
}
