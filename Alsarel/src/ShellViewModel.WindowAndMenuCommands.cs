/*
 * Runs one browser window of the shell: it loads a library into the window, opens further windows,
 * and handles the window's close. It also holds the handlers and can-execute checks behind the
 * application, help, export, view, debugging and keyboard commands. Most handlers do one of two
 * things. Some resolve a dialog view model from the Unity container, give it this shell as
 * MyContext and show it. Others publish an EventAggregator event whose Context is this shell, so
 * that listeners act only for this window. Can-execute checks read shared state such as
 * CurrentContext, SelectedPics and the app model, and UpdateMenuCanExecute re-evaluates them all
 * after a library loads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Shell;
using Alsarel.UI.App.Module.Common.ViewModel;
using Alsarel.UI.App.Module.Common.ViewModel.Export;
using Alsarel.UI.App.Module.Common.ViewModel.Help;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Common.Controls;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Common.Extension;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Models;
using LFWrapper;
using NG.Player;
using Unity;
using CommonResources = Alsarel.Resources.Common.Properties.Resources;

namespace Alsarel
{
    /// <summary>
    /// The shell's window and library handling, the command handlers of the application, help,
    /// export and keyboard menus, and the members the other parts of the shell call.
    /// </summary>
    public partial class ShellViewModel : ViewModelBase, IShellViewModel, IWindowModel
    {
        /// <summary>
        /// The view modes of the picture area; AlbumView is the one shown when nothing else is.
        /// </summary>
        public enum PicViewMode
        {
            /// <summary>
            /// Being the first member, AlbumView is also the enum's default value, 0.
            /// </summary>
            AlbumView,
            PictureView,
            FilmstripView
        }

        /// <summary>
        /// These addresses are opened through View.ShowLink; SupportUrl serves both the support
        /// command and the customer support command.
        /// </summary>
        private const string SupportUrl = "https://support.vendor.example/hc/en-us";
        private const string FeedbackUrl = "https://support.vendor.example/hc/en-us/requests/new";
        private const string MyPicturesUrl = "https://pictures.vendor.example/";
        private const string MyAccountUrl = "https://pictures.vendor.example/account";

        /// <summary>
        /// Filled once by CreateContentViews and then kept for the life of the window.
        /// </summary>
        private INotificationsViewModel _notificationsViewModel;

        /// <summary>
        /// The app's notifications (one for the app), shown in the window's notifications popup.
        /// </summary>
        public INotificationsViewModel NotificationsViewModel
        {
            get { return _notificationsViewModel; }
            set
            {
                // The reference check means that assigning the same view model again raises no
                // change notification for bindings.
                if (_notificationsViewModel != value)
                {
                    _notificationsViewModel = value;
                    OnPropertyChanged("NotificationsViewModel");
                }
            }
        }

        #region window and library

        /// <summary>
        /// Shows the library in this window. The main content (the app view, the activity view and
        /// the notifications) is made on first use, with this shell as its context.
        /// </summary>
        public void LoadLibrary(ILibrary library)
        {
            // This runs before the null check, so the content views exist even when no library is
            // given; CreateContentViews makes each view only once.
            CreateContentViews();
            if (library != null)
            {
                // The window's picture list comes from the library's All special album.
                Pictures = library.GetSpecialAlbum(NGPictureListFilter.All).Pictures;
                // ShellAppView is set only on the first load, so loading another library into this
                // window keeps the view already shown.
                if (ShellAppView == null)
                {
                    ShellAppView = AppVM.View;
                }
                // The events and library views take the library from this window when shown, so
                // each library loaded here is shown to them anew.
                EventAggregator.GetEvent<ShowEventsEvent>().Publish(new AlsarelUIEventArgs { Context = this });
                EventAggregator.GetEvent<ShowLibraryEvent>().Publish(new AlsarelUIEventArgs { Context = this });
            }
            // This also runs for a null library, so commands that need a library are re-checked
            // and can turn themselves off.
            UpdateMenuCanExecute();
        }

        /// <summary>
        /// Each of the three view models is resolved only while its property is still null. So both
        /// window load and LoadLibrary can call this without resolving a second instance or
        /// subscribing a handler twice.
        /// </summary>
        private void CreateContentViews()
        {
            if (AppVM == null)
            {
                AppVM = _container.Resolve<IAppViewModel>();
                AppVM.UpdateContext(this);
                // This subscription is tied to the first creation of AppVM, so it is made once per
                // shell; OnWindowClosingCommand removes it.
                _appModel.PropertyChanged += AppModel_PropertyChanged;
            }
            if (ActivityViewModel == null)
            {
                ActivityViewModel = _container.Resolve<IActivityViewModel>();
                // The cast expects the resolved activity view model to implement
                // INotifyPropertyChanged; otherwise the cast throws InvalidCastException.
                ActivityViewModel.MyContext = this;
                ((INotifyPropertyChanged)ActivityViewModel).PropertyChanged += ActivityViewModel_PropertyChanged;
            }
            if (NotificationsViewModel == null)
            {
                NotificationsViewModel = _container.Resolve<INotificationsViewModel>();
            }
        }

        private void AppModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a LoggedIn change matters here, because the login and sign-out predicates are
            // opposites and must flip together.
            if (e.PropertyName == "LoggedIn")
            {
                LoginCommand.RaiseCanExecuteChanged();
                SignOutCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Opens a new browser window on the library. A migration waiting for this library (an
        /// old library was opened and a new one made for it) starts in the new window.
        /// </summary>
        private void OpenNewWindow(ILibrary library)
        {
            IShellViewModel shellVm = _container.Resolve<IShellViewModel>();
            IWindowModel windowVm = shellVm as IWindowModel;
            // The new window starts with the app model's current rating, depth score and icon
            // settings, not with this window's settings.
            windowVm.ShowingRatings = _appModel.ShowingRatings;
            windowVm.ShowingDepthScore = _appModel.ShowingDepthScore;
            windowVm.ShowingPSIcons = _appModel.ShowingPSIcons;
            // The new window is added to both window lists; its own OnWindowClosingCommand removes
            // it from both.
            _appModel.AppWindows.Add(shellVm.View as Window);
            _appModel.OpenWindows.Add(shellVm.View as Window);
            // The view is shown before CurrentLibrary is set, so the library is loaded into a
            // window that already exists on screen.
            shellVm.View.ShowView();
            shellVm.CurrentLibrary = library;
            if (_isMigrationPending)
            {
                // The flag is cleared before MigrateDB is called, so the waiting migration runs
                // only once and only in this one new window.
                _isMigrationPending = false;
                shellVm.MigrateDB(_migrationPath);
            }
        }

        /// <summary>
        /// Makes the library the one opened at the next start, first in the recent libraries and
        /// in the program's jump list.
        /// </summary>
        private void RememberLibrary(ILibrary library)
        {
            // LastLibraryPath is the path reopened at the next start.
            _appModel.LastLibraryPath = library.Path;
            _appModel.UpdateRecentLibraries(library.Path);
            // The recent list may have gone from empty to non-empty, so the clear command's state
            // is checked again.
            ClearRecentLibraryCommand.RaiseCanExecuteChanged();
            // A jump list needs a WPF Application object, so when Application.Current is null the
            // jump list is skipped.
            if (System.Windows.Application.Current != null)
            {
                AddToJumpList(library.Path);
            }
        }

        private static void AddToJumpList(string libraryPath)
        {
            // The task relaunches the current executable with the library path as its argument.
            // The quotes keep a path that contains spaces together as one argument.
            JumpList.AddToRecentCategory(new JumpTask
            {
                ApplicationPath = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName,
                Title = Utilities.GetLibraryName(libraryPath),
                Description = libraryPath,
                Arguments = "\"" + libraryPath + "\""
            });
            // Entries added to the recent category appear only after the application's jump list
            // is applied.
            JumpList.GetJumpList(System.Windows.Application.Current).Apply();
        }

        private bool IsGlycerineLibrary(string libraryPath)
        {
            // Asks the library manager of the current app instance whether the path names that
            // kind of library.
            return _appModel.CurrentAppInstance.LibraryManager.IsGlycerineLibrary(libraryPath);
        }

        /// <summary>
        /// Brings the pictures of an old library (folder) into this window's library.
        /// </summary>
        public void MigrateDB(string migrationPath)
        {
            // Both flags are raised before the provider starts the migration, so the window shows
            // its dialog and migration state from the start.
            IsShowingDialog = true;
            IsMigrating = true;
            _libraryProvider.MigrateLibrary(this, CurrentLibrary, migrationPath, false);
        }

        public void CloseAlbumView(IAlbumWindowViewModel albumWindowViewModel)
        {
            // An album window leaves both this shell's child list and the app's OpenWindows list,
            // so the switch-window command no longer reaches it.
            _childWindows.Remove(albumWindowViewModel);
            _appModel.OpenWindows.Remove(albumWindowViewModel.View as Window);
        }

        public void SelectAll()
        {
            // Only the views that listen for this window's context select their items.
            EventAggregator.GetEvent<SelectAllItemsEvent>().Publish(new AlsarelUIEventArgs { Context = this });
        }

        private void OnWindowLoadedCommand(object arg)
        {
            // Loading the window makes the content views even before any library is given, so
            // bindings have their view models from the start.
            CreateContentViews();
        }

        /// <summary>
        /// The window's album windows close with it, and it leaves the app's window lists.
        /// </summary>
        private void OnWindowClosingCommand(object arg)
        {
            // The loop walks a copy of the list, so entries can leave _childWindows while it runs
            // (as CloseAlbumView removes them) without breaking the enumeration.
            foreach (IAlbumWindowViewModel albumWindowVm in _childWindows.ToList())
            {
                albumWindowVm.View.CloseView();
            }
            // This detaches the shell's handlers from the selected pictures and their operations.
            ClearListeners();
            // This undoes the subscription made in CreateContentViews.
            _appModel.PropertyChanged -= AppModel_PropertyChanged;
            _appModel.AppWindows.Remove(View as Window);
            _appModel.OpenWindows.Remove(View as Window);
        }

        private void OnSwitchWindowCommand(object arg)
        {
            // IndexOf gives -1 when this window is not in the list; the next line then activates
            // the window at index 0.
            int index = _appModel.OpenWindows.IndexOf(View as Window);
            // The index wraps round the list. With three windows and this one at index 2, (2 + 1)
            // % 3 = 0, so the first window is activated.
            _appModel.OpenWindows[(index + 1) % _appModel.OpenWindows.Count].Activate();
        }

        private bool CanSwitchWindowCommand(object arg)
        {
            // Switching needs at least one other open window.
            return _appModel.OpenWindows.Count > 1;
        }

        private void OnShowActivitiesCommand(object arg)
        {
            ShowActivityView = !ShowActivityView;
        }

        #endregion

        #region menu state

        /// <summary>
        /// Every command of the shell re-evaluates whether it can run.
        /// </summary>
        private void UpdateMenuCanExecute()
        {
            // Reflection looks at every public property. Only properties whose declared type is
            // exactly AppCommand<object> are refreshed; other command types and null values are
            // passed over.
            foreach (PropertyInfo property in GetType().GetProperties())
            {
                AppCommand<object> command = property.PropertyType == typeof(AppCommand<object>) ? (AppCommand<object>)property.GetValue(this, null) : null;
                if (command != null)
                {
                    command.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// The selected pictures tell the shell when their perspective stack or their operations
        /// change, which the menus depend on.
        /// </summary>
        private void SetupListeners()
        {
            // The handlers here must be removed by ClearListeners on the same _selectedPics set
            // before that set is replaced. Otherwise the old pictures keep calling into this
            // shell.
            if (_selectedPics != null)
            {
                foreach (IPicture pic in _selectedPics)
                {
                    pic.PropertyChanged += pic_PropertyChanged;
                    pic.Operations.PropertyChanged += OperationStatuses_PropertyChanged;
                }
            }
        }

        private void ClearListeners()
        {
            if (_selectedPics != null)
            {
                foreach (IPicture pic in _selectedPics)
                {
                    pic.PropertyChanged -= pic_PropertyChanged;
                    pic.Operations.PropertyChanged -= OperationStatuses_PropertyChanged;
                }
            }
        }

        public bool IsDepthEditorContext()
        {
            IPictureViewModel pictureVm = CurrentContext as IPictureViewModel;
            // The editor view model must exist as well as the mode, because HandlePicker calls
            // DepthMapEditorVM directly once this returns true.
            return pictureVm != null && pictureVm.PictureMode == PictureMode.DepthMapEditor && pictureVm.DepthMapEditorVM != null;
        }

        public bool IsCropContext()
        {
            IPictureViewModel pictureVm = CurrentContext as IPictureViewModel;
            return pictureVm != null && pictureVm.PictureMode == PictureMode.Crop;
        }

        public bool IsDepthFXContext()
        {
            IPictureViewModel pictureVm = CurrentContext as IPictureViewModel;
            return pictureVm != null && pictureVm.PictureMode == PictureMode.DepthFX;
        }

        /// <summary>
        /// While Alt is held in the depth editor, its colour picker stands in for the brush.
        /// </summary>
        public bool HandlePicker(bool isOn)
        {
            // The result tells the caller whether the key was used; false leaves it for other
            // handling.
            if (CanHandlePicker())
            {
                (CurrentContext as IPictureViewModel).DepthMapEditorVM.TogglePicker(isOn);
                return true;
            }
            return false;
        }

        public bool CanHandlePicker()
        {
            return IsDepthEditorContext();
        }

        #endregion

        #region application commands

        private void OnLoginCommand(object arg)
        {
            EventAggregator.GetEvent<UserLoginEvent>().Publish(new AlsarelUIEventArgs { Context = this });
        }

        private bool CanLoginCommand(object arg)
        {
            // Login is offered only while no one is signed in; CanSignOutCommand is its exact
            // opposite.
            return !_appModel.LoggedIn;
        }

        /// <summary>
        /// Forgets the account and connects again to the endpoint, which gives a server library
        /// that is not signed in.
        /// </summary>
        private void OnSignOutCommand(object arg)
        {
            // The token, avatar and web albums of the account are cleared before reconnecting, so
            // nothing from the old session stays in the app model.
            _appModel.AuthenticationToken = string.Empty;
            _appModel.AvatarURL = null;
            _appModel.AvatarData = null;
            // If the app model raises its LoggedIn change here, AppModel_PropertyChanged re-checks
            // the login and sign-out commands.
            _appModel.LoggedIn = false;
            _appModel.WebAlbums.Clear();
            // The provider reconnects to the same endpoint that was selected before.
            _libraryProvider.GetServerConnection(_appModel.SelectedEndpoint);
            // The event is published with no arguments, so it is not tied to this window.
            EventAggregator.GetEvent<UserDisconnectedEvent>().Publish(null);
        }

        private bool CanSignOutCommand(object arg)
        {
            return _appModel.LoggedIn;
        }

        private void OnMyPicturesCommand(object arg)
        {
            View.ShowLink(MyPicturesUrl);
        }

        private void OnMyAccountCommand(object arg)
        {
            View.ShowLink(MyAccountUrl);
        }

        private void OnAboutAlsarelCommand(object arg)
        {
            // A new About view model is resolved each time the command runs.
            IAboutViewModel aboutVm = _container.Resolve<IAboutViewModel>();
            aboutVm.MyContext = this;
            aboutVm.ShowAbout();
        }

        private bool CanAboutAlsarelCommand(object arg)
        {
            return true;
        }

        /// <summary>
        /// Runs the software updater, then checks each connected camera for new firmware; each
        /// answer is shown when its check is done.
        /// </summary>
        private void OnCheckUpdatesCommand(object arg)
        {
            // The software updater runs first, whether or not any camera is connected.
            NGSoftwareUpdater.RunUpdateWizard();
            if (_appModel.Devices != null && _appModel.Devices.Count > 0)
            {
                _appModel.UserCheckingForUpdates = true;
                // The list is replaced with one entry per camera, pairing each firmware check
                // operation with its camera.
                _checkOps = new List<Tuple<IOperationStatus, IUsbCamera>>();
                foreach (IUsbCamera device in _appModel.Devices)
                {
                    _checkOps.Add(new Tuple<IOperationStatus, IUsbCamera>(device.CheckForFirmwareUpdate(), device));
                }
                // The loop walks a copy because ReportFirmwareCheck removes entries from
                // _checkOps.
                foreach (Tuple<IOperationStatus, IUsbCamera> check in _checkOps.ToList())
                {
                    // A check that has already finished is reported at once. The others are
                    // watched through _checkopStateChangedHandler until their State becomes Done.
                    if (check.Item1.State == NGOperationState.Done)
                    {
                        ReportFirmwareCheck(check);
                    }
                    else
                    {
                        check.Item1.PropertyChanged += _checkopStateChangedHandler;
                    }
                }
                // The command turns off while checks are still listed, so the user cannot start a
                // second round.
                CheckUpdatesCommand.RaiseCanExecuteChanged();
            }
        }

        private bool CanCheckUpdatesCommand(object arg)
        {
            // The command is on when no round has started yet or when every check has been
            // reported.
            return _checkOps == null || _checkOps.Count == 0;
        }

        private void checkop_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IOperationStatus op = sender as IOperationStatus;
            // Only a State change that ends in Done is handled; other property changes are
            // ignored.
            if (e.PropertyName.Equals("State", StringComparison.InvariantCultureIgnoreCase) && op.State == NGOperationState.Done)
            {
                // The handler is removed first, so a later State notification cannot report the
                // same camera twice.
                op.PropertyChanged -= _checkopStateChangedHandler;
                // FirstOrDefault gives null when the entry was already reported and removed, and
                // then nothing is shown.
                Tuple<IOperationStatus, IUsbCamera> check = _checkOps.FirstOrDefault(c => c.Item1 == op);
                if (check != null)
                {
                    ReportFirmwareCheck(check);
                }
            }
        }

        /// <summary>
        /// Offers a firmware update found for the camera (or lets the user skip that version), or
        /// tells that its firmware is current.
        /// </summary>
        private void ReportFirmwareCheck(Tuple<IOperationStatus, IUsbCamera> check)
        {
            // The entry is removed before the count is read further down, so the count is the
            // number of checks still running.
            _checkOps.Remove(check);
            IUsbCamera camera = check.Item2;
            IAlertViewModel alertVm = _container.Resolve<IAlertViewModel>();
            alertVm.MyContext = this;
            if (camera.FirmwareUpdateAvailable)
            {
                // Only the action layout carries the update and skip events, each with the camera
                // as payload.
                alertVm.AlertButtons = AlertButton.ActionCancel;
                alertVm.Caption = CommonResources.FirmwareUpdateAvailable;
                alertVm.Message = string.Format(CommonResources.FirmwareUpdateAvailableMessage, Utils.GetCameraName(camera));
                alertVm.ActionText = CommonResources.UpdateFirmwareCaption;
                alertVm.ActionToPublish = EventAggregator.GetEvent<UpdateCameraFirmwareEvent>();
                alertVm.ActionArgs = new AlsarelUIEventArgs { Context = this, Payload = camera };
                alertVm.AlternateActionText = CommonResources.UpdateFirmwareSkipCaption;
                alertVm.AlternateActionToPublish = EventAggregator.GetEvent<UpdateCameraFirmwareSkipEvent>();
                alertVm.AlternateActionArgs = new AlsarelUIEventArgs { Context = this, Payload = camera };
            }
            else
            {
                alertVm.AlertButtons = AlertButton.Close;
                alertVm.Caption = CommonResources.UpdateFirmwareCaption;
                alertVm.Message = string.Format(CommonResources.FirmwareUpdateToDateMessage, Utils.GetCameraName(camera));
            }
            alertVm.ShowAlert();
            // The flag stays true until the last check is reported. With two cameras, the first
            // report leaves one entry, so the flag stays true; the second report leaves none, so
            // the flag clears and the command turns back on.
            _appModel.UserCheckingForUpdates = _checkOps.Count > 0;
            CheckUpdatesCommand.RaiseCanExecuteChanged();
        }

        private void OnShowFTUTutorialCommand(object arg)
        {
            IFTUViewModel ftuVm = _container.Resolve<IFTUViewModel>();
            ftuVm.MyContext = this;
            ftuVm.ShowFTU();
        }

        private void OnShowSupportCommand(object arg)
        {
            View.ShowLink(SupportUrl);
        }

        /// <summary>
        /// Offers to bring an old library's pictures into this library; on the first run it is
        /// offered once the start is done.
        /// </summary>
        private void OnMigrateCommand(object arg)
        {
            ISelectOldLibraryViewModel selectVm = _container.Resolve<ISelectOldLibraryViewModel>();
            selectVm.MyContext = this;
            // The second argument is true only when the command argument is a boxed true, and
            // false for null or any other value. The dialog starts from an empty list of paths.
            selectVm.SelectLibrary(new GlycerinLibraries { Paths = new List<GlycerinLibraryPath>() }, arg is bool && (bool)arg);
            // The migration runs only when the dialog was confirmed and a library was chosen.
            if (selectVm.SelectResult && selectVm.SelectedLibrary != null)
            {
                MigrateDB(selectVm.SelectedLibrary.Path);
            }
        }

        /// <summary>
        /// Connects to the named web service endpoint (debugging).
        /// </summary>
        private void OnChangeEndpointCommand(object arg)
        {
            string endpoint = arg as string;
            // A non-string argument or a blank one is ignored, and the endpoint stays as it was.
            if (!string.IsNullOrWhiteSpace(endpoint))
            {
                _appModel.SelectedEndpoint = endpoint;
                EventAggregator.GetEvent<ChangeEndpointEvent>().Publish(new AlsarelUIEventArgs { Context = this, Payload = endpoint });
            }
        }

        #endregion

        #region help commands

        private void OnShowWelcomeHelpCommand(object arg)
        {
            // Welcome help shows the same tutorial as the tutorial command.
            OnShowFTUTutorialCommand(arg);
        }

        private bool CanShowWelcomeHelpCommand(object arg)
        {
            return true;
        }

        private void OnPictureDepthHelpCommand(object arg)
        {
            // This command and the filter help command open the same picture help page.
            EventAggregator.GetEvent<AppShowContextHelpEvent>().Publish(new AlsarelUIEventArgs { Context = this, Payload = ContextHelpPage.PicturePage });
        }

        private bool CanPictureDepthHelpCommand(object arg)
        {
            // Picture help is offered only while a picture is open in this window.
            return CurrentContext is IPictureViewModel;
        }

        private void OnFilterHelpCommand(object arg)
        {
            EventAggregator.GetEvent<AppShowContextHelpEvent>().Publish(new AlsarelUIEventArgs { Context = this, Payload = ContextHelpPage.PicturePage });
        }

        private bool CanFilterHelpCommand(object arg)
        {
            return CurrentContext is IPictureViewModel;
        }

        private void OnCustomerSupportCommand(object arg)
        {
            View.ShowLink(SupportUrl);
        }

        private bool CanCustomerSupportCommand(object arg)
        {
            return true;
        }

        private void OnFeedbackCommand(object arg)
        {
            View.ShowLink(FeedbackUrl);
        }

        private bool CanFeedbackCommand(object arg)
        {
            return true;
        }

        /// <summary>
        /// The program keeps no log files (the engine traces its errors), so there are none to save.
        /// </summary>
        private void OnSaveLogsCommand(object arg)
        {
        }

        private bool CanSaveLogsCommand(object arg)
        {
            return false;
        }

        private void OnSearchCommand(object arg)
        {
        }

        private bool CanSearchCommand(object arg)
        {
            return false;
        }

        #endregion

        #region export commands

        /// <summary>
        /// The export dialog's choice goes to the provider: movies and animated GIFs to the movie
        /// exporter, lenticular assets to the lenticular exporter, the other types as pictures.
        /// </summary>
        private void OnExportCommand(object arg)
        {
            IExportImageViewModel exportVm = _container.Resolve<IExportImageViewModel>();
            exportVm.MyContext = this;
            // The dialog is shown for the current selection; ExportImages is true only after the
            // user confirms it.
            exportVm.Export(SelectedPics);
            if (exportVm.ExportImages)
            {
                string folderPath = exportVm.FileLocation;
                // One picture gets the chosen file name. Several pictures get the prefix, or an
                // empty prefix when the original names are kept; with three pictures and
                // UseOriginal, the prefix is "".
                string filePrefix = SelectedPics.Count == 1 ? exportVm.FileName : (exportVm.SelectedPrefixOption == PrefixOption.UseOriginal) ? string.Empty : exportVm.FilePrefix;
                // Both movie types and animated GIFs go through the movie exporter, with the
                // dialog's movie parameters.
                if (exportVm.ExportParams == UIExportType.H264Movie || exportVm.ExportParams == UIExportType.PNGMovie || exportVm.ExportParams == UIExportType.AnimatedGIF)
                {
                    _libraryProvider.ExportMovies(SelectedPics, folderPath, filePrefix, exportVm.ExportMovieOptions.MovieParams, exportVm.RenamingOption, exportVm.ExportNames);
                }
                else if (exportVm.ExportParams == UIExportType.Lenticular)
                {
                    // The folder is written into the dialog's lenticular parameters, because that
                    // exporter takes no separate folder argument.
                    exportVm.ExportLenticularOptions.ExportParams.outputDirectory = folderPath;
                    _libraryProvider.ExportLenticular(SelectedPics, exportVm.ExportLenticularOptions.ExportParams);
                }
                else
                {
                    // The export type is cast by value, so the remaining UIExportType members must
                    // have the same values as their NGExportType counterparts.
                    _libraryProvider.ExportPictures(SelectedPics, folderPath, filePrefix, (NGExportType)exportVm.ExportParams, exportVm.RenamingOption, exportVm.ExportNames);
                }
                // The folder is remembered only after a confirmed export.
                _appModel.LastExportFolder = folderPath;
            }
        }

        private bool CanExportCommand(object arg)
        {
            return SelectedPics != null && SelectedPics.Count > 0;
        }

        /// <summary>
        /// Copies the chosen camera's calibration data into the chosen folder.
        /// </summary>
        private void OnExportCalibrationDataCommand(object arg)
        {
            IExportCalibrationViewModel calibrationVm = _container.Resolve<IExportCalibrationViewModel>();
            calibrationVm.MyContext = this;
            calibrationVm.SelectExport();
            // The copy runs only when the dialog was confirmed and the source file exists.
            if (calibrationVm.ExportCalibrationData && File.Exists(calibrationVm.SelectedCameraPath))
            {
                // The copy keeps the source file's name, and overwrite is true, so an earlier copy
                // in that folder is replaced.
                File.Copy(calibrationVm.SelectedCameraPath, Path.Combine(calibrationVm.FileLocation, Path.GetFileName(calibrationVm.SelectedCameraPath)), true);
            }
        }

        private bool CanExportCalibrationDataCommand(object arg)
        {
            return true;
        }

        private void OnExportLibraryDiagnosticsCommand(object arg)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            // The folder browser opens at the last export folder and is owned by this window, so
            // it stays above it.
            dlg.SelectedPath = _appModel.LastExportFolder;
            if (dlg.ShowDialog((View as Window).AsWin32Window()) == DialogResult.OK)
            {
                _appModel.LastExportFolder = dlg.SelectedPath;
                _libraryProvider.ExportDiagnostic(_currentLibrary, dlg.SelectedPath);
            }
        }

        private bool CanExportLibraryDiagnosticsCommand(object arg)
        {
            // Diagnostics need a loaded library and are turned off after a failed load.
            return _currentLibrary != null && !LibraryLoadFailed;
        }

        /// <summary>
        /// A time-lapse is one frame per picture, in the dialog's order, written into a folder
        /// named after the movie.
        /// </summary>
        private void OnExportTimelapseCommand(object arg)
        {
            // A picture list passed as the argument is used first; any other argument falls back
            // to the selection.
            GridExports.Timelapse(_container, _libraryProvider, this, (arg as IList<IPicture>) ?? SelectedPics);
        }

        private bool CanExportTimelapseCommand(object arg)
        {
            return SelectedPics != null && SelectedPics.Count > 0;
        }

        /// <summary>
        /// The grids' export menu items, handed on as the album window does (GridExports).
        /// </summary>
        private void OnExportMoviesEvent(AlsarelUIEventArgs eventArgs)
        {
            // The event aggregator is shared by all windows, so only the window named in the
            // event's Context handles it.
            if (eventArgs.Context == this)
            {
                GridExports.Movies(_container, _libraryProvider, this, eventArgs.Payload as IList<IPicture>);
            }
        }

        private void OnExportLightFieldEvent(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                // The light field export uses this window's selection; the payload here is the
                // export type, not a picture list.
                GridExports.LightField(_libraryProvider, _appModel, View as Window, SelectedPics, (NGExportType)eventArgs.Payload);
            }
        }

        private void OnExportLenticularEvent(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                GridExports.Lenticular(_container, _libraryProvider, this, eventArgs.Payload as IList<IPicture>);
            }
        }

        private void OnExportDepthMapEvent(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                // Depth maps and living pictures go through the same folder export and differ only
                // in the export type passed.
                GridExports.ToFolder(_libraryProvider, _appModel, View as Window, eventArgs.Payload as IList<IPicture>, NGExportType.DepthMap);
            }
        }

        private void OnExportLivingPictureEvent(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                GridExports.ToFolder(_libraryProvider, _appModel, View as Window, eventArgs.Payload as IList<IPicture>, NGExportType.ExplodedTiffStackFolder);
            }
        }

        #endregion

        #region view commands

        private void OnToggleSideBarCommand(object arg)
        {
            EventAggregator.GetEvent<ToggleSidebarEvent>().Publish(new AlsarelUIEventArgs { Context = this });
        }

        private void OnToggleRatingsCommand(object arg)
        {
            ShowingRatings = !ShowingRatings;
        }

        private void OnToggleDepthCommand(object arg)
        {
            ShowingDepthScore = !ShowingDepthScore;
            // The depth toggle also sets the icons to match the depth score, so the two always
            // show together.
            ShowingPSIcons = ShowingDepthScore;
        }

        private void OnRefreshViewCommand(object arg)
        {
            EventAggregator.GetEvent<RefreshViewEvent>().Publish(new AlsarelUIEventArgs { Context = this });
        }

        private bool CanRefreshViewCommand(object arg)
        {
            // Refresh is offered only in the album and picture grid contexts.
            return CurrentContext is IAlbumViewModel || CurrentContext is IPicturesViewModel;
        }

        /// <summary>
        /// "SideBySide" and "Anaglyph" (any case) name the stereo modes; other names give
        /// otherMode.
        /// </summary>
        private static NGStereoMode GetStereoMode(object arg, NGStereoMode otherMode)
        {
            // A non-string argument is treated as an empty name and so yields otherMode.
            string stereoType = arg as string ?? string.Empty;
            if (stereoType.Equals("SideBySide", StringComparison.InvariantCultureIgnoreCase))
                return NGStereoMode.kSXS;
            if (stereoType.Equals("Anaglyph", StringComparison.InvariantCultureIgnoreCase))
                return NGStereoMode.kAnaglyph;
            return otherMode;
        }

        private void OnShow3DCommand(object arg)
        {
            // An unknown name or a null argument turns 3D off; "anaglyph" in any case gives
            // kAnaglyph.
            EventAggregator.GetEvent<Show3DEvent>().Publish(new AlsarelUIEventArgs { Context = this, Payload = GetStereoMode(arg, NGStereoMode.kOff) });
        }

        private bool CanShow3DCommand(object arg)
        {
            // 3D needs an open picture and exactly one selected picture.
            return CurrentContext is IPictureViewModel && SelectedPics != null && SelectedPics.Count == 1;
        }

        private void OnShowEDOFCommand(object arg)
        {
            EventAggregator.GetEvent<ShowEDOFEvent>().Publish(new AlsarelUIEventArgs { Context = this });
        }

        private bool CanShowEDOFCommand(object arg)
        {
            IPictureViewModel pictureVm = CurrentContext as IPictureViewModel;
            // The EDOF view needs an open picture that has a perspective stack.
            return pictureVm != null && pictureVm.CurrentPicture != null && pictureVm.CurrentPicture.HasPerspectiveStack;
        }

        /// <summary>
        /// Shows the picture full screen in the stereo mode named (anaglyph unless side by side):
        /// the picture open in this window, or else the one selected. No mode closes full screen.
        /// </summary>
        private void OnShowFullScreen3DCommand(object arg)
        {
            // A null argument always takes the first branch with a null payload, whatever the
            // context.
            if (arg == null || CurrentContext is IPictureViewModel)
            {
                EventAggregator.GetEvent<ShowFullscreenEvent>().Publish(new AlsarelUIEventArgs { Context = this, Payload = arg == null ? (object)null : GetStereoMode(arg, NGStereoMode.kAnaglyph) });
            }
            else if (SelectedPics != null && SelectedPics.Count > 0)
            {
                // Outside a picture view, only the first selected picture is shown, even when
                // several are selected.
                EventAggregator.GetEvent<ShowPictureFullscreenEvent>().Publish(new AlsarelUIPictureEventArgs { Context = this, Payload = GetStereoMode(arg, NGStereoMode.kAnaglyph), Picture = SelectedPics[0] });
            }
        }

        private bool CanShowFullScreen3DCommand(object arg)
        {
            // A single selection is enough except in the library context.
            return CurrentContext is IPictureViewModel || (SelectedPics != null && SelectedPics.Count == 1 && !(CurrentContext is ILibrary));
        }

        #endregion

        #region debugging commands

        private void OnToggleDepthMapCommand(object arg)
        {
            ShowingDepthMap = !ShowingDepthMap;
            // The new state is sent as the payload, so listeners set the state instead of flipping
            // it themselves.
            EventAggregator.GetEvent<ShowDepthMapEvent>().Publish(new AlsarelUIEventArgs { Context = this, Payload = ShowingDepthMap });
        }

        private bool CanToggleDepthMapCommand(object arg)
        {
            return IsInternalBuild;
        }

        private void OnShowPictureMetadataCommand(object arg)
        {
            IPictureMetadataViewModel metaVm = _container.Resolve<IPictureMetadataViewModel>();
            metaVm.MyContext = this;
            // This relies on exactly one selected picture, which CanShowPictureMetadataCommand
            // requires.
            metaVm.ShowMeta(_selectedPics[0], ColorProfile);
        }

        private bool CanShowPictureMetadataCommand(object arg)
        {
            return _selectedPics != null && _selectedPics.Count == 1;
        }

        /// <summary>
        /// Upgrades every picture of the library whose settings are of an older version.
        /// </summary>
        private void OnFixOldImagesCommand(object arg)
        {
            IList<IPicture> oldPics = _currentLibrary.GetSpecialAlbum(NGPictureListFilter.All).Pictures
                .Where(pic => pic.CameraModel != NGPictureCameraModel.Firefly && !pic.IsReadOnly && !ModelUtilities.IsCurrentVersion(pic.ViewParameters.version)).ToList();
            // The provider is called only when at least one picture needs upgrading.
            if (oldPics.Count > 0)
            {
                _libraryProvider.UpgradePictures(oldPics);
            }
        }

        private bool CanFixOldImagesCommand(object arg)
        {
            return IsInternalBuild && _currentLibrary != null;
        }

        #endregion

        #region keyboard commands

        /// <summary>
        /// "Up" grows the depth editor's brush, anything else shrinks it.
        /// </summary>
        private void OnBrushSizeCommand(object arg)
        {
            // The payload is true for "Up" in any case, and false for null or any other value.
            EventAggregator.GetEvent<ChangeBrushSizeEvent>().Publish(new AlsarelUIEventArgs { Context = this, Payload = "Up".Equals(arg as string, StringComparison.InvariantCultureIgnoreCase) });
        }

        private bool CanBrushSizeCommand(object arg)
        {
            return IsDepthEditorContext();
        }

        /// <summary>
        /// "P", "B" or "R" picks the depth editor's pencil, brush or marker.
        /// </summary>
        private void OnBrushTypeCommand(object arg)
        {
            // The key text is passed on unchanged; the listener decides what it means.
            EventAggregator.GetEvent<ChangeBrushTypeEvent>().Publish(new AlsarelUIEventArgs { Context = this, Payload = arg });
        }

        private bool CanBrushTypeCommand(object arg)
        {
            return IsDepthEditorContext();
        }

        /// <summary>
        /// Solos the selected depth effect.
        /// </summary>
        private void OnSKeyCommand(object arg)
        {
            EventAggregator.GetEvent<ToggleSoloEvent>().Publish(new AlsarelUIEventArgs { Context = this, Payload = SelectedFxData });
        }

        private bool CanSKeyCommand(object arg)
        {
            // Solo needs the depth effects mode and at least one selected effect item.
            return IsDepthFXContext() && SelectedFxData != null && SelectedFxData.Count > 0;
        }

        /// <summary>
        /// Switches the depth effects overlay between the composite and the selected item alone.
        /// </summary>
        private void OnTildeKeyCommand(object arg)
        {
            EventAggregator.GetEvent<ToggleOutputModeEvent>().Publish(new AlsarelUIEventArgs { Context = this });
        }

        private bool CanTildeKeyCommand(object arg)
        {
            return IsDepthFXContext();
        }

        /// <summary>
        /// "Up" moves the selected depth effect item up its list, anything else down.
        /// </summary>
        private void OnMoveCommand(object arg)
        {
            // The payload is true for "Up" in any case, and false for anything else, including
            // null.
            EventAggregator.GetEvent<MoveSelectionEvent>().Publish(new AlsarelUIEventArgs { Context = this, Payload = "Up".Equals(arg as string, StringComparison.InvariantCultureIgnoreCase) });
        }

        private bool CanMoveCommand(object arg)
        {
            // Moving needs the depth effects mode and at least one selected effect item.
            return IsDepthFXContext() && SelectedFxData != null && SelectedFxData.Count > 0;
        }

        #endregion
    }
}
