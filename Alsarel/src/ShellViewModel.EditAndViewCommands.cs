/*
 * Implements the shell view model's edit and view commands as pairs of On...Command actions and
 * Can...Command predicates. Most actions first check the type of CurrentContext (library, album,
 * pictures, single picture or device view) and whether the DepthFX or depth editor mode is active.
 * They then either publish a Prism event through EventAggregator for other modules to handle, or
 * change the selected pictures or the shared _appModel directly. Copy and paste share data through
 * _appModel's copied pictures or copied FX data. Confirmed deletes resolve a Yes/No alert from the
 * Unity container and go ahead only on Yes.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Alsarel.UI.App.Module.Common.ViewModel;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Images.Module.Common.ViewModel;
using Alsarel.UI.Images.Provider.Common;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Events;
using Unity;
using NG.Player;
using CommonResources = Alsarel.Resources.Common.Properties.Resources;

namespace Alsarel
{
    public partial class ShellViewModel : ViewModelBase, IShellViewModel, IWindowModel
    {
        #region command methods

        #region copy / paste commands

        /// <summary>
        /// In DepthFX context, copying needs at least one selected FX item. Elsewhere it needs at
        /// least one selected picture. A null list and an empty list both disable the command.
        /// </summary>
        private bool CanCopySelectionsCommand(object param)
        {
            return (IsDepthFXContext()
                        ? (SelectedFxData != null && SelectedFxData.Count > 0)
                        : (SelectedPics != null && SelectedPics.Count > 0));
        }

        /// <summary>
        /// Pastes whatever the app model last stored. The branch taken depends on DepthFX context,
        /// the same split CanPasteCommand uses.
        /// </summary>
        private void OnPasteCommand(object arg)
        {
            if (IsDepthFXContext() == false)
            {
                // Picture paste happens only when the current context implements IPasteContext. In
                // any other non-DepthFX context, the command does nothing even if pictures were
                // copied.
                if (CurrentContext is IPasteContext && _appModel.CopiedPics != null && _appModel.CopiedPics.Count > 0)
                {
                    var pasteContext = CurrentContext as IPasteContext;
                    // SourceAlbum goes to the paste target together with the copied pictures, so
                    // the target receives the album the pictures were copied from.
                    pasteContext.Paste(_appModel.CopiedPics, _appModel.SourceAlbum);
                }
            }
            else
            {
                if (_appModel.CopiedFxData != null && _appModel.CopiedFxData.Count > 0)
                {
                    var pasteFxEvent = EventAggregator.GetEvent<PasteFxDataEvent>();
                    // The payload is the current FX selection, not _appModel.CopiedFxData. The
                    // copied data is only checked here for being non-empty.
                    pasteFxEvent.Publish(new AlsarelUIEventArgs(){ Context = this, Payload = SelectedFxData});
                }
            }
        }

        /// <summary>
        /// Does not test for IPasteContext. Outside DepthFX, the command is enabled whenever at
        /// least one picture has been copied.
        /// </summary>
        private bool CanPasteCommand(object param)
        {
            return (IsDepthFXContext()
                        ? (_appModel.CopiedFxData != null && _appModel.CopiedFxData.Count > 0)
                        : (_appModel.CopiedPics != null && _appModel.CopiedPics.Count > 0));
        }

        #endregion
        
        #region delete commands

        /// <summary>
        /// Picks exactly one delete action, in priority order: the crop keyframe, then selected
        /// DepthFX data, then a confirmed delete when arg is "ModifiedDelete", and otherwise the
        /// plain per-context removal in the final branch.
        /// </summary>
        private void OnDeleteSelectionsCommand(object arg)
        {
            // arg must be a string or null, because a non-string throws on the cast. Null or empty
            // becomes an empty string, so the Equals test below never runs on null.
            var str = string.IsNullOrEmpty((string) arg) ? string.Empty : (string) arg;
            // Crop mode takes priority over every other branch. Here the delete key removes the
            // current crop keyframe instead of any picture or FX data.
            if (CurrentContext is IPictureViewModel && (CurrentContext as IPictureViewModel).PictureMode == PictureMode.Crop)
            {
                var pictureViewModel = CurrentContext as IPictureViewModel;
                if (pictureViewModel != null && pictureViewModel.PictureMode == PictureMode.Crop)
                {
                    pictureViewModel.DeleteCurrentKeyframe();
                }
            }
            else if (IsDepthFXContext() && SelectedFxData != null && SelectedFxData.Count > 0)
            {
                // Reached only outside crop mode. The selected FX items are passed by event to
                // whatever handles DepthFX data.
                var deleteFxEvent = EventAggregator.GetEvent<DeleteFxDataEvent>();
                deleteFxEvent.Publish(new AlsarelUIEventArgs(){ Context = this, Payload = SelectedFxData});
            }
            else if (str.Equals("ModifiedDelete", System.StringComparison.InvariantCultureIgnoreCase))
            {
                // The modified delete needs a selection. That is either the shell's own
                // _selectedPics or, for a device view, the device view's own selection read
                // through IPictureContainer. The cast requires a device view model to also
                // implement IPictureContainer.
                if ((_selectedPics != null && _selectedPics.Count > 0) || (CurrentContext is IDeviceViewModel && (CurrentContext as IPictureContainer).SelectedPics.Count > 0))
                {
                    var result = true;
                    if (result)
                    {
                        result = true;
                        // A fresh alert is resolved from the container for each delete and fully
                        // configured before ShowAlert is called.
                        var alertViewModel = _container.Resolve<IAlertViewModel>();
                        alertViewModel.MyContext = this;
                        alertViewModel.AlertButtons = AlertButton.YesNo;
                        alertViewModel.Caption = CommonResources.DeleteCaption;
                        // The count comes from the device's selection in a device view and from
                        // _selectedPics otherwise. For example, two selected pictures give a count
                        // of 2 and the plural wording.
                        int selectedPicCount = (CurrentContext is IDeviceViewModel
                                                    ? (CurrentContext as IPictureContainer).SelectedPics.Count
                                                    : _selectedPics.Count);
                        // Only the count picks the wording: exactly 1 gives SinglePicture, and 2
                        // or more give MultiplePictures.
                        var type = selectedPicCount > 1 ? CommonResources.MultiplePictures : CommonResources.SinglePicture;
                        // Device pictures get a main message and a sub-message, with separate
                        // texts for one picture versus several. Library pictures get a main
                        // message only.
                        if (CurrentContext is IDeviceViewModel)
                        {
                            if (selectedPicCount > 1)
                            {
                                alertViewModel.Message = string.Format(CommonResources.DeleteCameraMultiPictureMessage, type);
                                alertViewModel.SubMessage = string.Format(CommonResources.DeleteCameraMultiPictureSubMessage,
                                                                          type);
                            }
                            else
                            {
                                alertViewModel.Message = string.Format(CommonResources.DeleteCameraPictureMessage, type);
                                alertViewModel.SubMessage = string.Format(CommonResources.DeleteCameraPictureSubMessage, type);
                            }
                        }
                        else
                        {
                            alertViewModel.Message = string.Format(CommonResources.DeletePictureMessage, type);
                        }
                        alertViewModel.ShowAlert();
                        // SelectResult is read right after ShowAlert, so the user's answer must
                        // already be set when ShowAlert returns. No means nothing below runs.
                        result = alertViewModel.SelectResult;
                    }
                    if (result)
                    {
                        if (CurrentContext is IAlbumViewModel || CurrentContext is IPicturesViewModel)
                        {
                            // Album and pictures views delete through the library provider. They
                            // pass a new list built from the selection by ToList.
                            _libraryProvider.DeletePictures(this, _selectedPics.ToList<IPicture>());
                        }
                        else if (CurrentContext is IPictureViewModel && (CurrentContext as IPictureViewModel).CurrentPicture.Operations.OperationStatuses.Count == 0)
                        {
                            // In the single picture view, deletion goes ahead only if the current
                            // picture has no operation statuses. PictureDeletedEvent is published
                            // before the provider call, so listeners are notified first.
                            var pictureDeletedEvent = EventAggregator.GetEvent<PictureDeletedEvent>();
                            pictureDeletedEvent.Publish(new AlsarelUIEventArgs(){ Context = this, Payload = SelectedPics});
                            _libraryProvider.DeletePictures(this, _selectedPics.ToList<IPicture>());
                        }
                        else if (CurrentContext is IDeviceViewModel)
                        {
                            (CurrentContext as IDeviceViewModel).DeleteSelections();
                        }
                    }
                }
            }
            else
            {
                // A plain delete in an album publishes the album removal event with no payload. It
                // shows no confirmation and returns at once.
                if (CurrentContext is IAlbumViewModel)
                {
                    var removePicturesFromAlbumEvent = EventAggregator.GetEvent<RemovePicturesFromAlbumEvent>();
                    removePicturesFromAlbumEvent.Publish(new AlsarelUIEventArgs { Context = this });
                    return;
                }
                else if (CurrentContext is ILibrary)
                {
                    // Deleting albums from the library asks for confirmation first.
                    var result = true;
                    if (result)
                    {
                        var alertViewModel = _container.Resolve<IAlertViewModel>();
                        alertViewModel.MyContext = this;
                        alertViewModel.AlertButtons = AlertButton.YesNo;
                        alertViewModel.Caption = CommonResources.DeleteCaption;
                        // SelectedAlbums must not be null here. More than one selected album picks
                        // MultipleAlbums, and one picks SingleAlbum. CanDeleteSelectionsCommand
                        // enables the library context only with a non-empty album list.
                        alertViewModel.Message = string.Format(CommonResources.DeleteAlbumMessage, (SelectedAlbums.Count > 1 ? CommonResources.MultipleAlbums : CommonResources.SingleAlbum));
                        alertViewModel.ShowAlert();
                        result = alertViewModel.SelectResult;
                    }
                    if (result)
                    {
                        // Only a Yes answer publishes RemoveAlbumsEvent. A No leaves the albums as
                        // they are.
                        var albumsRemovedEvent = EventAggregator.GetEvent<RemoveAlbumsEvent>();
                        albumsRemovedEvent.Publish(new AlsarelUIEventArgs { Context = this });
                        return;
                    }
                }
                else if (CurrentContext is IPictureViewModel)
                {
                    var pictureViewModel = CurrentContext as IPictureViewModel;
                    // A plain delete in the single picture view acts only when the view's parent
                    // context is an album. It then publishes the same album removal event as the
                    // album view, but with the selection as payload.
                    if (pictureViewModel != null && pictureViewModel.ParentContext is IAlbumViewModel)
                    {
                        var albumViewModel = pictureViewModel.ParentContext as IAlbumViewModel;
                        if (albumViewModel != null)
                        {
                            var removePicturesFromAlbumEvent = EventAggregator.GetEvent<RemovePicturesFromAlbumEvent>();
                            removePicturesFromAlbumEvent.Publish(new AlsarelUIEventArgs { Context = this, Payload = SelectedPics});
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Enabled when any one context rule holds. The rules are: an album or pictures view with a
        /// selection where no picture is being processed; the library with selected albums; a
        /// device view with a selection; crop mode with no processing; or DepthFX with selected FX
        /// items. For example, three selected pictures in an album view, one of which has an
        /// operation status, disable delete.
        /// </summary>
        private bool CanDeleteSelectionsCommand(object param)
        {
            return ((CurrentContext is IAlbumViewModel || CurrentContext is IPicturesViewModel) && 
                    !(SelectedPics == null || SelectedPics.Count <= 0 || IsBeingProcessed())) ||
                   (CurrentContext is ILibrary && SelectedAlbums != null && SelectedAlbums.Count > 0) ||
                   (CurrentContext is IDeviceViewModel && (CurrentContext as IPictureContainer).SelectedPics.Count > 0) ||
                   (CurrentContext is IPictureViewModel && (CurrentContext as IPictureViewModel).PictureMode == PictureMode.Crop && !IsBeingProcessed()) ||
                   (IsDepthFXContext() && SelectedFxData != null && SelectedFxData.Count > 0);
        }

        /// <summary>
        /// This returns if the SelectedPics list have been publish for processing. If so then disable the delete button
        /// </summary>
        private bool IsBeingProcessed()
        {
            // Stops at the first selected picture that has any operation status. A null or empty
            // selection counts as not being processed.
            var result = false;
            if (SelectedPics != null)
            {
                foreach (var picture in SelectedPics)
                {
                    if (picture.Operations.OperationStatuses.Count > 0)
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        #endregion
        
        #region settings commands

        /// <summary>
        /// IsShowingDialog stays true for the whole ChangeSettings call and is reset only when that
        /// call returns normally. There is no try/finally, so an exception leaves the flag true.
        /// </summary>
        private void OnSettingsCommand(object arg)
        {
            IsShowingDialog = true;
            var settingsViewModel = _container.Resolve<ISettingsViewModel>();
            settingsViewModel.MyContext = this;
            settingsViewModel.ChangeSettings();
            IsShowingDialog = false;
        }

        private bool CanSettingsCommand(object param)
        {
            // Settings are available in every context.
            return true;
        }

        #endregion

        #region views, baby

        /// <summary>
        /// In the library, this opens the album view. In a picture view, it either toggles
        /// inversion of the selected DepthFX items or goes back. In any other context it only
        /// raises a CurrentContext change notification, so bindings on it are refreshed.
        /// </summary>
        private void OnAlbumViewCommand(object arg)
        {
            if (CurrentContext is ILibrary)
            {
                var showAlbumViewEvent = EventAggregator.GetEvent<ShowAlbumViewEvent>();
                showAlbumViewEvent.Publish(new AlsarelUIEventArgs { Context = this });
            }
            else if (CurrentContext is IPictureViewModel)
            {
                // With DepthFX active but no FX items selected, the command falls through to going
                // back instead of inverting.
                if (IsDepthFXContext() && SelectedFxData != null && SelectedFxData.Count > 0)
                {
                    var toggleInvertEvent = EventAggregator.GetEvent<ToggleInvertEvent>();
                    toggleInvertEvent.Publish(new AlsarelUIEventArgs() { Context = this, Payload = SelectedFxData });
                }
                else
                {
                    var goBackEvent = EventAggregator.GetEvent<GoBackEvent>();
                    goBackEvent.Publish(new AlsarelUIEventArgs { Context = this });
                }
            }
            else
            {
                OnPropertyChanged("CurrentContext");
            }
        }

        private void OnPictureViewCommand(object arg)
        {
            if (CurrentContext is IAlbumViewModel)
            {
                var showPictureViewEvent = EventAggregator.GetEvent<ShowPictureViewEvent>();
                // A false payload selects the picture view. OnFilmstripViewCommand publishes these
                // same events with true to get the filmstrip.
                showPictureViewEvent.Publish(new AlsarelUIEventArgs { Context = this, Payload = false });
            }
            else if (CurrentContext is IPicturesViewModel)
            {
                var showPictureViewEvent = EventAggregator.GetEvent<ShowFilteredAlbumPictureViewEvent>();
                showPictureViewEvent.Publish(new AlsarelUIEventArgs { Context = this, Payload = false });
            }
            else if (CurrentContext is IPictureViewModel)
            {
                var showFilmstripEvent = EventAggregator.GetEvent<ShowFilmstripEvent>();
                showFilmstripEvent.Publish(new AlsarelUIEventArgs { Context = this, Payload = false });
            }
            else
            {
                // Outside the album, pictures and picture views, only the CurrentContext
                // notification is raised.
                OnPropertyChanged("CurrentContext");
            }
        }

        /// <summary>
        /// Uses the same dispatch as OnPictureViewCommand, but with a true payload.
        /// </summary>
        private void OnFilmstripViewCommand(object arg)
        {
            if (CurrentContext is IAlbumViewModel)
            {
                var showFilmstripEvent = EventAggregator.GetEvent<ShowPictureViewEvent>();
                showFilmstripEvent.Publish(new AlsarelUIEventArgs { Context = this, Payload = true });
            }
            else if (CurrentContext is IPicturesViewModel)
            {
                var showFilmstripEvent = EventAggregator.GetEvent<ShowFilteredAlbumPictureViewEvent>();
                showFilmstripEvent.Publish(new AlsarelUIEventArgs { Context = this, Payload = true });
            }
            else if (IsDepthEditorContext())
            {
                // The depth editor test comes before the picture view test, so in the depth editor
                // this command selects brush type "P" instead of showing the filmstrip.
                OnBrushTypeCommand("P");
            }
            else if (CurrentContext is IPictureViewModel)
            {
                var showFilmstripEvent = EventAggregator.GetEvent<ShowFilmstripEvent>();
                showFilmstripEvent.Publish(new AlsarelUIEventArgs { Context = this, Payload = true });
            }
            else
            {
                OnPropertyChanged("CurrentContext");
            }
        }

        #endregion
        
        #region other view commands

        private bool CanViewModesCommand(object arg)
        {
            // View modes are blocked while depth editing or cropping, when ViewModesAvailable is
            // false, or after the library failed to load.
            return !IsDepthEditorContext() && !IsCropContext() && ViewModesAvailable && !LibraryLoadFailed;
        }

        private void OnCycleViewModeCommand(object arg)
        {
            
        }

        private bool CanCycleViewModeCommand(object param)
        {
            // Returns false in every case, like the predicates of the other empty handlers in this
            // region.
            return false;
        }

        private void OnShowLibraryCommand(object arg)
        {
            // The library, info and filters commands each publish an app-level event with no
            // payload. Their predicates all block them in depth editor and crop modes.
            var showLibraryEvent = EventAggregator.GetEvent<AppShowLibraryEvent>();
            showLibraryEvent.Publish(new AlsarelUIEventArgs { Context = this });
        }

        private bool CanShowLibraryCommand(object param)
        {
            return !IsDepthEditorContext() && !IsCropContext();
        }

        private void OnShowInfoCommand(object arg)
        {
            var showInfoEvent = EventAggregator.GetEvent<AppShowInfoEvent>();
            showInfoEvent.Publish(new AlsarelUIEventArgs { Context = this });
        }

        private bool CanShowInfoCommand(object param)
        {
            return !IsDepthEditorContext() && !IsCropContext();
        }

        private void OnShowFiltersCommand(object arg)
        {
            var showFiltersEvent = EventAggregator.GetEvent<AppShowFiltersEvent>();
            showFiltersEvent.Publish(new AlsarelUIEventArgs { Context = this });
        }

        private bool CanShowFiltersCommand(object param)
        {
            return !IsDepthEditorContext() && !IsCropContext();
        }

        private void OnCycleSidebarCommand(object arg)
        {
            
        }

        private bool CanCycleSidebarCommand(object param)
        {
            return false;
        }

        private void OnAutoplayShiftCommand(object arg)
        {
            
        }

        private bool CanAutoplayShiftCommand(object param)
        {
            return false;
        }

        private void OnSetViewerRenderingCommand(object obj)
        {
            // obj is parsed as an NGPlayerQuality name. If parsing fails, neither the app model
            // nor the viewer is changed. TryParse overwrites the High starting value in both
            // outcomes.
            var quality = NGPlayerQuality.High;
            if (Enum.TryParse((string) obj, out quality))
            {
                // The quality is stored in _appModel before the event is published, so anything
                // that reads the app model during the event already sees the new value.
                _appModel.ViewerQuality = quality;
                var viewerRenderingEvent = EventAggregator.GetEvent<RenderQualityUpdateEvent>();
                viewerRenderingEvent.Publish(new AlsarelUIEventArgs() { Context = this, Payload = quality });
            }
        }

        private void OnSortByDateCommand(object arg)
        {
            var sortByDateEvent = EventAggregator.GetEvent<SortByDateEvent>();
            // Each sort event carries CurrentContext as its payload, which identifies the view
            // being sorted.
            sortByDateEvent.Publish(new AlsarelUIEventArgs { Context = this, Payload = CurrentContext});
        }

        private void OnSortByRatingCommand(object arg)
        {
            var sortByRatingEvent = EventAggregator.GetEvent<SortByRatingEvent>();
            sortByRatingEvent.Publish(new AlsarelUIEventArgs { Context = this, Payload = CurrentContext});
        }

        private bool CanSortByRatingCommand(object param)
        {
            // Rating sort is offered in every context except the library. Name sort, below, is
            // offered only in the library.
            return !(CurrentContext is ILibrary);
        }

        private void OnSortByNameCommand(object arg)
        {
            var sortByNameEvent = EventAggregator.GetEvent<SortByNameEvent>();
            sortByNameEvent.Publish(new AlsarelUIEventArgs { Context = this, Payload = CurrentContext});
        }

        private bool CanSortByNameCommand(object param)
        {
            return CurrentContext is ILibrary;
        }

        private void OnShowAllCommand(object arg)
        {
            
        }

        private bool CanShowAllCommand(object param)
        {
            return false;
        }

        private void OnShowStarredCommand(object arg)
        {
            
        }

        private bool CanShowStarredCommand(object param)
        {
            return false;
        }

        private void OnShowShiftedCommand(object arg)
        {
            
        }

        private bool CanShowShiftedCommand(object param)
        {
            return false;
        }

        #endregion
        
        #region rendering commands

        private void OnToggleFullscreenCommand(object arg)
        {
            var showFullscreenEvent = EventAggregator.GetEvent<ShowFullscreenEvent>();
            showFullscreenEvent.Publish(new AlsarelUIEventArgs { Context = this });
        }
        
        private bool CanToggleFullscreenCommand(object arg)
        {
            // Fullscreen is offered only in a single picture view, and not while depth editing or
            // cropping.
            return CurrentContext is IPictureViewModel && !IsDepthEditorContext() && !IsCropContext();
        }

        private void OnToggleAutoPlayCommand(object arg)
        {
            var pictureViewModel = CurrentContext as IPictureViewModel;
            // Publishes with no payload. CanToggleAutoPlayCommand limits the command to the
            // picture view.
            EventAggregator.GetEvent<ToggleAutoPlayEvent>().Publish(new AlsarelUIEventArgs { Context = this });
        }

        private bool CanToggleAutoPlayCommand(object arg)
        {
            return CurrentContext is IPictureViewModel;
        }

        private void OnChangeStereoBaselineCommand(object arg)
        {
            // A null arg is ignored, and any string other than Up or Down does nothing. The match
            // ignores case, and the payload is always exactly "Up" or "Down", so "up" is published
            // as "Up".
            if (arg != null)
            {
                string arrow = (string) arg;
                if (arrow.Equals("Up", StringComparison.InvariantCultureIgnoreCase))
                {
                    var stereoBaselineEvent = EventAggregator.GetEvent<ChangeStereoBaselineEvent>();
                    stereoBaselineEvent.Publish(new AlsarelUIEventArgs { Context = this, Payload = "Up" });

                }
                else if (arrow.Equals("Down", StringComparison.InvariantCultureIgnoreCase))
                {
                    var stereoBaselineEvent = EventAggregator.GetEvent<ChangeStereoBaselineEvent>();
                    stereoBaselineEvent.Publish(new AlsarelUIEventArgs { Context = this, Payload = "Down" });
                }
            }
        }

        private bool CanChangeStereoBaselineCommand(object arg)
        {
            // Stereo baseline changes are offered only in a single picture view.
            return CurrentContext is IPictureViewModel;
        }

        #endregion

        #region model commands

        private void OnSetFilterCommand(object arg)
        {
            // Nothing happens without a selected picture or with a null filter name. A non-string
            // arg throws on the cast.
            if (SelectedPics != null && SelectedPics.Count > 0)
            {
                var filter = (string) arg;
                if (filter != null)
                {
                    var setFilterEvent = EventAggregator.GetEvent<ApplyFilterEvent>();
                    setFilterEvent.Publish(new AlsarelUIEventArgs { Context = this, Payload = filter });
                    // SelectedFilters is replaced by a one-item collection, so only the last
                    // applied filter is selected.
                    SelectedFilters = new ObservableCollection<string> {filter};
                    // Makes bound controls query CanSetFilterCommand again after the filter
                    // change.
                    SetFilterCommand.RaiseCanExecuteChanged();
                }
            }
        }

        private bool CanSetFilterCommand(object arg)
        {
            // Filters need a picture selection and are never offered in the library. The share,
            // flag and rating predicates below use the same rule.
            return !(CurrentContext is ILibrary) && (SelectedPics != null && SelectedPics.Count > 0);
        }

        private void OnShareCommand(object arg)
        {
            ShareType shareType;
            // arg as string gives null for a non-string argument, and TryParse then fails. A bad
            // argument therefore skips sharing instead of throwing.
            if (SelectedPics != null && SelectedPics.Count > 0 && Enum.TryParse<ShareType>(arg as string, out shareType))
            {
                var shareEvent = EventAggregator.GetEvent<SharePicsEvent>();
                // The argument names the share method; the list is a copy taken when the command
                // runs.
                shareEvent.Publish(new AlsarelUIShareEventArgs { Context = this, Payload = SelectedPics.ToList(), ShareMethod = shareType });
            }
        }

        private bool CanShareCommand(object arg)
        {
            return !(CurrentContext is ILibrary) && ((SelectedPics != null) && (SelectedPics.Count > 0));
        }

        private void OnGoBackCommand(object arg)
        {
            // The picture view check is repeated here, so executing the command in any other
            // context does nothing. Next and previous picture follow the same pattern.
            if (CurrentContext is IPictureViewModel)
            {
                var goBackEvent = EventAggregator.GetEvent<GoBackEvent>();
                goBackEvent.Publish(new AlsarelUIEventArgs { Context = this });
            }
        }

        private bool CanGoBackCommand(object param)
        {
            return CurrentContext is IPictureViewModel;
        }

        private void OnNextPictureCommand(object arg)
        {
            if (CurrentContext is IPictureViewModel)
            {
                var nextPictureEvent = EventAggregator.GetEvent<NextPictureEvent>();
                nextPictureEvent.Publish(new AlsarelUIEventArgs { Context = this });
            }
        }

        private bool CanNextPictureCommand(object param)
        {
            return CurrentContext is IPictureViewModel;
        }

        private void OnPreviousPictureCommand(object arg)
        {
            if (CurrentContext is IPictureViewModel)
            {
                var prevPictureEvent = EventAggregator.GetEvent<PrevPictureEvent>();
                prevPictureEvent.Publish(new AlsarelUIEventArgs { Context = this });
            }
        }

        private bool CanPreviousPictureCommand(object param)
        {
            return CurrentContext is IPictureViewModel;
        }

        private void OnToggleFlagCommand(object arg)
        {
            // The first selected picture decides the new flag: every selected picture gets the
            // opposite of the first one's status. For example, flags [true, false, true] all
            // become false. An empty selection changes nothing.
            if (_selectedPics != null)
            {
                var flag = false;
                var firstTime = true;
                foreach (var picture in _selectedPics)
                {
                    if (firstTime)
                    {
                        firstTime = false;
                        flag = !picture.FlagStatus;
                    }
                    picture.FlagStatus = flag;
                }
            }
        }

        private bool CanToggleFlagCommand(object param)
        {
            return !(CurrentContext is ILibrary) && ((SelectedPics != null) && (SelectedPics.Count > 0));
        }

        private void OnSetRatingCommand(object arg)
        {
            // In the depth editor, the rating command sets brush opacity instead, and arg is
            // passed on unparsed.
            if (IsDepthEditorContext())
            {
                var changeBrushOpacityEvent = EventAggregator.GetEvent<ChangeBrushOpacityEvent>();
                changeBrushOpacityEvent.Publish(new AlsarelUIEventArgs { Context = this, Payload = arg });
            }
            else
            {
                if (_selectedPics != null)
                {
                    sbyte rating = 0;
                    // arg must not be null, because ToString is called on it. A value is applied
                    // to every selected picture only if it parses as an sbyte below 4. For
                    // example, "3" sets rating 3 on each, while "4", "200" (too large for sbyte)
                    // or "x" change nothing.
                    if (sbyte.TryParse(arg.ToString(), out rating))
                    {
                        if (rating < 4)
                        {
                            foreach (var picture in _selectedPics)
                            {
                                picture.Rating = rating;
                            }
                        }
                    }
                }
            }
        }

        private bool CanSetRatingCommand(object param)
        {
            // Always enabled in the depth editor, where it drives brush opacity. Elsewhere it
            // needs a picture selection outside the library.
            return IsDepthEditorContext() || (!(CurrentContext is ILibrary) && ((SelectedPics != null) && (SelectedPics.Count > 0)));
        }
        #endregion
        
        #endregion
    } 
}
