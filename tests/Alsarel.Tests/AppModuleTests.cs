using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using Strings = Alsarel.Resources.Common.Properties.Resources;
using Alsarel.UI.App.Module.Common.View;
using Alsarel.UI.App.Module.Common.View.Export;
using Alsarel.UI.App.Module.Common.View.Import;
using Alsarel.UI.App.Module.Common.View.Share;
using Alsarel.UI.App.Module.Common.ViewModel;
using Alsarel.UI.App.Module.Common.ViewModel.Export;
using Alsarel.UI.App.Module.Common.ViewModel.Import;
using Alsarel.UI.App.Module.Common.ViewModel.Share;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Images.Provider;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.UI.Images.Provider.Common.Events;
using Alsarel.UI.Models;
using LFWrapper;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using NG.Player;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace Alsarel.Tests
{
    /// <summary>
    /// The jobs of the app dialogs' view models (004), each with the provider and the engine behind
    /// it. The views are played by stand-ins whose ShowView does what the user does in the dialog.
    /// </summary>
    [Collection("Engine")]
    public class AppModuleTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "AlsarelAppModuleTests", Guid.NewGuid().ToString("N"));
        private readonly string _user = Guid.NewGuid().ToString("N") + "@example.com";
        private IUnityContainer _container;
        private IEventAggregator _events;
        private ILibraryProvider _provider;
        private IAppModel _appModel;
        private IApp _app;

        /// <summary>
        /// The web service stand-in keeps the account's albums in the folder App.config names.
        /// </summary>
        private string AccountFolder
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["WebServiceFolder"], _user); }
        }

        public void Dispose()
        {
            foreach (string folder in new[] { _root, AccountFolder })
            {
                try
                {
                    Directory.Delete(folder, true);
                }
                catch (IOException)
                {
                }
            }
        }

        [Fact]
        public void ExportingTwoPicturesWritesTheChosenFiles()
        {
            Start();
            IList<IPicture> pics = ImportedAlbum("Export").Pictures.ToList();
            string output = Directory.CreateDirectory(Path.Combine(_root, "Exported")).FullName;
            View<IExportImageViewModel>.User = vm =>
            {
                var dialog = (ExportImageViewModel)vm;
                dialog.SelectedExportType = dialog.ExportTypes[0];
                dialog.FileLocation = output;
                dialog.SelectedPrefixOption = PrefixOption.UsePrefix;
                dialog.FilePrefix = "Trip";
                dialog.OkCommand.Execute(null);
            };

            IExportImageViewModel exportVM = _container.Resolve<IExportImageViewModel>();
            exportVM.MyContext = new WindowModel();
            exportVM.Export(pics);

            Assert.True(exportVM.ExportImages);
            Assert.Equal(UIExportType.RefocusedJpeg, exportVM.ExportParams);
            Assert.Equal(output, _appModel.LastExportFolder);
            // As AlbumWindowViewModel.OnExportCommand hands the choice to the provider.
            string filePrefix = pics.Count == 1 ? exportVM.FileName : (exportVM.SelectedPrefixOption == PrefixOption.UseOriginal) ? string.Empty : exportVM.FilePrefix;
            Receive<PicturesExportedEvent, object>(() => _provider.ExportPictures(pics, exportVM.FileLocation, filePrefix, (NGExportType)exportVM.ExportParams, exportVM.RenamingOption, exportVM.ExportNames));
            Assert.Equal(new[] { "Trip-1.jpg", "Trip-2.jpg" }, Directory.GetFiles(output).Select(Path.GetFileName).OrderBy(n => n));
        }

        [Fact]
        public void ExportNeedsAFolder()
        {
            Start();
            IList<IPicture> pics = ImportedAlbum("NoFolder").Pictures.ToList();
            bool couldExport = true;
            View<IExportImageViewModel>.User = vm =>
            {
                var dialog = (ExportImageViewModel)vm;
                dialog.FileLocation = string.Empty;
                dialog.FilePrefix = "Trip";
                couldExport = dialog.OkCommand.CanExecute(null);
                dialog.CancelCommand.Execute(null);
            };

            IExportImageViewModel exportVM = _container.Resolve<IExportImageViewModel>();
            exportVM.MyContext = new WindowModel();
            exportVM.Export(pics);

            Assert.False(couldExport);
            Assert.False(exportVM.ExportImages);
        }

        [Fact]
        public void SigningInNeedsAPasswordAndClosesTheDialog()
        {
            Start();
            Connect();
            var login = (LoginViewModel)_container.Resolve<ILoginViewModel>();
            login.ShowLogin();
            login.EmailAddress = _user;
            login.ValidateTextChangeCommand.Execute(null);
            login.Password = string.Empty;
            Assert.False(login.SignInCommand.CanExecute(null));

            login.Password = "password1";
            login.SignInCommand.Execute(null);
            PumpUntil(() => !login.ShowView);

            Assert.True(_appModel.ServerLibrary.LoggedIn);
            Assert.False(login.LoggingIn);
            Assert.Equal(string.Empty, login.Password);
        }

        [Fact]
        public void SharingTwoPicturesPostsThemToANewWebAlbum()
        {
            Start();
            IList<IPicture> pics = ImportedAlbum("Share").Pictures.ToList();
            Connect();
            Receive<LoggingInEvent, IOperationStatus>(() => _provider.LoginWithUserCredentials(_appModel.ServerLibrary, _user, "password1"));
            bool closed = false;
            View<IShareAlsarelViewModel>.Closed = () => closed = true;
            var share = (ShareAlsarelViewModel)_container.Resolve<IShareAlsarelViewModel>();
            share.MyContext = this;

            share.Share(pics);
            share.Description = "Two pictures";
            Assert.True(share.ShareCommand.CanExecute(null));
            share.ShareCommand.Execute(null);
            PumpUntil(() => closed);

            Assert.False(share.IsUploading);
            Connect();
            Receive<LoggingInEvent, IOperationStatus>(() => _provider.LoginWithUserCredentials(_appModel.ServerLibrary, _user, "password1"));
            ISimpleWebAlbum album = _appModel.ServerLibrary.WebAlbums.Single(a => a.Description == "Two pictures");
            string folder = Path.Combine(AccountFolder, album.Id);
            Assert.Equal(pics.Select(p => Path.GetFileName(p.Path)).OrderBy(n => n), Directory.GetFiles(folder, "*.jpg").Select(Path.GetFileName).OrderBy(n => n));
        }

        [Fact]
        public void SharingTo500pxHoldsToTheAccountsUploadLimit()
        {
            Start();
            IList<IPicture> pics = ImportedAlbum("500px").Pictures.ToList();
            Connect();
            Receive<LoggingInEvent, IOperationStatus>(() => _provider.LoginWithUserCredentials(_appModel.ServerLibrary, _user, "password1"));
            _appModel.Token500px = "token";
            _appModel.TokenSecret500px = "secret";
            string authorization = null;
            // The 500px user API as App.config points the dialog at it: one upload left.
            using (var api = new HttpListener())
            {
                api.Prefixes.Add(new Uri(ConfigurationManager.AppSettings["500pxUserLimitUrl"]).GetLeftPart(UriPartial.Authority) + "/");
                api.Start();
                api.BeginGetContext(result =>
                {
                    HttpListenerContext call = api.EndGetContext(result);
                    authorization = call.Request.Headers["Authorization"];
                    byte[] body = Encoding.UTF8.GetBytes("{\"user\":{\"id\":7,\"username\":\"ann\",\"upload_limit\":1,\"upgrade_status\":0}}");
                    call.Response.OutputStream.Write(body, 0, body.Length);
                    call.Response.Close();
                }, null);
                var share = (Share500pxViewModel)_container.Resolve<IShare500pxViewModel>();
                share.MyContext = this;

                share.Share(pics);
                PumpUntil(() => share.LimitMode != UploadLimitMode.none);

                Assert.Equal(UploadLimitMode.exceed, share.LimitMode);
                Assert.Equal(1, share.OverLimit);
                Assert.True(share.IsFreeAccount);
                Assert.False(share.ShareCommand.CanExecute(null));
                Assert.StartsWith("OAuth ", authorization);
                Assert.Contains("oauth_token=\"token\"", authorization);
                Assert.Contains("oauth_signature=", authorization);
                share.RemoveCommand.Execute(pics[0]);
                Assert.Equal(UploadLimitMode.none, share.LimitMode);
                Assert.True(share.ShareCommand.CanExecute(null));
            }
        }

        [Fact]
        public void CancelingAPausedOperationEndsIt()
        {
            Start();
            IList<IPicture> pics = ImportedAlbum("Cancel").Pictures.ToList();
            string output = Directory.CreateDirectory(Path.Combine(_root, "Canceled")).FullName;
            var activity = (ActivityViewModel)_container.Resolve<IActivityViewModel>();
            IOperationStatus operation = null;
            // The engine lists the operation before its first picture; the user pauses it there.
            NotifyCollectionChangedEventHandler added = (s, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Add && operation == null)
                {
                    operation = (IOperationStatus)e.NewItems[0];
                    activity.PauseCommand.Execute(operation);
                }
            };
            _app.OperationStatusCollection.OperationStatuses.CollectionChanged += added;

            _provider.ExportPictures(pics, output, "Trip", NGExportType.RefocusedJpeg, ExportWarningOption.OverwriteExistingFiles, new List<string> { "a", "b" });
            PumpUntil(() => activity.HasPaused && activity.HasActivity);
            activity.CancelCommand.Execute(operation);
            PumpUntil(() => !activity.HasActivity);
            _app.OperationStatusCollection.OperationStatuses.CollectionChanged -= added;

            Assert.True(operation.IsCanceled);
            Assert.Equal(NGOperationState.Done, operation.State);
            Assert.False(activity.HasPaused);
            Assert.Empty(Directory.GetFiles(output));
        }

        [Fact]
        public void ANewNotificationRaisesItsAlert()
        {
            Start();
            var shellView = new ShellView();
            _appModel.ActiveWindow = shellView;
            var shown = new List<string>();
            View<IAlertViewModel>.User = vm => shown.Add(vm.Caption + "|" + vm.Message);
            // As the shell answers ShowAlertEvent for itself.
            _events.GetEvent<ShowAlertEvent>().Subscribe(args =>
            {
                if (args.Context == shellView.ViewModel)
                {
                    IAlertViewModel alert = _container.Resolve<IAlertViewModel>();
                    alert.ShowAlert(args.Payload as INotification);
                }
            }, ThreadOption.UIThread, true);
            var notifications = (NotificationsViewModel)_container.Resolve<INotificationsViewModel>();
            _events.GetEvent<AppUpdatedEvent>().Publish(null);
            PumpUntil(() => notifications.CurrentApp == _app);

            // One file that is gone and one that imports: a failure, which alerts, and a completion,
            // which is only listed.
            ILibrary library = NewLibrary("Notify");
            int before = _app.NotificationManager.NotificationCount;
            string[] files = { Path.Combine(_root, "Gone.jpg"), Pictures("Notify", Color.Red)[0] };
            Receive<PicsImportedEvent, AlsarelUIEventArgs>(() => _provider.ImportLFPs(library, files, library.Albums.First()));
            PumpUntil(() => notifications.NewNotices == before + 2 && shown.Count > 0);
            Pump();

            Assert.True(notifications.HasActivity);
            Assert.Equal(new[] { Strings.PictureImportFailureCaption + "|" + Strings.PictureImportFailure }, shown);
        }

        [Fact]
        public void ImportingTheChosenFilesFillsANewAlbum()
        {
            Start();
            ILibrary library = NewLibrary("ImportFiles");
            string[] files = Pictures("Chosen", Color.Red, Color.Green).Select(f =>
            {
                File.Move(f, Path.ChangeExtension(f, ".lfp"));
                return Path.ChangeExtension(f, ".lfp");
            }).ToArray();
            View<IImportImageViewModel>.User = vm =>
            {
                // What the file picker leaves behind for "Import files".
                vm.ImportParams = UIImportType.Files;
                vm.Files = files.ToList();
                vm.InputDirectory = Path.GetDirectoryName(files[0]);
                ((ImportImageViewModel)vm).OkCommand.Execute(null);
            };

            IImportImageViewModel importVM = _container.Resolve<IImportImageViewModel>();
            importVM.MyContext = this;
            importVM.Import();

            Assert.True(importVM.ImportImages);
            Assert.Equal(Path.GetDirectoryName(files[0]), _appModel.LastImportFolder);
            // As ShellViewModel.OnImportCommand imports files into a new album.
            IAlbum album = library.CreateAlbum(library.GetUniqueAlbumName(Strings.DefaultNewAlbumName));
            string[] selected = importVM.Files.Where(f => Alsarel.UI.Common.Behaviors.Utilities.IsProperExtension(new[] { ".lfp", ".lfr", ".lfx" }, Path.GetExtension(f))).ToArray();
            Receive<PicsImportedEvent, AlsarelUIEventArgs>(() => _provider.ImportLFPs(library, selected, album));
            Assert.Equal(new[] { "Green", "Red" }, album.Pictures.Select(p => p.Name).OrderBy(n => n));
        }

        [Fact]
        public void PictureMetadataShowsAndCopiesThePicturesData()
        {
            Start();
            IPicture pic = ImportedAlbum("Meta").Pictures.First();
            string profile = Path.Combine(_root, "Profiles", "sRGB.icc");
            var metadata = (PictureMetadataViewModel)_container.Resolve<IPictureMetadataViewModel>();
            int shown = 0;
            View<IPictureMetadataViewModel>.User = vm => shown++;

            metadata.ShowMeta(pic, profile);
            metadata.CopyToClipboardCommand.Execute(null);

            Assert.Equal(1, shown);
            Assert.Same(pic, metadata.CurrentPicture);
            Assert.Equal(Path.Combine(_root, "Profiles"), metadata.ColorProfilePath);
            Assert.StartsWith("{", pic.RawLfpJson);
        }

        /// <summary>
        /// Builds the provider and the view models as the bootstrapper and the app module register
        /// them, on this thread, which plays the UI thread.
        /// </summary>
        private void Start()
        {
            View<IAlertViewModel>.User = null;
            View<IExportImageViewModel>.User = null;
            View<IImportImageViewModel>.User = null;
            View<IPictureMetadataViewModel>.User = null;
            View<IShareAlsarelViewModel>.Closed = null;
            _container = new UnityContainer();
            _container.RegisterInstance<IEventAggregator>(new EventAggregator());
            _container.RegisterType<IRegionManager, RegionManager>();
            _container.RegisterType<ILibraryProvider, LibraryProvider>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ILibraryService, LibraryService>(new ContainerControlledLifetimeManager());
            _container.RegisterInstance<IAppSettings>(new Settings());
            _container.RegisterType<IAppModel, AppModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IAlertViewModel, AlertViewModel>();
            _container.RegisterType<IActivityViewModel, ActivityViewModel>();
            _container.RegisterType<INotificationsViewModel, NotificationsViewModel>();
            _container.RegisterType<IExportImageViewModel, ExportImageViewModel>();
            _container.RegisterType<IExportWarningViewModel, ExportWarningViewModel>();
            _container.RegisterType<IImportImageViewModel, ImportImageViewModel>();
            _container.RegisterType<IPictureMetadataViewModel, PictureMetadataViewModel>();
            _container.RegisterType<ILoginViewModel, LoginViewModel>();
            _container.RegisterType<IShareAlsarelViewModel, ShareAlsarelViewModel>();
            _container.RegisterType<IShare500pxViewModel, Share500pxViewModel>();
            _container.RegisterType<IAlertView, AlertView>();
            _container.RegisterType<IActivityView, ActivityView>();
            _container.RegisterType<INotificationsView, NotificationsView>();
            _container.RegisterType<IExportImageView, ExportView>();
            _container.RegisterType<IExportWarningView, ExportWarningView>();
            _container.RegisterType<IImportImageView, ImportView>();
            _container.RegisterType<IPictureMetadataView, MetadataView>();
            _container.RegisterType<ILoginView, LoginView>();
            _container.RegisterType<IShareAlsarelView, ShareView>();
            _container.RegisterType<IShare500pxView, Share500pxView>();

            _events = _container.Resolve<IEventAggregator>();
            _provider = _container.Resolve<ILibraryProvider>();
            _app = _provider.GetApp("tests");
            _appModel = _container.Resolve<IAppModel>();
            _appModel.CurrentAppInstance = _app;
            Directory.CreateDirectory(_root);
        }

        /// <summary>
        /// Connects to the web service's endpoint as App does at start, keeping the connection in
        /// the app model.
        /// </summary>
        private void Connect()
        {
            _appModel.ServerLibrary = Receive<ServerConnectionEvent, IServerLibrary>(() => _provider.GetServerConnection("production"));
        }

        /// <summary>
        /// Runs the job and pumps the dispatcher until TEvent comes, for at most a minute.
        /// </summary>
        private TPayload Receive<TEvent, TPayload>(Action job) where TEvent : CompositePresentationEvent<TPayload>, new()
        {
            bool received = false;
            TPayload payload = default(TPayload);
            _events.GetEvent<TEvent>().Subscribe(p => { received = true; payload = p; }, ThreadOption.UIThread, true);
            job();
            PumpUntil(() => received);
            return payload;
        }

        private static void PumpUntil(Func<bool> done)
        {
            DateTime end = DateTime.UtcNow.AddMinutes(1);
            while (!done() && DateTime.UtcNow < end)
            {
                Pump();
                Thread.Sleep(10);
            }
            Assert.True(done());
        }

        /// <summary>
        /// Runs what is queued on this thread's dispatcher.
        /// </summary>
        private static void Pump()
        {
            var frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
            Dispatcher.PushFrame(frame);
        }

        private ILibrary NewLibrary(string name)
        {
            ILibrary library = _app.LibraryManager.CreateNewLibrary(Path.Combine(_root, name));
            library.CreateAlbum("Trip");
            return library;
        }

        /// <summary>
        /// The album "Trip" of a new library, with a red and a green picture imported.
        /// </summary>
        private IAlbum ImportedAlbum(string name)
        {
            ILibrary library = NewLibrary(name);
            string[] files = Pictures(name, Color.Red, Color.Green);
            Receive<PicsImportedEvent, AlsarelUIEventArgs>(() => _provider.ImportLFPs(library, files, library.Albums.First()));
            return library.Albums.First();
        }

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

        /// <summary>
        /// A dialog view: showing it runs what the test's user does in it; every view of a kind
        /// shares that user.
        /// </summary>
        private class View<TViewModel>
        {
            public static Action<TViewModel> User;
            public static Action Closed;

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

        private class AlertView : View<IAlertViewModel>, IAlertView { }
        private class ActivityView : View<IActivityViewModel>, IActivityView { }
        private class NotificationsView : View<INotificationsViewModel>, INotificationsView { }
        private class ExportView : View<IExportImageViewModel>, IExportImageView { }
        private class ExportWarningView : View<IExportWarningViewModel>, IExportWarningView { }
        private class ImportView : View<IImportImageViewModel>, IImportImageView { }
        private class MetadataView : View<IPictureMetadataViewModel>, IPictureMetadataView { }

        private class LoginView : View<ILoginViewModel>, ILoginView
        {
            public bool LoginFacebook(string facebookLoginUri) { return false; }
        }

        private class Share500pxView : View<IShare500pxViewModel>, IShare500pxView { }

        private class ShareView : View<IShareAlsarelViewModel>, IShareAlsarelView
        {
            public void UpdateHelpText(bool bShouldShow) { }
            public string GetNewWebStoryName() { return "Trip story"; }
        }

        private class ShellView : IShellView
        {
            public IShellViewModel ViewModel { get; set; }
            public void CloseView() { }
            public void ShowView() { }
            public void ShowLink(string url) { }
        }

        /// <summary>
        /// The window an export dialog works for (an album window in the program).
        /// </summary>
        private class WindowModel : IWindowModel
        {
            public object CurrentContext { get; set; }
            public ILibrary CurrentLibrary { get; set; }
            public IObservableNativeCollection<IPicture> Pictures { get; set; }
            public bool ShowingRatings { get; set; }
            public bool ShowingDepthScore { get; set; }
            public bool ShowingPSIcons { get; set; }
            public string ColorProfile { get; set; }
            public bool IsInternalBuild { get; set; }
            public AppMode SelectedAppMode { get; set; }
        }

        /// <summary>
        /// The user settings store, in memory.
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
            public NGPlayerQuality PictureQuality { get; set; }
            public AdjustmentsSaved AdjustmentSelections { get; set; }
            public bool LenticularAntiAliasImages { get; set; }
            public int LenticularNumberOfFrames { get; set; }
            public UIExportType LastExportType { get; set; }
        }
    }
}
