using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Threading;
using Alsarel.UI.App.Module.Common.View;
using Alsarel.UI.App.Module.Common.View.Export;
using Alsarel.UI.App.Module.Common.ViewModel;
using Alsarel.UI.App.Module.Common.ViewModel.Export;
using Alsarel.UI.App.Module.Common.ViewModel.Help;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Images.Provider;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.UI.Images.Provider.Common.Events;
using Alsarel.UI.ModePanel.Module.Common.View;
using Alsarel.UI.ModePanel.Module.Common.ViewModel;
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
    /// The program's start and the main window's jobs through ShellViewModel, with the app model
    /// on App's settings store and the library provider and engine behind them. The test thread
    /// plays the UI thread; the views are stand-ins that act as the user would.
    /// </summary>
    [Collection("Engine")]
    public class ProgramTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "AlsarelProgramTests", Guid.NewGuid().ToString("N"));
        private readonly IUnityContainer _container = new UnityContainer();
        private readonly IEventAggregator _events = new EventAggregator();
        private readonly IAppModel _appModel;
        private readonly ILibraryProvider _provider;
        private readonly ShellViewModel _shell;

        /// <summary>
        /// The registrations of the bootstrapper that the shell uses (its views and the app
        /// module's content views are stand-ins), and the app model App sets up at the start.
        /// </summary>
        public ProgramTests()
        {
            _container.RegisterInstance<IEventAggregator>(_events);
            _container.RegisterType<IRegionManager, RegionManager>();
            _container.RegisterType<ILibraryProvider, LibraryProvider>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ILibraryService, LibraryService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IAppModel, AppModel>(new ContainerControlledLifetimeManager());
            _container.RegisterInstance<IAppSettings>(new App.AppSettings());
            _container.RegisterType<IShellViewModel, ShellViewModel>();
            _container.RegisterType<IShellView, ShellView>();
            _container.RegisterType<IAppViewModel, AppContent>();
            _container.RegisterType<IActivityViewModel, Activities>();
            _container.RegisterType<INotificationsViewModel, NotificationsViewModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<INotificationsView, NotificationsView>();
            _container.RegisterType<IAlbumViewModel, AlbumViewModel>();
            _container.RegisterType<IAlbumView, AlbumView>();
            _container.RegisterType<ISavePresetViewModel, SavePresetViewModel>();
            _container.RegisterType<ISavePresetView, SavePresetView>();
            _provider = _container.Resolve<ILibraryProvider>();
            _appModel = _container.Resolve<IAppModel>();
            // As App.StartupContainer keeps them, for the library checks App makes for the shell.
            typeof(App).GetField("_container", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, _container);
            typeof(App).GetField("_appModel", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, _appModel);
            _appModel.CurrentAppInstance = _provider.GetApp("tests");
            _shell = (ShellViewModel)_container.Resolve<IShellViewModel>();
            Directory.CreateDirectory(_root);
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

        /// <summary>
        /// The bootstrapper's start as App runs it, with the program's configuration file: its
        /// registrations and those of the modules App.config lists. The shell itself is not made,
        /// since it is a window.
        /// </summary>
        [Fact]
        public void StartRegistersEveryTypeAppAndTheShellResolve()
        {
            AppDomain program = AppDomain.CreateDomain("Alsarel", null, new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Alsarel.exe.config")
            });
            try
            {
                var start = (Start)program.CreateInstanceAndUnwrap(typeof(Start).Assembly.FullName, typeof(Start).FullName);
//M
                Assert.Empty(start.Unregistered());
            }
            finally
            {
                AppDomain.Unload(program);
            }
        }

        [Fact]
        public void RecentLibraryOpensInTheWindowAndComesFirstInTheRecentList()
        {
            string path = _appModel.CurrentAppInstance.LibraryManager.CreateNewLibrary(Path.Combine(_root, "Recent")).Path;
            string other = Path.Combine(_root, "Other");
            _appModel.RecentLibraries = new ObservableCollection<string> { other, path };
            // The start found no library to show, so the one opened replaces it in this window.
            _shell.LibraryLoadFailed = true;

            PumpUntil(() => _shell.CurrentLibrary != null, () => _shell.OpenRecentLibraryCommand.Execute(path));

            Assert.Equal(path, _shell.CurrentLibrary.Path);
            Assert.False(_shell.LibraryLoadFailed);
            Assert.Same(_shell.CurrentLibrary.GetSpecialAlbum(NGPictureListFilter.All).Pictures, _shell.Pictures);
            Assert.Same(_shell, _shell.AppVM.MyContext);
            Assert.Equal(path, _appModel.LastLibraryPath);
            Assert.Equal(new[] { path, other }, _appModel.RecentLibraries);

            _shell.ClearRecentLibraryCommand.Execute(null);
            Assert.Empty(_appModel.RecentLibraries);
            Assert.False(_shell.ClearRecentLibraryCommand.CanExecute(null));
        }

        [Fact]
        public void CopiedPicturesArePastedIntoAnotherAlbumAndDuplicatedInTheirOwn()
        {
            ILibrary library = NewLibrary("Paste");
            IAlbum trip = library.CreateAlbum("Trip");
            IAlbum other = library.CreateAlbum("Other");
            List<IPicture> pics = Import(library, trip, Color.Red, Color.Green);

            Select(Album(trip), pics);
            _shell.CopySelectionsCommand.Execute(null);
            Assert.Equal(pics, _appModel.CopiedPics);
            Assert.Same(trip, _appModel.SourceAlbum);

            _shell.CurrentContext = Album(other);
            Assert.True(_shell.PasteCommand.CanExecute(null));
            PumpUntil(() => other.Pictures.Count == 2, () => _shell.PasteCommand.Execute(null));
            Assert.Equal(pics, other.Pictures);

            _shell.CurrentContext = Album(trip);
            PumpUntil(() => trip.Pictures.Count == 4, () => _shell.PasteCommand.Execute(null));
            Assert.Equal(4, library.GetSpecialAlbum(NGPictureListFilter.All).Pictures.Count);
        }

        [Fact]
        public void CopiedAdjustmentsArePastedOntoTheSelectedPictures()
        {
            ILibrary library = NewLibrary("Adjust");
            IAlbum trip = library.CreateAlbum("Trip");
            List<IPicture> pics = Import(library, trip, Color.Red, Color.Blue);
            IViewParameters vp = pics[0].ViewParameters;
            vp.exposure = 1.5f;
            vp.contrast = 20;
            pics[0].ViewParameters = vp;

            IAlbumViewModel album = Album(trip);
            Select(album, pics.Take(1));
            Assert.False(_shell.PasteAdjustmentsCommand.CanExecute(null));
            _shell.CopyAdjustmentsCommand.Execute(null);
            Assert.NotNull(_appModel.CopiedPreset);

            Select(album, pics.Skip(1));
            Assert.True(_shell.PasteAdjustmentsCommand.CanExecute(null));
            // The provider has the engine draw the pasted picture's thumbnail anew.
            DateTime drawn = File.GetLastWriteTimeUtc(pics[1].ThumbName);
            Thread.Sleep(50);
            PumpUntil(() => pics[1].Operations.OperationStatuses.Count == 0 && File.GetLastWriteTimeUtc(pics[1].ThumbName) > drawn,
                () => _events.GetEvent<PasteAdjustmentsEvent>().Publish(new AlsarelUIEventArgs { Context = _shell }));
            Assert.Equal(1.5f, pics[1].ViewParameters.exposure);
            Assert.Equal(20, pics[1].ViewParameters.contrast);
        }

        /// <summary>
        /// The grid's lenticular export item reaches the shell, its dialog and the provider. (The
        /// depth map, living picture and light-field items open WinForms folder and file dialogs,
        /// which no stand-in can answer.)
        /// </summary>
        [Fact]
        public void LenticularExportFromTheGridWritesEachPicturesViewpoints()
        {
            _container.RegisterType<IExportLenticularViewModel, ExportLenticularViewModel>();
            _container.RegisterType<IExportLenticularView, LenticularView>();
            ILibrary library = NewLibrary("Lenticular");
            IAlbum trip = library.CreateAlbum("Trip");
            List<IPicture> pics = Import(library, trip, Color.Red, Color.Blue);
            var album = (AlbumViewModel)Album(trip);
            album.SelectedPics = new ObservableCollection<IPicture>(pics);
            _appModel.LastExportFolder = Path.Combine(_root, "Prints");

            // One image per viewpoint, in a folder named after each picture.
            PumpUntil(() => pics.All(p => p.Operations.OperationStatuses.Count == 0 && Directory.Exists(Path.Combine(_appModel.LastExportFolder, p.Name))
                && Directory.GetFiles(Path.Combine(_appModel.LastExportFolder, p.Name), "*.png").Length == _appModel.LenticularNumberOfFrames),
                () => album.ExportLenticularCommand.Execute(null));
        }

        private ILibrary NewLibrary(string name)
        {
            ILibrary library = _appModel.CurrentAppInstance.LibraryManager.CreateNewLibrary(Path.Combine(_root, name));
            _shell.CurrentLibrary = library;
            return library;
        }

        private IAlbumViewModel Album(IAlbum album)
        {
            IAlbumViewModel albumVm = _container.Resolve<IAlbumViewModel>();
            albumVm.MyContext = _shell;
            albumVm.CurrentAlbum = album;
            return albumVm;
        }

        private void Select(IAlbumViewModel album, IEnumerable<IPicture> pics)
        {
            _shell.CurrentContext = album;
            _events.GetEvent<SelectedPicsChangedEvent>().Publish(new AlsarelUIEventArgs { Context = _shell, Payload = new ObservableCollection<IPicture>(pics) });
        }

        private List<IPicture> Import(ILibrary library, IAlbum album, params Color[] colors)
        {
            string dir = Directory.CreateDirectory(Path.Combine(_root, "Source", album.Name)).FullName;
            string[] files = colors.Select(color =>
            {
                string file = Path.Combine(dir, color.Name + ".jpg");
                using (var bitmap = new Bitmap(8, 6))
                {
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.Clear(color);
                    }
                    bitmap.Save(file, ImageFormat.Jpeg);
                }
                return file;
            }).ToArray();
            PumpUntil(() => album.Pictures.Count == colors.Length, () => _provider.ImportLFPs(library, files, album));
            return album.Pictures.ToList();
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
        /// Runs the start in the program's application domain.
        /// </summary>
        private class Start : MarshalByRefObject
        {
            private readonly Bootstrapper _bootstrapper = new Bootstrapper();

            public string[] Modules()
            {
                return _bootstrapper.ModuleNames();
            }

            public string[] Unregistered()
            {
                IUnityContainer container = _bootstrapper.Configure();
                var resolved = new[]
                {
                    typeof(IShellViewModel), typeof(IShellView), typeof(IEventAggregator), typeof(IRegionManager), typeof(ILibraryProvider),
                    typeof(ILibraryService), typeof(IAppModel), typeof(IAppSettings), typeof(IAlbumWindowViewModel), typeof(IAlbumWindowView),
                    typeof(IAboutViewModel), typeof(IAboutView), typeof(IImagePanelController), typeof(IAppViewModel), typeof(IActivityViewModel),
                    typeof(INotificationsViewModel), typeof(IAlertViewModel), typeof(IHelpViewModel), typeof(UI.App.Module.Common.View.Help.ICalibrationHelp),
                    typeof(ISettingsViewModel), typeof(UI.App.Module.Common.ViewModel.Import.IImportImageViewModel), typeof(UI.App.Module.Common.ViewModel.Export.IEditCopyViewModel),
                    typeof(UI.App.Module.Common.ViewModel.Export.IExportImageViewModel), typeof(UI.App.Module.Common.ViewModel.Export.IExportCalibrationViewModel),
                    typeof(UI.App.Module.Common.ViewModel.Export.IExportTimelapseViewModel), typeof(IFTUViewModel), typeof(ISelectOldLibraryViewModel),
                    typeof(IPictureMetadataViewModel), typeof(ISavePresetViewModel), typeof(UI.App.Module.Common.ViewModel.Share.IShare500pxViewModel),
                    typeof(UI.App.Module.Common.ViewModel.Share.IShareFacebookViewModel), typeof(UI.App.Module.Common.ViewModel.Share.IShareAlsarelViewModel)
                };
                // What Unity builds for each: the mapped type's longest constructor, whose
                // interface parameters must be registered in turn. Views are made from XAML with
                // no parameters.
                var missing = new List<string>();
                var seen = new HashSet<Type>();
                var pending = new Queue<Type>(resolved);
                while (pending.Count > 0)
                {
                    Type type = pending.Dequeue();
                    if (!seen.Add(type))
                    {
                        continue;
                    }
                    var registration = container.Registrations.FirstOrDefault(r => r.RegisteredType == type && r.Name == null);
                    if (registration == null)
                    {
                        missing.Add(type.Name);
                        continue;
                    }
                    if (type.Name.EndsWith("View") || (type.Namespace + ".").Contains(".View."))
                    {
                        continue;
                    }
                    ConstructorInfo constructor = registration.MappedToType.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
                    foreach (ParameterInfo parameter in constructor == null ? new ParameterInfo[0] : constructor.GetParameters())
                    {
                        if (parameter.ParameterType.IsInterface)
                        {
                            pending.Enqueue(parameter.ParameterType);
                        }
                    }
                }
                return missing.ToArray();
            }
        }

        private class Bootstrapper : AppBootstrapper
        {
            public string[] ModuleNames()
            {
                return CreateModuleCatalog().Modules.Select(module => module.ModuleName).ToArray();
            }

            public IUnityContainer Configure()
            {
                Logger = CreateLogger();
                ModuleCatalog = CreateModuleCatalog();
                Container = CreateContainer();
                ConfigureContainer();
                InitializeModules();
                return Container;
            }
        }

        /// <summary>
        /// The main window.
        /// </summary>
        private class ShellView : IShellView
        {
            public IShellViewModel ViewModel { get; set; }
            public void CloseView() { }
            public void ShowView() { }
            public void ShowLink(string url) { }
        }

        /// <summary>
        /// The window's content as the app module makes it.
        /// </summary>
        private class AppContent : IAppViewModel
        {
            public IAppView View { get; set; }
            public object MyContext { get; set; }
            public AppMode SelectedMode { get; set; }
            public void UpdateContext(object newContext) { MyContext = newContext; }
        }

        private class Activities : IActivityViewModel, System.ComponentModel.INotifyPropertyChanged
        {
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
            public IActivityView View { get; set; }
            public bool HasActivity { get; set; }
            public object MyContext { get; set; }
            public void Close() { }
        }

        private class NotificationsView : INotificationsView
        {
            public INotificationsViewModel ViewModel { get; set; }
        }

        /// <summary>
        /// The lenticular dialog: the user keeps the last export folder and confirms.
        /// </summary>
        private class LenticularView : IExportLenticularView
        {
            public IExportLenticularViewModel ViewModel { get; set; }
            public void CloseView() { }
            public bool ShowView(object context)
            {
                var vm = (ExportLenticularViewModel)ViewModel;
                vm.FileLocation = vm.CurrentApp.LastExportFolder;
                vm.OkCommand.Execute(null);
                return true;
            }
        }

        private class AlbumView : IAlbumView
        {
            public IAlbumViewModel ViewModel { get; set; }
            public void SelectAll() { }
            public void UnSelectAll() { }
            public void ShowPicture(IPicture currentPicture) { }
            public void UpdateThumbs() { }
        }

        /// <summary>
        /// The copy-adjustments dialog: the user keeps every adjustment and confirms.
        /// </summary>
        private class SavePresetView : ISavePresetView
        {
            public ISavePresetViewModel ViewModel { get; set; }
            public void CloseView() { }
            public bool ShowView(object context)
            {
                var vm = (SavePresetViewModel)ViewModel;
                vm.ToggleSelectAllCommand.Execute(null);
                vm.SaveCommand.Execute(null);
                return true;
            }
        }
    }
}
