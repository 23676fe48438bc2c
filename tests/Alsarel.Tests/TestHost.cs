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
using Alsarel.UI.App.Module.Common.View;
using Alsarel.UI.App.Module.Common.View.Export;
using Alsarel.UI.App.Module.Common.ViewModel;
using Alsarel.UI.App.Module.Common.ViewModel.Export;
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
using NG.Player;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace Alsarel.Tests
{
    /// <summary>
    /// What the tests that run the engine share: the container with the services as
    /// AppBootstrapper registers them, the engine and the app model as App starts them, the test thread as the
    /// UI thread (the aggregator delivers UIThread events through its dispatcher), a temporary
    /// folder that goes with the test, and tiny pictures to import. Engine state is static: every
    /// test class built on this is in the collection "Engine", so none run at once.
    /// </summary>
    public abstract class TestHost : IDisposable
    {
        protected readonly string _root = Path.Combine(Path.GetTempPath(), "AlsarelTests-" + Guid.NewGuid().ToString("N"));
        protected IUnityContainer _container;
        protected IEventAggregator _events;
        protected ILibraryProvider _provider;
        protected IAppModel _appModel;
        protected IApp _app;
        private Exception _appException;

        protected TestHost()
        {
            Assert.True(GetType().GetCustomAttributesData().Any(a => a.AttributeType == typeof(CollectionAttribute) && "Engine".Equals(a.ConstructorArguments[0].Value)),
                GetType().Name + " runs the engine, so it belongs in the collection \"Engine\".");
            Start();
        }

        /// <summary>
        /// Shuts the engine down as the program's exit does, which empties its temporary folder,
        /// and deletes the test's folder.
        /// </summary>
        public virtual void Dispose()
        {
            _provider.Shutdown();
            try
            {
                Directory.Delete(_root, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// A new container and engine, on this thread.
        /// </summary>
        protected void Start()
        {
            _container = new UnityContainer();
            _container.RegisterInstance<IEventAggregator>(new EventAggregator());
            _container.RegisterType<IRegionManager, RegionManager>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ILibraryProvider, LibraryProvider>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ILibraryService, LibraryService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IAppModel, AppModel>(new ContainerControlledLifetimeManager());
            _container.RegisterInstance<IAppSettings>(new App.AppSettings());
            _container.RegisterType<IDepthFXSessionInfo, DepthFXSessionInfo>(new ContainerControlledLifetimeManager());
            _events = _container.Resolve<IEventAggregator>();
            _events.GetEvent<AppExceptionEvent>().Subscribe(e => _appException = e, ThreadOption.UIThread, true);
            _provider = _container.Resolve<ILibraryProvider>();
            _app = _provider.GetApp("tests");
            Assert.True(_app != null, "The engine does not start: " + _appException);
            // As App sets up the app model at its start.
            _appModel = _container.Resolve<IAppModel>();
            _appModel.SelectedEndpoint = "production";
            _appModel.WebAlbums = new ObservableCollection<IWebAlbum>();
            _appModel.CurrentAppInstance = _app;
            Directory.CreateDirectory(_root);
        }

        /// <summary>
        /// Runs the job and pumps the dispatcher until TEvent comes, or AppExceptionEvent, for at
        /// most a minute.
        /// </summary>
        protected TPayload Receive<TEvent, TPayload>(Action job) where TEvent : CompositePresentationEvent<TPayload>, new()
        {
            bool received = false;
            TPayload payload = default(TPayload);
            _appException = null;
            _events.GetEvent<TEvent>().Subscribe(p => { received = true; payload = p; }, ThreadOption.UIThread, true);
            Pump(() => received || _appException != null, job);
            Assert.True(received, typeof(TEvent).Name + " was not published. " + _appException);
            return payload;
        }

        /// <summary>
        /// Runs the job and pumps the dispatcher until done holds, for at most a minute.
        /// </summary>
        protected void PumpUntil(Func<bool> done, Action job = null)
        {
            Pump(done, job);
            Assert.True(done(), "The job did not finish. " + _appException);
        }

        private static void Pump(Func<bool> done, Action job)
        {
            DateTime end = DateTime.UtcNow.AddMinutes(1);
            if (job != null)
            {
                job();
            }
            while (!done() && DateTime.UtcNow < end)
            {
                Pump();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Runs what is queued on this thread's dispatcher.
        /// </summary>
        protected static void Pump()
        {
            var frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
            Dispatcher.PushFrame(frame);
        }

        /// <summary>
        /// A library made by the engine in the test's folder, with the album "Trip".
        /// </summary>
        protected ILibrary NewLibrary(string name)
        {
            ILibrary library = _app.LibraryManager.CreateNewLibrary(Path.Combine(_root, name));
            library.CreateAlbum("Trip");
            return library;
        }

        /// <summary>
        /// Imports the files into the album through the provider; the album's pictures after it.
        /// </summary>
        protected List<IPicture> Import(ILibrary library, IAlbum album, string[] files)
        {
            Receive<PicsImportedEvent, AlsarelUIEventArgs>(() => _provider.ImportLFPs(library, files, album));
            return album.Pictures.ToList();
        }

        /// <summary>
        /// A new library whose album "Trip" holds a red and a green picture.
        /// </summary>
        protected ILibrary ImportedLibrary(string name)
        {
            ILibrary library = NewLibrary(name);
            Import(library, library.Albums.First(), Pictures(name, Color.Red, Color.Green));
            return library;
        }

        /// <summary>
        /// One tiny JPEG of each colour, named after it, in the folder (under the test's Source
        /// folder unless rooted).
        /// </summary>
        protected string[] Pictures(string folder, params Color[] colors)
        {
            return Pictures(folder, ".jpg", colors);
        }

        /// <summary>
        /// As Pictures, under the light-field extension: the engine reads them as light-field
        /// files that carry a JPEG preview, which can be adjusted.
        /// </summary>
        protected string[] LightFieldPictures(string folder, params Color[] colors)
        {
            return Pictures(folder, ".lfp", colors);
        }

        private string[] Pictures(string folder, string extension, Color[] colors)
        {
            string dir = Directory.CreateDirectory(Path.Combine(_root, "Source", folder)).FullName;
            return colors.Select(color =>
            {
                string path = Path.Combine(dir, color.Name + extension);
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

    /// <summary>
    /// The main window's view model as the panels and dialogs see it: its library, pictures,
    /// selection and current view.
    /// </summary>
    public class TestShell : IShellViewModel, IWindowModel, INotifyPropertyChanged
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
    /// The main window.
    /// </summary>
    public class ShellView : IShellView
    {
        public IShellViewModel ViewModel { get; set; }
        public void CloseView() { }
        public void ShowView() { }
        public void ShowLink(string url) { }
    }

    /// <summary>
    /// A thumbnail grid of an album or of a smart list.
    /// </summary>
    public class GridView : IAlbumView, IPicturesView
    {
        public IAlbumViewModel ViewModel { get; set; }
        IPicturesViewModel IPicturesView.ViewModel { get; set; }
        public void SelectAll() { }
        public void UnSelectAll() { }
        public void ShowPicture(IPicture currentPicture) { }
        public void UpdateThumbs() { }
    }

    /// <summary>
    /// A dialog's view: showing it runs what the test's user does in the dialog (User); closing
    /// it runs Closed.
    /// </summary>
    public class DialogView<TViewModel>
    {
        public Action<TViewModel> User;
        public Action Closed;

        public TViewModel ViewModel { get; set; }

        public bool ShowView(object context)
        {
            if (User != null)
            {
                User(ViewModel);
            }
            return true;
        }

        public bool ShowView(object context, bool useLargeDialog)
        {
            return ShowView(context);
        }

        public void CloseView()
        {
            if (Closed != null)
            {
                Closed();
            }
        }
    }

    public class AlertView : DialogView<IAlertViewModel>, IAlertView
    {
        /// <summary>
        /// The user answers each alert with OK (or Yes), else with Cancel (or No).
        /// </summary>
        public void Answer(bool ok)
        {
            User = vm => (ok ? ((AlertViewModel)vm).OKCommand : ((AlertViewModel)vm).CancelCommand).Execute(null);
        }
    }

    public class NotificationsView : DialogView<INotificationsViewModel>, INotificationsView { }

    public class TimelapseView : DialogView<IExportTimelapseViewModel>, IExportTimelapseView
    {
        public void UpdatePlayhead() { }
    }

    public class DepthFXToolbarView : IDepthFXToolbarView
    {
        public IDepthFXToolbarViewModel ViewModel { get; set; }
        public void InitiateRename(FilterContainer fc) { }
        public void ClearSelection(FilterContainer parentFC, ModelBase modelBase) { }
        public void MakeSelection(FilterContainer parentFC, ModelBase modelBase) { }
        public void MakeSelection(FilterContainer filtercontainer) { }
    }

    public class SavePresetView : DialogView<ISavePresetViewModel>, ISavePresetView { }

    public class AdjustmentsView : IAdjustmentsView
    {
        public IAdjustmentsViewModel ViewModel { get; set; }
        public void UpdateHistograms(IHistogramCollection histogramCollection) { }
    }

    public class DepthEditorToolbar : IDepthEditorToolbarViewModel
    {
        public IDepthEditorToolbarView View { get; set; }
        public object MyContext { get; set; }
        public IDepthEditorViewModel DepthEditorVM { get; set; }
        public void SetContext(object context) { MyContext = context; }
    }

    public class PictureView : IPictureView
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
        public void RevertToOriginal() { _renderer.RevertToOriginal(); }
        public void RefreshColorPicker() { }
        public void ColorPicking(bool isColorPicking) { }
        public void ZoomPicking(bool isZoomPicking) { }
        public void DepthPicking(bool isDepthPicking) { }
        public void SetColorProfile(string profileFileName) { }
    }
}
