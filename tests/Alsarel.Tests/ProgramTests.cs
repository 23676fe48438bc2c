using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Alsarel.UI.App.Module.Common.View;
using Alsarel.UI.App.Module.Common.View.Export;
using Alsarel.UI.App.Module.Common.ViewModel;
using Alsarel.UI.App.Module.Common.ViewModel.Export;
using Alsarel.UI.App.Module.Common.ViewModel.Help;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Images.Provider.Common;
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
    public class ProgramTests : TestHost
    {
        private readonly ShellViewModel _shell;

        /// <summary>
        /// The registrations of the bootstrapper and the app module that the shell uses (its view
        /// and the window's content are stand-ins), and App's own container and app model.
        /// </summary>
        public ProgramTests()
        {
            _container.RegisterType<IShellViewModel, ShellViewModel>();
            _container.RegisterType<IShellView, ShellView>();
            _container.RegisterType<IAppViewModel, AppContent>();
            _container.RegisterType<IActivityViewModel, Activities>();
            _container.RegisterType<INotificationsViewModel, NotificationsViewModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<INotificationsView, NotificationsView>();
            _container.RegisterType<IAlbumViewModel, AlbumViewModel>();
            _container.RegisterType<IAlbumView, GridView>();
            _container.RegisterType<ISavePresetViewModel, SavePresetViewModel>();
            // As App.StartupContainer keeps them, for the library checks App makes for the shell.
            typeof(App).GetField("_container", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, _container);
            typeof(App).GetField("_appModel", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, _appModel);
            _shell = (ShellViewModel)_container.Resolve<IShellViewModel>();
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
                Assert.Equal(new[] { "ImagesModule", "ModePanelModule", "AppModule" }, start.Modules());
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
            string path = NewLibrary("Recent").Path;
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
            ILibrary library = _shell.CurrentLibrary = NewLibrary("Paste");
            IAlbum trip = library.Albums.First();
            IAlbum other = library.CreateAlbum("Other");
            List<IPicture> pics = Import(library, trip, Pictures("Paste", Color.Red, Color.Green));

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
            ILibrary library = _shell.CurrentLibrary = NewLibrary("Adjust");
            IAlbum trip = library.Albums.First();
            List<IPicture> pics = Import(library, trip, Pictures("Adjust", Color.Red, Color.Blue));
            IViewParameters vp = pics[0].ViewParameters;
            vp.exposure = 1.5f;
            vp.contrast = 20;
            pics[0].ViewParameters = vp;

            // The copy-adjustments dialog: the user keeps every adjustment and confirms.
            _container.RegisterInstance<ISavePresetView>(new SavePresetView
            {
                User = vm =>
                {
                    ((SavePresetViewModel)vm).ToggleSelectAllCommand.Execute(null);
                    ((SavePresetViewModel)vm).SaveCommand.Execute(null);
                }
            });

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
            // The lenticular dialog: the user keeps the last export folder and confirms.
            _container.RegisterInstance<IExportLenticularView>(new LenticularView
            {
                User = vm =>
                {
                    var dialog = (ExportLenticularViewModel)vm;
                    dialog.FileLocation = dialog.CurrentApp.LastExportFolder;
                    dialog.OkCommand.Execute(null);
                }
            });
            ILibrary library = _shell.CurrentLibrary = NewLibrary("Lenticular");
            IAlbum trip = library.Albums.First();
            List<IPicture> pics = Import(library, trip, Pictures("Lenticular", Color.Red, Color.Blue));
            var album = (AlbumViewModel)Album(trip);
            album.SelectedPics = new ObservableCollection<IPicture>(pics);
            _appModel.LastExportFolder = Path.Combine(_root, "Prints");

            // One image per viewpoint, in a folder named after each picture.
            PumpUntil(() => pics.All(p => p.Operations.OperationStatuses.Count == 0 && Directory.Exists(Path.Combine(_appModel.LastExportFolder, p.Name))
                && Directory.GetFiles(Path.Combine(_appModel.LastExportFolder, p.Name), "*.png").Length == _appModel.LenticularNumberOfFrames),
                () => album.ExportLenticularCommand.Execute(null));
        }

        /// <summary>
        /// The start shows the window's content at the thumbnail message, before the window has
        /// its library; each library the window then loads reaches the events view and the
        /// library panel.
        /// </summary>
        [Fact]
        public void EachLibraryLoadedReachesTheEventsViewAndTheLibraryPanel()
        {
            var events = new Events();
            _container.RegisterInstance<IEventsViewModel>(events);
            var panel = _container.Resolve<ImagePanelController>();
            panel.MyContext = _shell;
            var libraryShown = new List<ILibrary>();
            _events.GetEvent<ShowLibraryEvent>().Subscribe(e => libraryShown.Add(((IShellViewModel)e.Context).CurrentLibrary), ThreadOption.UIThread, true);

            _shell.WindowLoadedCommand.Execute(null);
            _events.GetEvent<LoadingMessageEvent>().Publish(Resources.Common.Properties.Resources.LoadingMessageFetchingThumbnails);
            foreach (ILibrary library in new[] { NewLibrary("First"), NewLibrary("Second") })
            {
                _shell.CurrentLibrary = library;
                Assert.Same(library, events.CurrentLibrary);
                Assert.Same(library, libraryShown.Last());
            }
        }

        /// <summary>
        /// The start asks whether analytics may be sent while no answer is kept; the answer is
        /// kept on this machine (the local application data, here the test's folder) for the next
        /// run, an application domain of its own.
        /// </summary>
        [Fact]
        public void AnalyticsAnswerIsKeptForTheNextRun()
        {
            string data = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _root);
            AppDomain next = AppDomain.CreateDomain("Next run", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            try
            {
                var alert = new AlertView();
                alert.Answer(true);
                _container.RegisterInstance<IAlertView>(alert);
                _container.RegisterType<IAlertViewModel, AlertViewModel>();
                typeof(App).GetMethod("CheckAnalyticsOptIn", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

                var run = (NextRun)next.CreateInstanceAndUnwrap(typeof(NextRun).Assembly.FullName, typeof(NextRun).FullName);
                Assert.Equal(NGAnalyticsSession.PreferenceSetting.AnalyticsPolicyOptIn, run.AnalyticsPolicy());
            }
            finally
            {
                AppDomain.Unload(next);
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
            }
        }

        [Fact]
        public void NotificationsCloseButtonAndEscapeCloseThePopup()
        {
            _shell.WindowLoadedCommand.Execute(null);
            _shell.SetActiveWindow();
            var notices = (NotificationsViewModel)_shell.NotificationsViewModel;
            foreach (AppCommand<object> command in new[] { notices.CloseCommand, notices.CancelCommand })
            {
                _shell.ShowNotificationView = true;
                command.Execute(null);
                Assert.False(_shell.ShowNotificationView);
            }
        }

        /// <summary>
        /// The About dialog's links name the same files whatever folder the program was started
        /// from.
        /// </summary>
        [Fact]
        public void AboutLinksDoNotDependOnTheWorkingDirectory()
        {
            string started = Environment.CurrentDirectory;
            var links = new List<string>();
            try
            {
                foreach (string folder in new[] { started, _root })
                {
                    Environment.CurrentDirectory = folder;
                    var about = new AboutViewModel(_events, null, new AboutDialog());
                    links.Add(Path.GetFullPath(about.LegalPath) + "|" + Path.GetFullPath(about.SLAPath));
                }
            }
            finally
            {
                Environment.CurrentDirectory = started;
            }

            Assert.Equal(links[0], links[1]);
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
        /// The next run's engine, as it reads what this run kept.
        /// </summary>
        private class NextRun : MarshalByRefObject
        {
            public NGAnalyticsSession.PreferenceSetting AnalyticsPolicy()
            {
                return NGAnalyticsSession.GetInstance().ClientPolicy;
            }
        }

        /// <summary>
        /// The window's content as the app module makes it.
        /// </summary>
        private class AppContent : IAppViewModel
        {
            public IAppView View { get; set; } = new AppView();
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

        private class LenticularView : DialogView<IExportLenticularViewModel>, IExportLenticularView { }

        private class AboutDialog : DialogView<IAboutViewModel>, IAboutView { }

        private class AppView : IAppView
        {
            public IAppViewModel ViewModel { get; set; }
        }

        /// <summary>
        /// The events view's model, as far as it takes the window's library. (The module's own
        /// lists the library's albums through WPF's CollectionViewSource.)
        /// </summary>
        private class Events : IEventsViewModel
        {
            public IEventsView View { get; set; }
            public ILibrary CurrentLibrary { get; set; }
            public object MyContext { get; set; }
            public void UpdateMenuContext(UI.Common.Interfaces.IAlbumCover menuContext) { }
        }
    }
}
