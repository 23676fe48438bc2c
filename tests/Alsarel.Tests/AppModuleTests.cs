/*
 * Drives the app dialogs' view models, resolved from the test host's container, against the
 * provider and engine, with one xUnit fact per job. The dialog views are small test classes
 * registered in the container. A fact that needs the user's choices registers its own view
 * instance, with a User callback that sets the view model's fields and presses its commands,
 * before it resolves the view model. Work that the app hands to the provider after a dialog closes
 * is repeated in the test. Its outcome is awaited either through Receive, keyed on the event the
 * provider publishes, or through PumpUntil on a condition. Each instance has its own account name,
 * and Dispose removes that account's folder.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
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
using Alsarel.UI.Images.Provider.Common.Events;
using Alsarel.UI.Models;
using LFWrapper;
using Microsoft.Practices.Prism.Events;
using Unity;
using Xunit;

namespace Alsarel.Tests
{
    /// <summary>
    /// The jobs of the app dialogs' view models (004), each with the provider and the engine behind
    /// it. The views are played by stand-ins whose ShowView does what the user does in the dialog.
    /// </summary>
    [Collection("Engine")]
    public class AppModuleTests : TestHost
    {
        /// <summary>
        /// xUnit builds a new class instance for each fact, so every fact signs in under its own
        /// account name and gets its own folder under the web service's folder.
        /// </summary>
        private readonly string _user = Guid.NewGuid().ToString("N") + "@example.com";

        /// <summary>
        /// The view models as the app module registers them, and the main window's view as the
        /// bootstrapper does; the dialogs a test drives are registered again by it with what its
        /// user does.
        /// </summary>
        public AppModuleTests()
        {
            // These are type mappings, not instances, so each Resolve builds a fresh view model. A
            // fact's later RegisterInstance for the same interface replaces the mapping in this
            // container.
            _container.RegisterType<IShellView, ShellView>();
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
            // ActivityView, ExportWarningView, LoginView, ShareView and Share500pxView here are
            // the nested classes at the end of this class.
            _container.RegisterType<IAlertView, AlertView>();
            _container.RegisterType<IActivityView, ActivityView>();
            _container.RegisterType<INotificationsView, NotificationsView>();
            _container.RegisterType<IExportWarningView, ExportWarningView>();
            _container.RegisterType<ILoginView, LoginView>();
            _container.RegisterType<IShareAlsarelView, ShareView>();
            _container.RegisterType<IShare500pxView, Share500pxView>();
        }

        /// <summary>
        /// The web service stand-in keeps the account's albums in the folder App.config names.
        /// </summary>
        private string AccountFolder
        {
            // Made of the base folder, the WebServiceFolder setting and this instance's account
            // name. If the setting is missing, Path.Combine throws ArgumentNullException.
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["WebServiceFolder"], _user); }
        }

        public override void Dispose()
        {
            base.Dispose();
            // A fact that never shared leaves no folder, so the Exists check skips the delete.
            if (Directory.Exists(AccountFolder))
            {
                Directory.Delete(AccountFolder, true);
            }
        }

        [Fact]
        public void ExportingTwoPicturesWritesTheChosenFiles()
        {
            // The asserts at the end expect the album built under this name to hold two pictures.
            IList<IPicture> pics = ImportedLibrary("Export").Albums.First().Pictures.ToList();
            string output = Directory.CreateDirectory(Path.Combine(_root, "Exported")).FullName;
            // The callback plays the user: it picks the first export type, the output folder and a
            // prefix, then presses OK. The asserts below show that the first type maps to
            // UIExportType.RefocusedJpeg.
            _container.RegisterInstance<IExportImageView>(new ExportView
            {
                User = vm =>
                {
                    var dialog = (ExportImageViewModel)vm;
                    dialog.SelectedExportType = dialog.ExportTypes[0];
                    dialog.FileLocation = output;
                    dialog.SelectedPrefixOption = PrefixOption.UsePrefix;
                    dialog.FilePrefix = "Trip";
                    dialog.OkCommand.Execute(null);
                }
            });

            IExportImageViewModel exportVM = _container.Resolve<IExportImageViewModel>();
            exportVM.MyContext = new TestShell();
            // The asserts right after this call see the choices already made, so the callback has
            // run by the time Export returns.
            exportVM.Export(pics);

            Assert.True(exportVM.ExportImages);
            Assert.Equal(UIExportType.RefocusedJpeg, exportVM.ExportParams);
            // Pressing OK also stored the chosen folder in the app model.
            Assert.Equal(output, _appModel.LastExportFolder);
            // As AlbumWindowViewModel.OnExportCommand hands the choice to the provider.
            string filePrefix = pics.Count == 1 ? exportVM.FileName : (exportVM.SelectedPrefixOption == PrefixOption.UseOriginal) ? string.Empty : exportVM.FilePrefix;
            // Traced for this fact: pics.Count is 2, not 1, and the option is UsePrefix, so
            // filePrefix is "Trip". The expected names show that the provider adds -1 and -2 to
            // it.
            Receive<PicturesExportedEvent, object>(() => _provider.ExportPictures(pics, exportVM.FileLocation, filePrefix, (NGExportType)exportVM.ExportParams, exportVM.RenamingOption, exportVM.ExportNames));
            // Sorting the names makes the comparison independent of the order in which GetFiles
            // lists them.
            Assert.Equal(new[] { "Trip-1.jpg", "Trip-2.jpg" }, Directory.GetFiles(output).Select(Path.GetFileName).OrderBy(n => n));
        }

        [Fact]
        public void ExportNeedsAFolder()
        {
            IList<IPicture> pics = ImportedLibrary("NoFolder").Albums.First().Pictures.ToList();
            bool couldExport = true;
            _container.RegisterInstance<IExportImageView>(new ExportView
            {
                User = vm =>
                {
                    var dialog = (ExportImageViewModel)vm;
                    // With an empty folder, OK must be disabled. The callback records CanExecute
                    // and cancels, so Export returns without choosing to export.
                    dialog.FileLocation = string.Empty;
                    dialog.FilePrefix = "Trip";
                    couldExport = dialog.OkCommand.CanExecute(null);
                    dialog.CancelCommand.Execute(null);
                }
            });

            IExportImageViewModel exportVM = _container.Resolve<IExportImageViewModel>();
            exportVM.MyContext = new TestShell();
            exportVM.Export(pics);

            Assert.False(couldExport);
            Assert.False(exportVM.ExportImages);
        }

        /// <summary>
        /// The user deletes the last picture while it is on show, then plays: playback runs
        /// through the pictures left and stops.
        /// </summary>
        [Fact]
        public void PlayingAfterDeletingTheShownLastPictureRunsThroughTheRest()
        {
            IList<IPicture> pics = ImportedLibrary("Timelapse").Albums.First().Pictures.ToList();
            // Built by hand, not through the container, with the arguments as given.
            var timelapse = new ExportTimelapseViewModel(_events, null, new TimelapseView(), _appModel);
            timelapse.Export(pics);
            // With two pictures, pics[1] is the last one. Showing it, selecting only it and
            // deleting the selection leaves pics[0] as the one picture to play.
            timelapse.CurrentPicture = pics[1];
            timelapse.UpdateSelectionCommand.Execute(new List<object> { pics[1] });
            timelapse.DeleteSelectionsCommand.Execute(null);

            // The toggle command starts playback, and the wait ends once IsPlaying is false. The
            // assert then shows that playback stopped on the remaining picture.
            PumpUntil(() => !timelapse.IsPlaying, () => timelapse.TogglePlaybackCommand.Execute(null));

            Assert.Same(pics[0], timelapse.CurrentPicture);
        }

        /// <summary>
        /// Log in from the main window's menu through the login dialog, and out again. The web
        /// service refuses an empty password as the dialog does.
        /// </summary>
        [Fact]
        public void SigningInNeedsAPasswordAndSigningOutForgetsTheAccount()
        {
            Connect();
            // The login view model gets the shell as its context. ShowView becoming true shows
            // that the shell's LoginCommand reached it.
            var shell = _container.Resolve<ShellViewModel>();
            var login = (LoginViewModel)_container.Resolve<ILoginViewModel>();
            login.MyContext = shell;
            shell.LoginCommand.Execute(null);
            Assert.True(login.ShowView);
            login.EmailAddress = _user;
            login.ValidateTextChangeCommand.Execute(null);
            login.Password = string.Empty;
            // An empty password keeps SignInCommand disabled, even with a valid e-mail.
            Assert.False(login.SignInCommand.CanExecute(null));
            // Because the dialog will not send an empty password, the provider is called directly.
            // The operation still finishes (Done), but with Error set, and the library stays
            // signed out.
            IOperationStatus failed = Receive<LoggingInEvent, IOperationStatus>(() => _provider.LoginWithUserCredentials(_appModel.ServerLibrary, _user, string.Empty));
            Assert.Equal(NGOperationState.Done, failed.State);
            Assert.True(failed.Error);
            Assert.False(_appModel.ServerLibrary.LoggedIn);

            login.Password = "password1";
            // The command's result arrives as the LoggingInEvent payload. The test then waits for
            // the dialog to close, after which LoggingIn is reset and the password is cleared.
            IOperationStatus signedIn = Receive<LoggingInEvent, IOperationStatus>(() => login.SignInCommand.Execute(null));
            PumpUntil(() => !login.ShowView);

            Assert.Equal(NGOperationState.Done, signedIn.State);
            Assert.False(signedIn.Error);
            Assert.True(_appModel.ServerLibrary.LoggedIn);
            Assert.False(login.LoggingIn);
            Assert.Equal(string.Empty, login.Password);

            // App keeps the finished sign-in in the app model, and signs in with its token when
            // it next connects.
            _appModel.AuthenticationToken = _appModel.ServerLibrary.AuthenticationToken;
            _appModel.LoggedIn = _appModel.ServerLibrary.LoggedIn;
            // A second connection to the same endpoint signs in with the token alone and ends up
            // logged in.
            IServerLibrary later = Receive<ServerConnectionEvent, IServerLibrary>(() => _provider.GetServerConnection("production"));
            Receive<LoggingInEvent, IOperationStatus>(() => _provider.LoginWithAuthenticationToken(later, _appModel.AuthenticationToken));
            Assert.True(later.LoggedIn);

            Assert.True(shell.SignOutCommand.CanExecute(null));
            // Sign-out publishes a new, logged-out library on ServerConnectionEvent. The app
            // model's token becomes an empty string, not null, and login is offered again.
            IServerLibrary signedOut = Receive<ServerConnectionEvent, IServerLibrary>(() => shell.SignOutCommand.Execute(null));
            Assert.False(signedOut.LoggedIn);
            Assert.False(_appModel.LoggedIn);
            Assert.Equal(string.Empty, _appModel.AuthenticationToken);
            Assert.True(shell.LoginCommand.CanExecute(null));
        }

        /// <summary>
        /// Sign in with Facebook from the login dialog: the login window lands on the sign-in
        /// page, whose token signs in to an account linked to Facebook.
        /// </summary>
        [Fact]
        public void SigningInWithFacebookLinksTheAccount()
        {
            Connect();
            var login = (LoginViewModel)_container.Resolve<ILoginViewModel>();
            // ILoginView maps to the nested LoginView, whose LoginFacebook reads the token from
            // the landing address and hands it to this view model. The sign-in result arrives on
            // LoggingInEvent.
            IOperationStatus signedIn = Receive<LoggingInEvent, IOperationStatus>(() => login.FacebookLoginCommand.Execute(null));

            Assert.False(signedIn.Error);
            Assert.True(_appModel.ServerLibrary.LoggedIn);
            Assert.True(_appModel.ServerLibrary.ConnectedToFacebook);
        }

        /// <summary>
        /// The new web album is listed by App when the share finishes; renaming it and removing a
        /// picture (as the web album view does) hold at the next sign-in, and signing out empties
        /// the list.
        /// </summary>
        [Fact]
        public void SharingTwoPicturesPostsThemToANewWebAlbum()
        {
            IList<IPicture> pics = ImportedLibrary("Share").Albums.First().Pictures.ToList();
            // As App's start subscribes its sign-in handler, which works on its app model.
            typeof(App).GetField("_appModel", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, _appModel);
            _events.GetEvent<LoggingInEvent>().Subscribe((Action<IOperationStatus>)Delegate.CreateDelegate(typeof(Action<IOperationStatus>),
                typeof(App).GetMethod("OnLoggingIn", BindingFlags.NonPublic | BindingFlags.Static)), ThreadOption.UIThread, true);
            SignIn();
            bool closed = false;
            // Closed sets the flag when the share dialog closes, which is what the wait below
            // looks for.
            _container.RegisterInstance<IShareAlsarelView>(new ShareView { Closed = () => closed = true });
            var share = (ShareAlsarelViewModel)_container.Resolve<IShareAlsarelViewModel>();
            share.MyContext = this;

            share.Share(pics);
            share.Description = "Two pictures";
            // With the pictures loaded and a description set, sharing is allowed.
            Assert.True(share.ShareCommand.CanExecute(null));
            share.ShareCommand.Execute(null);
            PumpUntil(() => closed);

            Assert.False(share.IsUploading);
            // Exactly one album has this description. Its Id names its folder under the account
            // folder, where the uploaded files keep their original names.
            IWebAlbum album = _appModel.WebAlbums.Single(a => a.Description == "Two pictures");
            string folder = Path.Combine(AccountFolder, ((ISimpleWebAlbum)album).Id);
            Assert.Equal(pics.Select(p => Path.GetFileName(p.Path)).OrderBy(n => n), Directory.GetFiles(folder, "*.jpg").Select(Path.GetFileName).OrderBy(n => n));

            // The title and the removal are changed on the local album object. Signing in again
            // relists WebAlbums, so the checks below see what was stored, not the local object.
            album.Title = "Renamed";
            album.RemoveWebPictures(new List<IWebPicture> { album.WebPictures[0] });
            SignIn();
            album = _appModel.WebAlbums.Single();
            Assert.Equal("Renamed", album.Title);
            // The remaining URLs are file URIs of the jpg files in the album folder. With
            // WebPictureCount at 1, the folder holds one jpg fewer than was uploaded.
            Assert.Equal(Directory.GetFiles(folder, "*.jpg").Select(f => new Uri(f).AbsoluteUri), album.WebPictures.Select(p => p.WebPictureUrl));
            Assert.Equal(1, album.WebPictureCount);
            // Sign-out comes from a freshly resolved shell view model and leaves no web albums
            // listed.
            Receive<ServerConnectionEvent, IServerLibrary>(() => _container.Resolve<ShellViewModel>().SignOutCommand.Execute(null));
            Assert.Empty(_appModel.WebAlbums);
        }

        /// <summary>
        /// The 500px login window lands on the sign-in page with the account's tokens, and the
        /// dialog asks the 500px stand-in for the account's upload limit (one upload left).
        /// </summary>
        [Fact]
        public void SharingTo500pxHoldsToTheAccountsUploadLimit()
        {
            IList<IPicture> pics = ImportedLibrary("500px").Albums.First().Pictures.ToList();
            SignIn();
            var login = new Login500pxViewModel();
            // Both the parse of the landing address that the server library generates and its
            // LoginResult must be true. The tokens read from that address must equal the
            // library's.
            Assert.True(login.ParseResponse(new Uri(_appModel.ServerLibrary.Generate500pxLoginUri())) && login.LoginResult);
            Assert.Equal(_appModel.ServerLibrary.Token500px, login.AccessToken);
            Assert.Equal(_appModel.ServerLibrary.TokenSecret500px, login.AccessTokenSecret);
            string users = Path.Combine(_root, "users.json");
            // User data for the 500px Python server, keyed by this fact's account name. The
            // asserts below expect it to read as a free account with one upload allowed.
            File.WriteAllText(users, "{\"" + _user + "\": {\"id\": 7, \"username\": \"ann\", \"upload_limit\": 1, \"upgrade_status\": 0}}");
            // The server listens on the port of the configured 500pxUserLimitUrl, so the dialog's
            // limit request reaches it.
            int port = new Uri(ConfigurationManager.AppSettings["500pxUserLimitUrl"]).Port;
            // The script is found five folders above the test output folder, under stubs/Api500px.
            // python3 must be on the PATH.
            string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "stubs", "Api500px", "api500px.py");
            Process api = Process.Start(new ProcessStartInfo("python3", string.Format("\"{0}\" {1} \"{2}\"", script, port, users)) { UseShellExecute = false });
            try
            {
                // Each attempt opens and closes a TCP client. A refused connection means the
                // server is not listening yet.
                PumpUntil(() => { try { new TcpClient("127.0.0.1", port).Close(); return true; } catch (SocketException) { return false; } });
                var share = (Share500pxViewModel)_container.Resolve<IShare500pxViewModel>();
                share.MyContext = this;

                share.Share(pics);
                // The limit arrives asynchronously, so the test waits until LimitMode has moved
                // away from none.
                PumpUntil(() => share.LimitMode != UploadLimitMode.none);

                // With a limit of one, OverLimit 1 means one picture too many, and sharing is
                // blocked. Removing pics[0] brings the count within the limit, which sets
                // LimitMode back to none and allows sharing again.
                Assert.Equal(UploadLimitMode.exceed, share.LimitMode);
                Assert.Equal(1, share.OverLimit);
                Assert.True(share.IsFreeAccount);
                Assert.False(share.ShareCommand.CanExecute(null));
                share.RemoveCommand.Execute(pics[0]);
                Assert.Equal(UploadLimitMode.none, share.LimitMode);
                Assert.True(share.ShareCommand.CanExecute(null));
            }
            finally
            {
                // Kill runs in finally, so the Python server is stopped and its port freed even
                // when an assert fails.
                api.Kill();
            }
        }

        [Fact]
        public void PicturesDroppedOntoAListedPictureInThe500pxDialogAreListedOnce()
        {
            IList<IPicture> pics = ImportedLibrary("Drop").Albums.First().Pictures.ToList();
            var share = (Share500pxViewModel)_container.Resolve<IShare500pxViewModel>();
            // Paste lists the pictures first; the null second argument is passed as given.
            share.Paste(pics, null);

            // pics[0] and pics[1] are dropped onto pics[1], and both are already listed.
            share.Insert(null, pics[1], new object[] { pics[0], pics[1] }, false, null);

            // Assert.Equal compares element by element, so the list must keep the pasted order and
            // hold no duplicates.
            Assert.Equal(pics, share.PicsToPost);
        }

        [Fact]
        public void CancelingAPausedOperationEndsIt()
        {
            IList<IPicture> pics = ImportedLibrary("Cancel").Albums.First().Pictures.ToList();
            string output = Directory.CreateDirectory(Path.Combine(_root, "Canceled")).FullName;
            var activity = (ActivityViewModel)_container.Resolve<IActivityViewModel>();
            IOperationStatus operation = null;
            // The engine lists the operation before its first picture; the user pauses it there.
            NotifyCollectionChangedEventHandler added = (s, e) =>
            {
                // Only the first Add is taken: once operation is set, later additions do not pause
                // anything again.
                if (e.Action == NotifyCollectionChangedAction.Add && operation == null)
                {
                    operation = (IOperationStatus)e.NewItems[0];
                    activity.PauseCommand.Execute(operation);
                }
            };
            // The handler is attached before the export starts, so the Add that lists the
            // operation is not missed. It is detached once the operation has ended.
            _app.OperationStatusCollection.OperationStatuses.CollectionChanged += added;

            // Overwrites existing files and passes two names for the files. After the cancel, the
            // output folder must stay empty.
            _provider.ExportPictures(pics, output, "Trip", NGExportType.RefocusedJpeg, ExportWarningOption.OverwriteExistingFiles, new List<string> { "a", "b" });
            // The cancel is sent only once the pause has taken effect and the operation is still
            // listed, so it is a paused operation that gets cancelled.
            PumpUntil(() => activity.HasPaused && activity.HasActivity);
            activity.CancelCommand.Execute(operation);
            PumpUntil(() => !activity.HasActivity);
            _app.OperationStatusCollection.OperationStatuses.CollectionChanged -= added;

            // A cancelled operation still reaches Done, marked IsCanceled, and HasPaused is
            // cleared. No file was written, because the pause came before the first picture.
            Assert.True(operation.IsCanceled);
            Assert.Equal(NGOperationState.Done, operation.State);
            Assert.False(activity.HasPaused);
            Assert.Empty(Directory.GetFiles(output));
        }

        [Fact]
        public void ANewNotificationRaisesItsAlert()
        {
            // The main window answers the alerts raised for it.
            var shell = _container.Resolve<ShellViewModel>();
            // An active window is set here. The fact below covers the case with none.
            _appModel.ActiveWindow = shell.View;
            var shown = new List<string>();
            // Each alert shown is recorded as its caption and message joined by a bar, for
            // comparison with the resource strings.
            _container.RegisterInstance<IAlertView>(new AlertView { User = vm => shown.Add(vm.Caption + "|" + vm.Message) });
            var notifications = (NotificationsViewModel)_container.Resolve<INotificationsViewModel>();
            // An AppUpdatedEvent with a null payload leads the view model to take the running app
            // as CurrentApp, which the test waits for.
            _events.GetEvent<AppUpdatedEvent>().Publish(null);
            PumpUntil(() => notifications.CurrentApp == _app);

            // One file that is gone and one that imports: a failure, which alerts, and a completion,
            // which is only listed.
            ILibrary library = NewLibrary("Notify");
            // The count is taken before the import, so notifications already present do not affect
            // the check.
            int before = _app.NotificationManager.NotificationCount;
            // This fact creates no Gone.jpg, so importing it fails; the second file comes from
            // Pictures and imports.
            string[] files = { Path.Combine(_root, "Gone.jpg"), Pictures("Notify", Color.Red)[0] };
            Receive<PicsImportedEvent, AlsarelUIEventArgs>(() => _provider.ImportLFPs(library, files, library.Albums.First()));
            // Two new notices are expected: the failure and the completion. The extra Pump lets
            // any further alert show, and the assert then proves there was only one alert, the
            // failure's.
            PumpUntil(() => notifications.NewNotices == before + 2 && shown.Count > 0);
            Pump();

            Assert.True(notifications.HasActivity);
            Assert.Equal(new[] { Strings.PictureImportFailureCaption + "|" + Strings.PictureImportFailure }, shown);
        }

        /// <summary>
        /// As at the program's start: the app runs before the notifications view model is made,
        /// no app-updated event has come and no window is active yet.
        /// </summary>
        [Fact]
        public void NotificationsOfTheRunningAppAreCountedBeforeAnyWindowIsActive()
        {
            // Made before any import, with no AppUpdatedEvent and no ActiveWindow set. The notices
            // must still count up by two.
            var notifications = (NotificationsViewModel)_container.Resolve<INotificationsViewModel>();
            ILibrary library = NewLibrary("Early");
            int before = _app.NotificationManager.NotificationCount;
            string[] files = { Path.Combine(_root, "Gone.jpg"), Pictures("Early", Color.Red)[0] };

            Receive<PicsImportedEvent, AlsarelUIEventArgs>(() => _provider.ImportLFPs(library, files, library.Albums.First()));
            PumpUntil(() => notifications.NewNotices == before + 2);

            Assert.True(notifications.HasActivity);
        }

        [Fact]
        public void ImportingTheChosenFilesFillsANewAlbum()
        {
            ILibrary library = NewLibrary("ImportFiles");
            // Per the assert below, the two pictures come out named Green and Red.
            string[] files = LightFieldPictures("Chosen", Color.Red, Color.Green);
            _container.RegisterInstance<IImportImageView>(new ImportView
            {
                User = vm =>
                {
                    // What the file picker leaves behind for "Import files".
                    vm.ImportParams = UIImportType.Files;
                    vm.Files = files.ToList();
                    vm.InputDirectory = Path.GetDirectoryName(files[0]);
                    ((ImportImageViewModel)vm).OkCommand.Execute(null);
                }
            });

            IImportImageViewModel importVM = _container.Resolve<IImportImageViewModel>();
            importVM.MyContext = this;
            // Import shows the dialog, and the callback presses OK in it. So ImportImages is true
            // and the folder is remembered when Import returns.
            importVM.Import();

            Assert.True(importVM.ImportImages);
            Assert.Equal(Path.GetDirectoryName(files[0]), _appModel.LastImportFolder);
            // As ShellViewModel.OnImportCommand imports files into a new album.
            IAlbum album = library.CreateAlbum(library.GetUniqueAlbumName(Strings.DefaultNewAlbumName));
            // Only the .lfp, .lfr and .lfx extensions pass this filter. Both chosen files pass it,
            // so two pictures land in the new album.
            string[] selected = importVM.Files.Where(f => Alsarel.UI.Common.Behaviors.Utilities.IsProperExtension(new[] { ".lfp", ".lfr", ".lfx" }, Path.GetExtension(f))).ToArray();
            Receive<PicsImportedEvent, AlsarelUIEventArgs>(() => _provider.ImportLFPs(library, selected, album));
            Assert.Equal(new[] { "Green", "Red" }, album.Pictures.Select(p => p.Name).OrderBy(n => n));
        }

        [Fact]
        public void PictureMetadataShowsAndCopiesThePicturesData()
        {
            IPicture pic = ImportedLibrary("Meta").Albums.First().Pictures.First();
            string profile = Path.Combine(_root, "Profiles", "sRGB.icc");
            int shown = 0;
            // Counts how often the dialog is shown; ShowMeta must show it exactly once.
            _container.RegisterInstance<IPictureMetadataView>(new MetadataView { User = vm => shown++ });
            var metadata = (PictureMetadataViewModel)_container.Resolve<IPictureMetadataViewModel>();

            metadata.ShowMeta(pic, profile);
            metadata.CopyToClipboardCommand.Execute(null);

            Assert.Equal(1, shown);
            Assert.Same(pic, metadata.CurrentPicture);
            // ColorProfilePath ends up as the profile's folder, not the path of the file passed
            // in.
            Assert.Equal(Path.Combine(_root, "Profiles"), metadata.ColorProfilePath);
            // The picture's raw metadata is JSON text that starts with an object.
            Assert.StartsWith("{", pic.RawLfpJson);
        }

        /// <summary>
        /// Connects to the web service's endpoint as App does at start, keeping the connection in
        /// the app model.
        /// </summary>
        private void Connect()
        {
            // The connected library is kept in the app model, where later commands and sign-ins
            // read it.
            _appModel.ServerLibrary = Receive<ServerConnectionEvent, IServerLibrary>(() => _provider.GetServerConnection("production"));
        }

        private void SignIn()
        {
            Connect();
            // Signs in with the fixed password that the sign-in fact shows the web service accepts
            // for a new account name.
            Receive<LoggingInEvent, IOperationStatus>(() => _provider.LoginWithUserCredentials(_appModel.ServerLibrary, _user, "password1"));
        }

        /// <summary>
        /// These view classes add only their dialog interface to DialogView.
        /// </summary>
        private class ActivityView : DialogView<IActivityViewModel>, IActivityView { }
        private class ExportView : DialogView<IExportImageViewModel>, IExportImageView { }
        private class ExportWarningView : DialogView<IExportWarningViewModel>, IExportWarningView { }
        private class ImportView : DialogView<IImportImageViewModel>, IImportImageView { }
        private class MetadataView : DialogView<IPictureMetadataViewModel>, IPictureMetadataView { }

        private class LoginView : DialogView<ILoginViewModel>, ILoginView
        {
            /// <summary>
            /// As the login window: it opens the login page and reads the address it lands on.
            /// </summary>
            public bool LoginFacebook(string facebookLoginUri)
            {
                // The landing address is parsed directly, with no browser. Its token is handed to
                // the dialog's view model before the result is returned.
                var window = new LoginFacebookViewModel();
                window.ParseResponse(new Uri(facebookLoginUri));
                ((IFacebookLoginViewModel)ViewModel).FacebookToken = window.AccessToken;
                return window.LoginResult;
            }
        }

        private class Share500pxView : DialogView<IShare500pxViewModel>, IShare500pxView { }

        private class ShareView : DialogView<IShareAlsarelViewModel>, IShareAlsarelView
        {
            /// <summary>
            /// Help text is ignored and the story name is fixed, so sharing goes ahead without
            /// asking for anything.
            /// </summary>
            public void UpdateHelpText(bool bShouldShow) { }
            public string GetNewWebStoryName() { return "Trip story"; }
        }
    }
}
