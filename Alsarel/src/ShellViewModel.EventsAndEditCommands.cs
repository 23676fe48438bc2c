/*
 * Handles event-aggregator messages and edit-menu commands for the shell window's view model. Most
 * handlers act only when the event's Context is this instance, so several windows can share one
 * aggregator and each reacts only to messages addressed to it; the clipboard, animation editor,
 * events, web album and library-migrating handlers skip that check. A handler either recomputes
 * command availability through UpdateMenuCanExecute, forwards to the matching command method, sets
 * shell properties, or resolves a dialog view model from the Unity container, sets its MyContext
 * to this and shows it. Undo, redo and copy pick their action from the current context: depth
 * editor, depth FX or general. Library migration progress is shared between OnLibraryMigratedEvent
 * and op_PropertyChanged through the _migratingOp field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Alsarel.UI.App.Module.Common.View.Help;
using Alsarel.UI.App.Module.Common.ViewModel.Help;
using Alsarel.UI.App.Module.Common.ViewModel.Share;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Common.Extension;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Models;
using Alsarel.UI.ModePanel.Module.Common.ViewModel;
using Microsoft.Practices.Prism.Events;
using Unity;

namespace Alsarel
{
    /// <summary>
    ///     This is the shell ViewModel.  It should contain only non UI properties related to the Shell
    ///     Menubar. 
    /// </summary>
    public partial class ShellViewModel : ViewModelBase, IShellViewModel, IWindowModel
    {
        /// <summary>
        ///     Sets the app model ActiveWindow
        /// </summary>
        // ReSharper disable UnusedMember.Global
        public void SetActiveWindow()
        {
            // Stores this shell's View, not the view model itself, as the app model's active
            // window.
            _appModel.ActiveWindow = View;
        }

        private void OnDfxClipboardChangeEvent(AlsarelUIEventArgs obj)
        {
            // No Context check here: every clipboard change, from any window, makes this shell
            // recompute which menu commands are enabled.
            this.UpdateMenuCanExecute();
        }

        private void OnEditInPhotoshopEvent(AlsarelUIEventArgs eventArgs)
        {
            // Context guard: a request published by another window through the same aggregator is
            // ignored here, and the payload is handed on unchanged.
            if (eventArgs.Context == this)
            {
                OnEditInPhotoshopCommand(eventArgs.Payload);
            }
        }

        private void OnDuplicatePicturesEvent(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                OnDuplicateCommand(eventArgs.Payload);
            }
        }

        private void OnSetModalStateEvent(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                UpdateMenuCanExecute();
            }
        }

        private void OnUpdateStrokesEvent(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                UpdateMenuCanExecute();
            }
        }

        private void OnShowDeviceEvent(AlsarelUIEventArgs eventArgs)
        {
            // Runs only while IsShowingFullscreen is true. It publishes Show3DPicFullscreenEvent
            // with a null payload and then ShowLibraryEvent, both addressed to this shell.
            // OnShow3DPicFullscreenEvent passes that null payload on to OnShowFullScreen3DCommand.
            if (eventArgs.Context == this && IsShowingFullscreen)
            {
                EventAggregator.GetEvent<Show3DPicFullscreenEvent>().Publish(
                    new AlsarelUIEventArgs { Context = this, Payload = null });
                EventAggregator.GetEvent<ShowLibraryEvent>().Publish(new AlsarelUIEventArgs { Context = this });
            }
        }

        private void OnShowAnimationEditorEvent(AlsarelUIEventArgs obj)
        {
            UpdateMenuCanExecute();
        }

        private void OnRotatePicturesEvent(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                // The payload is cast with as, so a payload that is not an IList<IPicture> reaches
                // RotatePictures as null.
                _libraryProvider.RotatePictures(eventArgs.Payload as IList<IPicture>, true);
            }
        }

        private void OnShowCalibrationHelpEvent(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                // The help view model and the calibration panel are resolved from the container on
                // every request, and MyContext is set before ShowHelp is called.
                IHelpViewModel helpVm = _container.Resolve<IHelpViewModel>();
                ICalibrationHelp helpPanel = _container.Resolve<ICalibrationHelp>();
                helpVm.MyContext = this;
                helpVm.ShowHelp(helpPanel);
            }
        }

        private void SharePics(AlsarelUIShareEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                // Picks the share view model from ShareMethod. Any ShareType other than these
                // three leaves shareVm null, and the request is then dropped without any message.
                IShareUI shareVm = null;
                if (eventArgs.ShareMethod == ShareType.Share500Px)
                {
                    shareVm = _container.Resolve<IShare500pxViewModel>();
                }
                else if (eventArgs.ShareMethod == ShareType.ShareFacebook)
                {
                    shareVm = _container.Resolve<IShareFacebookViewModel>();
                }
                else if (eventArgs.ShareMethod == ShareType.ShareAlsarel)
                {
                    shareVm = _container.Resolve<IShareAlsarelViewModel>();
                }

                if (shareVm != null)
                {
                    shareVm.MyContext = this;
                    // An album payload is tested first and a picture list second. Any other
                    // payload type does nothing beyond setting MyContext.
                    if (eventArgs.Payload is IAlbum)
                    {
                        shareVm.ShareAlbum(eventArgs.Payload as IAlbum);
                    }
                    else if (eventArgs.Payload is IList<IPicture>)
                    {
                        shareVm.Share(eventArgs.Payload as IList<IPicture>);
                    }
                }
            }
        }

        private void OnCopyAdjustmentsEvent(AlsarelUIEventArgs eventArgs)
        {
            // A null payload is ignored. A payload that is not an IPicture still reaches
            // SavePreset, as null.
            if (eventArgs.Context == this && eventArgs.Payload != null)
            {
                IPicture picture = eventArgs.Payload as IPicture;
                ISavePresetViewModel savePresetVm = _container.Resolve<ISavePresetViewModel>();
                if (savePresetVm != null)
                {
                    savePresetVm.MyContext = this;
                    // SavePreset gets the picture, true, and the current adjustment selections.
                    // Only when it returns true is its Preset kept as CopiedPreset, and that
                    // preset's Selections then become the default selections for the next copy.
                    if (savePresetVm.SavePreset(picture, true, _appModel.AdjustmentSelections))
                    {
                        _appModel.CopiedPreset = savePresetVm.Preset;
                        _appModel.AdjustmentSelections = _appModel.CopiedPreset.Selections;
                        // CanPasteAdjustmentsCommand reads CopiedPreset, so Paste must re-query
                        // its availability once a preset has been stored.
                        PasteAdjustmentsCommand.RaiseCanExecuteChanged();
                    }
                }
            }
        }

        private void OnPasteAdjustmentsEvent(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                // Takes the same path as the Paste menu command, with a null argument.
                OnPasteAdjustmentsCommand(null);
            }
        }

        private void OnShowActivitiesEvent(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this && eventArgs.Payload != null)
            {
                // The null check only guards the unboxing cast. The payload is expected to be a
                // boxed bool.
                ShowActivityView = (bool)eventArgs.Payload;
            }
        }

        private void OnShowNotificationsEvent(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this && eventArgs.Payload != null)
            {
                // Same rule as the activity panel: a null payload leaves ShowNotificationView
                // unchanged.
                ShowNotificationView = (bool)eventArgs.Payload;
            }
        }

        private void OnShow3DPicFullscreenEvent(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                OnShowFullScreen3DCommand(eventArgs.Payload);
            }
        }

        private void OnIsShowingFullscreenEvent(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                // Unlike the activity and notification handlers, this one has no null check before
                // unboxing the payload as a bool.
                IsShowingFullscreen = (bool)eventArgs.Payload;
            }
        }

        private void OnUpdateCameraFirmwareEvent(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                // A payload that is not an IUsbCamera is ignored. Once UpdateCameraFirmware
                // returns, SwitchToDeviceEvent is published with the same camera.
                IUsbCamera camera = eventArgs.Payload as IUsbCamera;
                if (camera != null)
                {
                    _libraryProvider.UpdateCameraFirmware(camera);
                    EventAggregator.GetEvent<SwitchToDeviceEvent>()
                        .Publish(new AlsarelUIEventArgs { Context = this, Payload = camera });
                }
            }
        }

        private void OnUpdateCameraFirmwareSkipEvent(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this && eventArgs.Payload != null)
            {
                IUsbCamera camera = eventArgs.Payload as IUsbCamera;
                if (camera != null)
                {
                    // Records the camera's serial number together with the firmware version it was
                    // offered, through AddSkipVersion.
                    _appModel.AddSkipVersion(camera.SerialNumber, camera.FirmwareUpdateVersion);
                }
            }
        }

        private void OnRemoveCustomDepthMapEvent(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                // As with rotation, a payload that is not a picture list is passed on as null.
                _libraryProvider.RemoveCustomDepthMap(eventArgs.Payload as IList<IPicture>);
            }
        }

        private void OnImportDepthMapEvent(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this && eventArgs.Payload is IPicture)
            {
                // The filter has the form "name (*.ext)|*.ext". For a resource name X and an
                // extension e, it yields "X (*.e)|*.e", and only one file can be chosen.
                OpenFileDialog dlg = new OpenFileDialog
                {
                    Filter = string.Format("{0} (*.{1})|*.{1}",
                        Resources.Common.Properties.Resources.DepthMap, Resources.Common.Properties.Resources.depthExt),
                    Multiselect = false,
                    Title = Resources.Common.Properties.Resources.ImportSelectDirectory
                };

                // The dialog is owned by the shell window through AsWin32Window, which makes it
                // modal to that window. View must therefore be a Window.
                DialogResult result = dlg.ShowDialog((View as Window).AsWin32Window());
                if (result == DialogResult.OK)
                {
                    // The dialog filter does not stop the user typing a name with another
                    // extension, so the chosen file is checked against "." plus depthExt. A
                    // mismatch imports nothing and shows no message.
                    string[] extentions = new string[] { string.Format(
                        ".{0}", Resources.Common.Properties.Resources.depthExt) };

                    string fileToImport = string.Empty;
                    if (Utilities.IsProperExtension(extentions, Path.GetExtension(dlg.FileName)))
                    {
                        fileToImport = dlg.FileName;
                        _libraryProvider.ImportDepthMap(eventArgs.Payload as IPicture, fileToImport);
                    }
                }
            }
        }

        private void OnExportPicturesEvent(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                // Forwards to the export command with a null argument, the same as the menu path.
                OnExportCommand(null);
            }
        }

        private void OnExportCalibrationDataEvent(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                // Forwards to the calibration-data export command with a null argument.
                OnExportCalibrationDataCommand(null);
            }
        }

        private void OnExportTimelapseEvent(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                // Unlike the other export requests, this one passes the event payload through to
                // the command.
                OnExportTimelapseCommand(eventArgs.Payload);
            }
        }

        private void OnUpdateViewEvent(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                // Raises PropertyChanged for CurrentContext without assigning it, so bindings
                // re-read the current value.
                OnPropertyChanged("CurrentContext");
            }
        }

        private void ShowEvents(AlsarelUIEventArgs eventArgs)
        {
            // Has no Context check, so a request to show events from any window refreshes this
            // shell's menus.
            UpdateMenuCanExecute();
        }

        private void ShowAlbum(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                UpdateMenuCanExecute();
                // The menus are refreshed first, and then the album view mode is selected.
                SelectedViewMode = PicViewMode.AlbumView;
            }
        }

        private void ShowWebAlbum(AlsarelUIEventArgs eventArgs)
        {
            // Has no Context check, like ShowEvents.
            UpdateMenuCanExecute();
        }

        private void ShowPlaylist(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                UpdateMenuCanExecute();
            }
        }

        private void ShowAllPictures(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                UpdateMenuCanExecute();

                // Showing all pictures uses the same AlbumView mode as showing a single album.
                SelectedViewMode = PicViewMode.AlbumView;
            }
        }

        private void OnShowViewModes(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                //notify that picture selection hasn't changed
                if (CurrentContext is IPictureContainer && !(CurrentContext is IDeviceViewModel))
                {
                    // Device view models are excluded even when they are picture containers. For
                    // any other container, the unchanged selection is republished with this shell
                    // as Context.
                    IPictureContainer container = CurrentContext as IPictureContainer;
                    EventAggregator.GetEvent<SelectedPicsChangedEvent>()
                        .Publish(new AlsarelUIEventArgs { Context = this, Payload = container.SelectedPics });
                }

                UpdateMenuCanExecute();

                // Payload is unboxed as a bool after the menus have been refreshed.
                ViewModesAvailable = (bool)eventArgs.Payload;
            }
        }

        private void ShowFilmstripPicture(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                UpdateMenuCanExecute();

                // Selects the filmstrip view mode.
                SelectedViewMode = PicViewMode.FilmstripView;
            }
        }

        private void ShowNoFilmstripPicture(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                UpdateMenuCanExecute();

                // Selects the single-picture view mode, which has no filmstrip.
                SelectedViewMode = PicViewMode.PictureView;
            }
        }

        private void OnLoadingMessageEvent(string arg)
        {
            // Every message is shown as the initializing text. Only the thumbnail-fetching
            // message, matched case-insensitively, attaches the app view and publishes
            // ShowEventsEvent and then ShowLibraryEvent, and only once _appViewModel exists;
            // before that, the message only updates the text.
            AppInitializingMessage = arg;
            if (arg.Equals(Resources.Common.Properties.Resources.LoadingMessageFetchingThumbnails, StringComparison.InvariantCultureIgnoreCase)
                && _appViewModel != null)
            {
                ShellAppView = _appViewModel.View;

                EventAggregator.GetEvent<ShowEventsEvent>().Publish(new AlsarelUIEventArgs { Context = this });
                EventAggregator.GetEvent<ShowLibraryEvent>().Publish(new AlsarelUIEventArgs { Context = this });
            }
        }

        private void LibraryCreated(AlsarelUIEventArgs eventArgs)
        {
            if (this == eventArgs.Context)
            {
                ILibrary library = eventArgs.Payload as ILibrary;
                if (library != null)
                {
                    // A newly created library is always remembered and opened in a new window.
                    RememberLibrary(library);
                    OpenNewWindow(library);
                }
            }
        }

        private void LibraryOpened(AlsarelUIEventArgs eventArgs)
        {
            if (this == eventArgs.Context)
            {
                ILibrary library = eventArgs.Payload as ILibrary;
                if (library != null)
                {
                    RememberLibrary(library);

                    // If an earlier load failed, the next library that opens is reused in this
                    // window: the flag is cleared and CurrentLibrary is assigned. Otherwise the
                    // library opens in a new window.
                    if (LibraryLoadFailed)
                    {
                        LibraryLoadFailed = false;
                        CurrentLibrary = library;
                    }
                    else
                    {
                        OpenNewWindow(library);
                    }
                }
            }
        }

        private void LibraryOpenFailure(AlsarelUIEventArgs eventArgs)
        {
            if (this == eventArgs.Context)
            {
                // Uses a direct cast, so the payload must be a string or null. A null path shows
                // no alert, and the path itself is not included in the message.
                string path = (string)eventArgs.Payload;
                if (path != null)
                {
                    string message = Resources.Common.Properties.Resources.LibraryOpenFailure;
                    var alertVm = _container.Resolve<IAlertViewModel>();
                    alertVm.MyContext = this;
                    alertVm.AlertButtons = AlertButton.OK;
                    alertVm.Caption = Resources.Common.Properties.Resources.LibraryOpenFailureCaption;
                    alertVm.Message = message;
                    alertVm.ShowAlert();
                }
            }
        }

        private void OnUpdateSelectedCameraPicturesEvent(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                this.UpdateMenuCanExecute();
            }
        }

        private void OnSelectedPicsChangedEvent(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                // SelectedPics is enumerated on the next line, so the payload is expected to be a
                // non-null ObservableCollection<IPicture>.
                SelectedPics = eventArgs.Payload as ObservableCollection<IPicture>;
                // Collects the distinct post-filter names of the selection. For example, three
                // pictures with filters A, A and B give SelectedFilters of A and B. The filter
                // command then re-queries its availability.
                SelectedFilters =
                    new ObservableCollection<string>(SelectedPics.Select(pic => pic.PostFilterName).Distinct().ToList());
                SetFilterCommand.RaiseCanExecuteChanged();
            }
        }

        private void OnLibraryMigratingEvent(AlsarelUIEventArgs eventArgs)
        {
            // Matches on the payload rather than the Context, and only for the library currently
            // open here. It then raises both the dialog flag and the migrating flag.
            ILibrary library = eventArgs.Payload as ILibrary;
            if (_currentLibrary == library)
            {
                IsShowingDialog = true;
                IsMigrating = true;
            }
        }

        private void OnLibraryMigratedEvent(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == _currentLibrary)
            {
                // Detaches the handler from the previous operation before that operation is
                // replaced.
                if (_migratingOp != null)
                {
                    _migratingOp.PropertyChanged -= _opStateChangedHandler;
                }

                MigratingOp = eventArgs.Payload as IOperationStatus;
                // A null payload, or an operation already in the Done state, ends the migration at
                // once and refreshes the album thumbnails. Otherwise the handler is attached and
                // the migration is finished later by op_PropertyChanged.
                if (_migratingOp == null || _migratingOp.State == NGOperationState.Done)
                {
                    IsMigrating = false;
                    IsShowingDialog = false;
                    EventAggregator.GetEvent<UpdateAlbumThumbsEvent>().Publish(
                        new AlsarelUIEventArgs { Context = this, Payload = _currentLibrary });
                }
                else
                {
                    _migratingOp.PropertyChanged += _opStateChangedHandler;
                }
            }
        }

        /// <summary>
        /// Subscribed through _opStateChangedHandler in OnLibraryMigratedEvent. It reacts only once
        /// State reaches Done, then detaches itself and clears _migratingOp so a finished
        /// operation cannot fire this handler again.
        /// </summary>
        private void op_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Every other property change is ignored. The Done state is read from the sender, not
            // from _migratingOp.
            if (e.PropertyName.Equals("State", StringComparison.InvariantCultureIgnoreCase) &&
                    (sender as IOperationStatus).State == NGOperationState.Done)
            {
                // Performs the same completion steps as the immediate path in
                // OnLibraryMigratedEvent: both flags are cleared and the album thumbnails are
                // refreshed for the current library.
                IsMigrating = false;
                IsShowingDialog = false;
                _migratingOp.PropertyChanged -= op_PropertyChanged;
                _migratingOp = null;
                EventAggregator.GetEvent<UpdateAlbumThumbsEvent>().Publish(
                    new AlsarelUIEventArgs { Context = this, Payload = _currentLibrary });
            }
        }

        private void OnLibraryMigrationFailureEvent(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                // On failure both flags are cleared, but no thumbnail refresh is published.
                IsMigrating = false;
                IsShowingDialog = false;
            }
        }

        private void OnOpenAlbumWindowEvent(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                // Each request creates a new album window view model. It copies the ratings,
                // depth-score and PS-icon display toggles from the app model, is tracked in
                // _childWindows with this shell as Parent, and receives the album and the current
                // library.
                IAlbumWindowViewModel albumWindowVm = _container.Resolve<IAlbumWindowViewModel>();
                IWindowModel windowVm = albumWindowVm as IWindowModel;
                windowVm.ShowingRatings = _appModel.ShowingRatings;
                windowVm.ShowingDepthScore = _appModel.ShowingDepthScore;
                windowVm.ShowingPSIcons = _appModel.ShowingPSIcons;
                _childWindows.Add(albumWindowVm);
                albumWindowVm.Parent = this;
                albumWindowVm.CurrentAlbum = eventArgs.Payload as IAlbum;
                (albumWindowVm as IWindowModel).CurrentLibrary = _currentLibrary;
                // The view is shown before ShowAlbumEvent is published. That event's Context is
                // the new window, so only that window handles it, not this shell.
                albumWindowVm.View.ShowView();
                EventAggregator.GetEvent<ShowAlbumEvent>().Publish(
                    new AlsarelUIEventArgs { Context = albumWindowVm, Payload = albumWindowVm.CurrentAlbum });
                // The window is added to the app's OpenWindows list last, cast from its View.
                _appModel.OpenWindows.Add(albumWindowVm.View as Window);
            }
        }

        private void OnShowAlertEvent(AlsarelUIEventArgs eventArgs)
        {
            if (eventArgs.Context == this)
            {
                IAlertViewModel alertVm = _container.Resolve<IAlertViewModel>();
                alertVm.MyContext = this;
                // The payload is passed as an INotification, so a payload of any other type
                // arrives as null.
                alertVm.ShowAlert(eventArgs.Payload as INotification);

                bool buttonHit = alertVm.SelectResult;
            }
        }

        private void pic_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change to HasPerspectiveStack affects whether the EDOF command is available.
            if (e.PropertyName.Equals("HasPerspectiveStack", StringComparison.InvariantCultureIgnoreCase))
            {
                ShowEDOFCommand.RaiseCanExecuteChanged();
            }
        }

        private void OperationStatuses_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any property change in the operation statuses refreshes all menu availability.
            UpdateMenuCanExecute();
        }

        private void ActivityViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("HasActivity", StringComparison.InvariantCultureIgnoreCase))
            {
                // Hides the activity panel once no activity remains. Showing it again is left to
                // OnShowActivitiesEvent.
                if (!ActivityViewModel.HasActivity)
                {
                    ShowActivityView = false;
                }
            }
        }

        private void OnCopyAdjustmentsCommand(object arg)
        {
            // Uses the first selected picture; CanCopyAdjustmentsCommand allows this only when
            // exactly one picture is selected. The copy itself is done by OnCopyAdjustmentsEvent,
            // reached by publishing CopyAdjustmentsEvent with this shell as Context.
            IPicture picture = _selectedPics[0];
            if (picture != null)
            {
                EventAggregator.GetEvent<CopyAdjustmentsEvent>().Publish(
                    new AlsarelUIEventArgs { Context = this, Payload = picture });
            }
        }

        private bool CanCopyAdjustmentsCommand(object arg)
        {
            return _selectedPics != null && _selectedPics.Count == 1;
        }

        private void OnPasteAdjustmentsCommand(object arg)
        {
            // In a single-picture view, the preset is applied between EnterPreviewMode and
            // ExitPreviewMode, and the view is updated from the new parameters. No library
            // processing call is made on this path.
            if (CurrentContext is IPictureViewModel)
            {
                IList<IPicture> dirtyList = new List<IPicture>();

                IPictureViewModel context = CurrentContext as IPictureViewModel;
                context.EnterPreviewMode();

                IViewParameters parameters = context.CurrentPicture.ViewParameters;
                // ApplyPreset may rewrite the parameters through ref and reports whether anything
                // changed. The result is written back to the picture.
                bool changed = _appModel.CopiedPreset.ApplyPreset(context.CurrentPicture, ref parameters);

                context.CurrentPicture.ViewParameters = parameters;
                context.UpdateViewProperties(context.CurrentPicture.ViewParameters);

                context.ExitPreviewMode();

                if (changed)
                {
                    dirtyList.Add(context.CurrentPicture);
                }
            }
            else
            {
                IList<IPicture> needProcessingList = new List<IPicture>();
                IList<IPicture> dirtyList = new List<IPicture>();

                // Each selected picture gets the preset. Pictures it changed go to
                // ReprocessPictures and the others go to ApplyAdjustments. For example, with three
                // pictures of which one changed, one is reprocessed and two go to
                // ApplyAdjustments.
                foreach (IPicture pic in _selectedPics)
                {
                    IViewParameters parameters = pic.ViewParameters;
                    bool changed = _appModel.CopiedPreset.ApplyPreset(pic, ref parameters);
                    pic.ViewParameters = parameters;

                    if (changed)
                    {
                        dirtyList.Add(pic);
                    }
                    else
                    {
                        needProcessingList.Add(pic);
                    }
                }

                // Each library call is made only when its list is non-empty.
                if (needProcessingList.Count > 0)
                {
                    _libraryProvider.ApplyAdjustments(needProcessingList);
                }

                if (dirtyList.Count > 0)
                {
                    _libraryProvider.ReprocessPictures(dirtyList);
                }
            }
        }

        private bool CanPasteAdjustmentsCommand(object arg)
        {
            // Paste needs a non-empty selection and a copied preset for which VersionsMatchPreset
            // accepts the selection. The current context must also be an album view, a pictures
            // view or a single-picture view.
            return
                _selectedPics != null &&
                _selectedPics.Count > 0 &&
                _appModel.CopiedPreset != null &&
                _appModel.CopiedPreset.VersionsMatchPreset(_selectedPics) &&
                (CurrentContext is IAlbumViewModel || CurrentContext is IPicturesViewModel ||
                CurrentContext is IPictureViewModel);
        }

        private void OnUndoCommand(object arg)
        {
            // The depth editor is checked first, then depth FX, and every other context falls back
            // to the general UndoEvent.
            if (IsDepthEditorContext())
            {
                EventAggregator.GetEvent<UndoDepthStrokeEvent>()
                                    .Publish(new AlsarelUIEventArgs { Context = this });
            }
            else if (IsDepthFXContext())
            {
                EventAggregator.GetEvent<UndoDepthFXEvent>()
                                    .Publish(new AlsarelUIEventArgs { Context = this });
            }
            else
            {
                EventAggregator.GetEvent<UndoEvent>().Publish(new AlsarelUIEventArgs { Context = this });
            }
        }

        private bool CanUndoCommand(object arg)
        {
            // The depth editor uses its own CanUndo and depth FX uses CanUndoDfx. For example, in
            // the depth editor with nothing to undo, the first test fails and the final line also
            // returns false, because it excludes the depth editor. A crop context never allows
            // undo.
            if (IsDepthEditorContext() &&
                (CurrentContext as IPictureViewModel).DepthMapEditorVM.CanUndo)
                return true;

            if (IsDepthFXContext() &&
                CanUndoDfx)
                return true;

            return !IsDepthEditorContext() && !IsCropContext() && !IsDepthFXContext() && CanUndo;
        }

        private void OnRedoCommand(object param)
        {
            // Unlike undo, there is no general branch: outside the depth editor and depth FX
            // contexts, nothing is published.
            if (IsDepthEditorContext())
            {
                EventAggregator.GetEvent<RedoDepthStrokeEvent>()
                                    .Publish(new AlsarelUIEventArgs { Context = this });
            }
            else if (IsDepthFXContext())
            {
                EventAggregator.GetEvent<RedoDepthFXEvent>()
                                    .Publish(new AlsarelUIEventArgs { Context = this });
            }
        }

        private bool CanRedoCommand(object param)
        {
            // Mirrors CanUndoCommand, using CanRedo for the depth editor, CanRedoDfx for depth FX,
            // and the general CanRedo elsewhere, excluding crop.
            if (IsDepthEditorContext() && 
                (CurrentContext as IPictureViewModel).DepthMapEditorVM.CanRedo)
                return true;

            if (IsDepthFXContext() && CanRedoDfx)
                return true;

            return !IsDepthEditorContext() && !IsCropContext() && !IsDepthFXContext() && CanRedo;
        }

        private void OnClearSelectionsCommand(object arg)
        {
            // Selection is cleared by publishing UnSelectAllItemsEvent rather than by editing
            // SelectedPics directly.
            EventAggregator.GetEvent<UnSelectAllItemsEvent>()
                .Publish(new AlsarelUIEventArgs { Context = this });
        }

        private bool CanClearSelectionsCommand(object param)
        {
            // Clearing is offered only when at least one picture is selected.
            return SelectedPics != null && SelectedPics.Count > 0;
        }

        private void OnCopySelectionsCommand(object arg)
        {
            // Outside depth FX, a list copy of the selection goes to the app clipboard, together
            // with the current album when in an album view and null otherwise. In depth FX, the
            // selected FX data is published through CopyFxDataEvent instead.
            if (!IsDepthFXContext() && _selectedPics != null && _selectedPics.Count > 0)
            {
                _appModel.CopyToAppClipboard(_selectedPics.ToList(),
                    CurrentContext is IAlbumViewModel ? (CurrentContext as IAlbumViewModel).CurrentAlbum : null);
            }
            else if (IsDepthFXContext() && SelectedFxData != null && SelectedFxData.Count > 0)
            {
                EventAggregator.GetEvent<CopyFxDataEvent>().
                    Publish(new AlsarelUIEventArgs { Context = this, Payload = SelectedFxData });
            }
        }
    }
}
