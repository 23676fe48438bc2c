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
    /// The library jobs of the engine as the program reaches them: libraries through the provider,
    /// then albums, pictures and lists through the library it hands out, as the view models do.
    /// </summary>
    public partial class LibraryProviderTests
    {
        [Fact]
        public void FirstStartOpensTheEmptyDefaultFolderAsALibrary()
        {
            Start();
            string path = Directory.CreateDirectory(Path.Combine(_root, "Default")).FullName;

            IApp app = Receive<AppInitializedEvent, IApp>(() => _provider.InitializeApp(path, "tests"));

            Assert.Contains(app.LibraryManager.Libraries, l => l.Path == path);
            Assert.True(app.LibraryManager.LibraryExists(path));
            Assert.Equal(NGVersionCompatibility.kLibCompatible, app.LibraryManager.GetVersionState(path));
        }

        [Fact]
        public void ALibraryReopensWithItsAlbumsPicturesAndMarks()
        {
            Start();
            ILibrary library = ImportedLibrary("Reopen");
            IAlbum album = library.Albums.First();
            album.Name = "Summer";
            IPicture red = album.Pictures.First(p => p.Name == "Red");
            IPicture green = album.Pictures.First(p => p.Name == "Green");
            red.Rating = -1;
            green.Rating = 4;
            green.FlagStatus = true;
            IViewParameters view = green.ViewParameters;
            view.exposure = 1.5f;
            green.ViewParameters = view;

            _provider.Shutdown();
            Start();
            ILibrary reopened = (ILibrary)Receive<LibraryOpenedEvent, AlsarelUIEventArgs>(() => _provider.OpenLibrary(_context, library.Path)).Payload;

            Assert.NotSame(library, reopened);
            IAlbum summer = Assert.Single(reopened.Albums);
            Assert.Equal("Summer", summer.Name);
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
            Start();
            ILibrary library = NewLibrary("Albums");

            IAlbum second = library.CreateAlbum("Trip");
            IAlbum third = library.CreateAlbum("trip");
            Assert.Equal(new[] { "Trip", "Trip-copy", "trip-copy2" }, library.Albums.Select(a => a.Name));

            // Renaming to a name in use: the album view asks the library for a unique one.
            third.Name = "Trip";
            library.GetUniqueName(third);
            Assert.Equal("Trip-copy2", third.Name);

            var removed = Receive<AlbumRemovedEvent, ObservableCollection<IAlbum>>(() => _provider.RemoveAlbums(library, new ObservableCollection<IAlbum> { second }));
            Assert.Same(second, removed.Single());
            Assert.Equal(new[] { "Trip", "Trip-copy2" }, library.Albums.Select(a => a.Name));
            Assert.Equal("Trip-copy", library.GetUniqueAlbumName("Trip"));
        }

        [Fact]
        public void AlbumPicturesAreAddedMovedAndRemovedInOrder()
        {
            Start();
            ILibrary library = NewLibrary("Order");
            Receive<PicsImportedEvent, AlsarelUIEventArgs>(() => _provider.ImportLFPs(library, Pictures("Order", Color.Red, Color.Green, Color.Blue), null));
            IList<IPicture> all = library.GetSpecialAlbum(NGPictureListFilter.All).Pictures.OrderBy(p => p.Name).ToList();
            IAlbum album = library.CreateAlbum("Ordered");
            var service = new LibraryService();

            service.AddPictures(album, all);
            service.AddPictures(album, all.Take(1).ToList());
            Assert.Equal(new[] { "Blue", "Green", "Red" }, album.Pictures.Select(p => p.Name));

            service.MovePictures(album, all.Skip(2).ToList(), 0);
            Assert.Equal(new[] { "Red", "Blue", "Green" }, album.Pictures.Select(p => p.Name));

            Receive<AlbumPictureRemovedEvent, IAlbum>(() => _provider.RemoveAlbumPicture(album, all[0]));
            Assert.Equal(new[] { "Red", "Green" }, album.Pictures.Select(p => p.Name));
            Assert.Equal(3, library.GetSpecialAlbum(NGPictureListFilter.All).PictureCount);
        }

        [Fact]
        public void EachSmartListHoldsWhatItsFilterSays()
        {
            Start();
            ILibrary library = NewLibrary("Lists");
            string[] files = Pictures("Lists", Color.Red, Color.Green, Color.Blue);
            File.SetLastWriteTime(files[2], DateTime.Now.AddMonths(-2));
            string broken = Path.Combine(Path.GetDirectoryName(files[0]), "Broken.lfp");
            File.WriteAllBytes(broken, new byte[] { 1, 2, 3 });
            Receive<PicsImportedEvent, AlsarelUIEventArgs>(() => _provider.ImportLFPs(library, files.Concat(new[] { broken }).ToArray(), null));
            Receive<PicsImportedEvent, AlsarelUIEventArgs>(() => _provider.ImportLFPs(library, Pictures("Later", Color.Black), null));
            Func<string, IPicture> picture = name => library.GetSpecialAlbum(NGPictureListFilter.All).Pictures.Single(p => p.Name == name);
            picture("Red").Rating = -1;
            picture("Green").FlagStatus = true;
            Receive<ImagesShiftedEvent, IList<IPicture>>(() => _provider.ProcessForParallax(new[] { picture("Blue") }));

            Func<string, string[]> list = filter => ((IPictureList)Receive<PicturesLoadedEvent, AlsarelUIEventArgs>(() => _provider.GetPictures(_context, library, filter)).Payload)
                .Pictures.Select(p => p.Name).OrderBy(n => n).ToArray();
            Assert.Equal(new[] { "Black", "Blue", "Broken", "Green", "Red" }, list("All"));
            Assert.Equal(new[] { "Red" }, list("Rejected"));
            Assert.Equal(new[] { "Green" }, list("Flagged"));
            Assert.Equal(new[] { "Blue" }, list("PerspectiveShiftExists"));
            Assert.Equal(new[] { "Black" }, list("LastImported"));
            Assert.Equal(new[] { "Black", "Broken", "Green", "Red" }, list("LastWeek"));
            Assert.Equal(new[] { "Black", "Broken", "Green", "Red" }, list("LastMonth"));
            Assert.Equal(new[] { "Broken" }, list("Unprocessed"));
            Assert.DoesNotContain("Red", library.GetSpecialAlbum(NGPictureListFilter.All).FilterBy(NGPictureListFilter.Approved).Pictures.Select(p => p.Name));
        }

        [Fact]
        public void BackupCopiesTheLibraryFileAndRestoresItWhenItBreaks()
        {
            Start();
            ILibrary library = ImportedLibrary("Backup");
            string file = Path.Combine(library.Path, "library.json");

            _provider.BackupLibrary(library.Path, true);
            string backup = Assert.Single(Directory.GetFiles(Path.Combine(library.Path, "Backups")));
            Assert.Equal(File.ReadAllText(file), File.ReadAllText(backup));

            _provider.Shutdown();
            File.WriteAllText(file, "{ broken");
            Start();
            Assert.Equal(NGVersionCompatibility.kLibRecoverable, _app.LibraryManager.GetVersionState(library.Path));
            ILibrary restored = (ILibrary)Receive<LibraryOpenedEvent, AlsarelUIEventArgs>(() => _provider.OpenLibrary(_context, library.Path)).Payload;
            Assert.Equal(2, restored.Albums.Single().PictureCount);
        }

        [Fact]
        public void AFolderOfOtherFilesIsNoLibraryAndALibraryIsNotMadeTwice()
        {
            Start();
            string folder = Directory.CreateDirectory(Path.Combine(_root, "Documents")).FullName;
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "notes");
            string library = NewLibrary("Twice").Path;

            Assert.Equal(NGVersionCompatibility.kLibNotALibrary, _app.LibraryManager.GetVersionState(folder));
            Assert.False(_app.LibraryManager.LibraryExists(folder));
            Assert.ThrowsAny<IOException>(() => _app.LibraryManager.CreateNewLibrary(library));
            Assert.Equal(folder, Receive<LibraryOpenedFailureEvent, AlsarelUIEventArgs>(() => _provider.OpenLibrary(_context, folder)).Payload);
            Assert.True(File.Exists(Path.Combine(folder, "notes.txt")));
        }
    }
}
