/*
 * Shows the pictures on a connected USB camera and handles importing, deleting and firmware-update
 * prompts for it. Setting CurrentDevice starts a chain of updates. It hooks the device's operation
 * and property-change events, then sets CurrentLibrary. CurrentLibrary loads the library's Recents
 * list into PictureList, UpdatePictureFilter narrows that list into CurrentPictures, and the
 * capture dates of CurrentPictures set StartDate and EndDate. The commands built in the
 * constructor read the same fields, so the import and firmware commands are re-queried whenever
 * pictures, selection or device state change. Firmware alerts are controlled by two static fields
 * that every instance shares, keyed by camera serial number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Behaviors;
using Alsarel.UI.Common.Controls;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Images.Module.Common.View;
using Alsarel.UI.Models;
using Alsarel.UI.Images.Provider.Common;
using System.Linq;
using System.Windows.Threading;
using System.Windows;
using System.Threading.Tasks;
using LFWrapper;

namespace Alsarel.UI.Images.Module.Common.ViewModel
{
    using Alsarel.Resources.Common.Properties;
    /// <summary>
    /// Serves as the view model of an IDeviceView. The constructor assigns itself to
    /// View.ViewModel, and SelectAll and UnSelectAll hand selection work back to that view.
    /// </summary>
    public class DeviceViewModel : ViewModelBase, IDeviceViewModel, IDragSource, IPictureContainer
    {
        #region Public Commands

        public AppCommand<object> OpenPictureCommand { get; set; }
        public AppCommand<object> ImportPicturesCommand { get; set; }
        public AppCommand<object> UpdateSelectionCommand { get; set; }
        public AppCommand<object> UpdateFirmwareCommand { get; set; }
        public AppCommand<object> DeleteCommand { get; set; }
        public AppCommand<object> CheckSoftwareCommand { get; set; }
        public AppCommand<object> ControlLoadedCommand { get; set; }
        #endregion

        #region Public Properties

        /// <summary>
        /// IsReadOnly and CanMove are set once in the constructor, to true and false, and nothing
        /// in this class changes them.
        /// </summary>
        public bool IsReadOnly { get; private set; }
        public bool CanMove { get; private set; }

        public IDeviceView View { get; set; }

        public IUsbCamera CurrentDevice
        {
            get
            {
                return _currentDevice;
            }

            set
            {
                // The equality check means that assigning the same device again does not subscribe
                // the handlers twice or reload the library.
                if (_currentDevice != value)
                {
                    // remove old event watcher
                    if (_currentDevice != null)
                    {
                        // Detaching from the old device is wrapped so that any exception it throws
                        // is discarded and the switch to the new device still goes ahead.
                        try
                        {
                            _currentDevice.Operations.OperationStatuses.CollectionChanged -= _activityAddedHandler;
                            _currentDevice.PropertyChanged -= CurrentDevice_PropertyChanged;
                        }
                        catch (System.Exception)
                        {
                        }
                    }

                    _currentDevice = value;

                    

                    // The handler stored in _activityAddedHandler is used for both += and -=, so
                    // the unsubscribe above removes exactly this subscription when the device
                    // changes again.
                    if (_currentDevice != null)
                    {
                        // add an event watcher
                        _currentDevice.Operations.OperationStatuses.CollectionChanged += _activityAddedHandler;
                        _currentDevice.PropertyChanged += CurrentDevice_PropertyChanged;

                        // set the current activity
                        SetCurrentActivity();

                        // set the current library
                        CurrentLibrary = _currentDevice.Library;

                        // raise can execute again
                        UpdateFirmwareCommand.RaiseCanExecuteChanged();
                    }
                    else
                    {
                        // Clearing the library also sets PictureList to null and, through it,
                        // CurrentPictures, so the view empties.
                        CurrentLibrary = null;
                    }

                    // raise property changed
                    OnPropertyChanged("CurrentDevice");
                }
            }
        }

        public ILibrary CurrentLibrary
        {
            get
            {
                return _currentLibrary;
            }
            set
            {
                // A non-null library loads its Recents special album through SetPictureList, and a
                // null library clears PictureList. Both happen only when the reference actually
                // changes.
                if (_currentLibrary != value)
                {
                    _currentLibrary = value;

                    // set the picture list
                    if (_currentLibrary != null)
                    {
                        SetPictureList();
                    }
                    else
                    {
                        PictureList = null;
                    }

                    OnPropertyChanged("CurrentLibrary");
                }
            }
        }

        public IPictureList PictureList
        {
            get
            {
                return _pictureList;
            }
            set
            {
                if (_pictureList != value)
                {
                    _pictureList = value;
                    OnPropertyChanged("PictureList");

                    // A null list clears the displayed pictures directly. Otherwise the
                    // new-picture filter decides which collection becomes CurrentPictures.
                    if (_pictureList == null)
                    {
                        CurrentPictures = null;
                    }
                    else
                    {
                        UpdatePictureFilter();
                    }
                }
            }
        }

        /// <summary>
        /// Current pictures that we can display
        /// </summary>
        public IObservableNativeCollection<IPicture> CurrentPictures
        {
            get
            {
                return _currentPictures;
            }
            set
            {
                if (_currentPictures != value)
                {
                    _currentPictures = value;
                    OnPropertyChanged("CurrentPictures");

                    // if there are pictures, update the start and end dates correctly
                    if (_currentPictures != null && _currentPictures.Count > 0)
                    {
                        // get the start and end dates
                        var dates = _currentPictures.Select(p => p.CaptureDate);
                        // The range spans the earliest and latest CaptureDate. For example,
                        // pictures captured at times t1 < t2 < t3 give StartDate t1 and EndDate
                        // t3. With no pictures, both ends fall back to the current time.
                        StartDate = dates.Min();
                        EndDate = dates.Max();
                    }
                    else
                    {
                        StartDate = DateTime.Now;
                        EndDate = DateTime.Now;
                    }

                    // refresh import pictures 
                    ImportPicturesCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public IPicture CurrentPicture
        {
            get
            {
                return _currentPicture;
            }
            set
            {
                if (_currentPicture != value)
                {
                    _currentPicture = value;
                    OnPropertyChanged("CurrentPicture");
                }
            }
        }


        /// <summary>
        /// Both dates start at construction time. They are moved only by the CurrentPictures setter
        /// and by UpdateDateRange.
        /// </summary>
        DateTime _startDate = DateTime.Now;
        public DateTime StartDate
        {
            get { return _startDate; }
            set {
                if (_startDate != value)
                {
                    _startDate = value;
                    OnPropertyChanged("StartDate");
                }
            }
        }

        DateTime _endDate = DateTime.Now;
        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                if (_endDate != value)
                {
                    _endDate = value;
                    OnPropertyChanged("EndDate");
                }
            }
        }

        public bool IsNewFilterOn
        {
            get
            {
                return _isNewFilterOn;
            }
            set
            {
                if (_isNewFilterOn != value)
                {
                    _isNewFilterOn = value;
                    // The flag is written through to the shared app model before refiltering. The
                    // constructor reads it back from there, so a new instance starts with the last
                    // choice.
                    _appModel.IsNewFilterOn = _isNewFilterOn;
                    OnPropertyChanged("IsNewFilterOn");
                    UpdatePictureFilter();
                }
            }
        }

        /// <summary>
        /// Holds the pictures selected in the view. OnUpdateSelectionCommand replaces the whole
        /// collection instead of editing it, and delete and import both read it.
        /// </summary>
        ObservableCollection<IPicture> _selections = new ObservableCollection<IPicture>();
        private int _zoomHeight = 200;
        private string _importAlbumName = String.Empty;

        public string ImportAlbumName
        {
            get
            {
                return _importAlbumName;
            }
            set
            {
                if (_importAlbumName != value)
                {
                    _importAlbumName = value;
                    OnPropertyChanged("ImportAlbumName");
                }
            }
        }

        public bool DeletePicturesAfterImport
        {
            get
            {
                return _deletePicturesAfterImport;
            }
            set
            {
                if (_deletePicturesAfterImport != value)
                {
                    _deletePicturesAfterImport = value;
                    // Mirrored into the app model like IsNewFilterOn. The import command resets it
                    // to false after every import, so it applies to one import only.
                    _appModel.DeletePicturesAfterImport = _deletePicturesAfterImport;
                    OnPropertyChanged("DeletePicturesAfterImport");
                }
            }
        }

        /// <summary>
        /// Holds the first entry of the device's OperationStatuses and is refreshed each time that
        /// collection changes.
        /// </summary>
        public IOperationStatus CurrentActivity
        {
            get
            {
                return _currentActivity;
            }
            set
            {
                if (_currentActivity != value)
                {
                    _currentActivity = value;

                    OnPropertyChanged("CurrentActivity");
                }
            }
        }

        public ObservableCollection<IPicture> SelectedPics
        {
            get { return _selections; }
            set
            {
                if (_selections != value)
                {
                    _selections = value;
                    OnPropertyChanged("SelectedPics");
                }
            }
        }

        public int ZoomHeight
        {
            get
            {
                return _zoomHeight;
            }
            set
            {
                if (_zoomHeight != value)
                {
                    _zoomHeight = value;
                    OnPropertyChanged("ZoomHeight");
                }
            }
        }

        public IAppModel AppModel
        {
            get
            {
                return _appModel;
            }
            set
            {
                if (value != _appModel)
                {
                    _appModel = value;
                    OnPropertyChanged("AppModel");
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Everything the commands rely on is assigned before the commands are built. CurrentDevice
        /// is not set here, so PictureList and CurrentPictures stay null and import stays disabled
        /// until a device is assigned. _activityAddedHandler must exist before the first
        /// CurrentDevice assignment, because the setter subscribes it. Unlike the filter flag,
        /// _deletePicturesAfterImport starts false and is not read from the app model.
        /// </summary>
        public DeviceViewModel(IEventAggregator eventAggr, IRegionManager regMgr, 
            IUnityContainer container, IDeviceView view, IAppModel appModel,
            ILibraryProvider libraryProvider)
            : base(eventAggr, regMgr)
        {
            _appModel = appModel;
            IsReadOnly = true;
            CanMove = false;
            _container = container;
            _isNewFilterOn = _appModel.IsNewFilterOn;
            _deletePicturesAfterImport = false;
            _libraryProvider = libraryProvider;
            View = view;
            View.ViewModel = this;
            this.OpenPictureCommand = new AppCommand<object>(OnShowPictureCommand);
            this.UpdateSelectionCommand = new AppCommand<object>(OnUpdateSelectionCommand);
            this.UpdateFirmwareCommand = new AppCommand<object>(OnUpdateFirmwareCommand, CanUpdateFirmwareCommand);
            this.ImportPicturesCommand = new AppCommand<object>(OnImportPicturesCommand, CanImportPictures);
            this.DeleteCommand = new AppCommand<object>(OnDeleteCommand);
            this.CheckSoftwareCommand = new AppCommand<object>(OnCheckSoftwareCommand);
            this.ControlLoadedCommand = new AppCommand<object>(OnControlLoadedCommand);
            _activityAddedHandler = new System.Collections.Specialized.NotifyCollectionChangedEventHandler(Activities_CollectionChanged);

        }

        #endregion

        #region Public API

        /// <summary>
        /// Resolves ILibraryProvider from the container at call time and asks it to delete the
        /// selected pictures from the current device. No confirmation is asked here;
        /// OnDeleteCommand does that before calling this.
        /// </summary>
        public void DeleteSelections()
        {
            var libraryProvider = _container.Resolve<ILibraryProvider>();
            libraryProvider.DeleteDevicePictures(_currentDevice, this._selections);
        }

        #endregion

        #region Private Implementation

        /// <summary>
        /// Reacts to two device properties, with names matched ignoring case. A State change
        /// re-queries the firmware command. When the device is back in its normal state, the date
        /// range and the import command are also refreshed. A FirmwareUpdateAvailable change may
        /// raise the update alert.
        /// </summary>
        private void CurrentDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("State", StringComparison.InvariantCultureIgnoreCase))
            {
                UpdateFirmwareCommand.RaiseCanExecuteChanged();
                if (CurrentDevice.State == NGUsbCameraState.NGUsbCameraStateNormal)
                {
                    UpdateDateRange();

                    ImportPicturesCommand.RaiseCanExecuteChanged();
                    
                }
            }
            else if (e.PropertyName.Equals("FirmwareUpdateAvailable", StringComparison.InvariantCultureIgnoreCase))
            {
                // All four conditions must hold: no manual update check is running, an update
                // exists, no alert is already open, and this serial and version pair has not been
                // marked to skip.
                if (!_appModel.UserCheckingForUpdates && CurrentDevice.FirmwareUpdateAvailable && !_showingFirmwareAlert && !_appModel.ShouldSkipVersion(CurrentDevice.SerialNumber, CurrentDevice.FirmwareUpdateVersion))
                {
                    // The flag is set before dispatching so that another notification arriving in
                    // between does not queue a second alert. Dispatcher.Invoke at Send priority
                    // runs ShowFWAlert on the UI thread and blocks this handler until it returns.
                    _showingFirmwareAlert = true;
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Send, new Action(() =>
                        {
                            ShowFWAlert();
                        }));
                }
            }
        }

        /// <summary>
        /// Builds and shows a two-action alert. The main action publishes UpdateCameraFirmwareEvent
        /// and the alternate action publishes UpdateCameraFirmwareSkipEvent, and both carry the
        /// device as payload. Recording the serial in _firmwareUpdateAlertShown stops
        /// OnControlLoadedCommand from showing the alert again for that camera. The busy flag is
        /// cleared once ShowAlert returns.
        /// </summary>
        void ShowFWAlert()
        {

            _showingFirmwareAlert = true;
            _firmwareUpdateAlertShown[CurrentDevice.SerialNumber] = true;
            var alert = _container.Resolve<IAlertViewModel>();
            alert.MyContext = MyContext;
            alert.AlertButtons = AlertButton.ActionClose;
            alert.Caption = Resources.FirmwareUpdateAvailable;
            alert.Message = String.Format(Resources.FirmwareUpdateAvailableMessage,
                Utils.GetCameraName(CurrentDevice));

            alert.ActionText = Resources.UpdateFirmwareCaption;
            alert.ActionToPublish = EventAggregator.GetEvent<UpdateCameraFirmwareEvent>();
            alert.ActionArgs = new AlsarelUIEventArgs() { Context = MyContext, Payload = CurrentDevice };

            alert.AlternateActionText = Resources.UpdateFirmwareSkipCaption;
            alert.AlternateActionToPublish = EventAggregator.GetEvent<UpdateCameraFirmwareSkipEvent>();
            alert.AlternateActionArgs = new AlsarelUIEventArgs() { Context = MyContext, Payload = CurrentDevice };

            // display it
            alert.ShowAlert();

            //update status
            _showingFirmwareAlert = false;
        }


        /// <summary>
        /// Does the same computation as the CurrentPictures setter. It runs when the device returns
        /// to its normal state, so the range is recomputed even though CurrentPictures itself was
        /// not reassigned.
        /// </summary>
        private void UpdateDateRange()
        {
            // if there are pictures, update the start and end dates correctly
            if (_currentPictures != null && _currentPictures.Count > 0)
            {
                // get the start and end dates
                var dates = _currentPictures.Select(p => p.CaptureDate);
                StartDate = dates.Min();
                EndDate = dates.Max();
            }
            else
            {
                StartDate = DateTime.Now;
                EndDate = DateTime.Now;
            }
        }

        /// <summary>
        /// With the filter on, FilterByPictureSha1 compares the device list against the library
        /// returned by GetMyLibrary. A null result falls back to the full picture list, and so does
        /// turning the filter off. Each branch goes through the CurrentPictures setter, so dates
        /// and the import command refresh too.
        /// </summary>
        void UpdatePictureFilter()
        {
            if (_pictureList == null)
            {
                CurrentPictures = null;
                return;
            }
            if (IsNewFilterOn)
            {
                // get all the picture shashs from a library (there will be none if it is null)
                IPictureList diffList = _pictureList.FilterByPictureSha1(GetMyLibrary());
                if (diffList != null)
                {
                    CurrentPictures = diffList.Pictures;
                }
                else
                {
                    CurrentPictures = _pictureList.Pictures;
                }
            }
            else
            {
                CurrentPictures = _pictureList.Pictures;
            }
        }

        /// <summary>
        /// Returns the shell's CurrentLibrary when MyContext is the shell view model, and otherwise
        /// null, which is passed unchanged to FilterByPictureSha1.
        /// </summary>
        private ILibrary GetMyLibrary()
        {
            IShellViewModel shellModel = MyContext as IShellViewModel;
            if (shellModel != null)
            {
                // if we are in the cameras tab, CurrentLibrary will be the Library of the Camera.  If we're in the Library tab,
                // CurrentLibrary will be the mac library object
                return shellModel.CurrentLibrary;
            }

            return null;
        }

        void SetPictureList()
        {
            if (_currentLibrary != null)
            {
                // get the "standard" picture list, ie, the Recents list
                PictureList = _currentLibrary.GetSpecialAlbum(NGPictureListFilter.Recents);
            }
        }

        /// <summary>
        /// The foreach that breaks at once takes the first element of a collection that is only
        /// known to be enumerable. With no device, or an empty collection, CurrentActivity becomes
        /// null.
        /// </summary>
        void SetCurrentActivity()
        {
            if (_currentDevice != null && _currentDevice.Operations.OperationStatuses.Count > 0)
            {
                foreach (IOperationStatus status in _currentDevice.Operations.OperationStatuses)
                {
                    CurrentActivity = status;
                    break;
                }
            }
            else
            {
                CurrentActivity = null;
            }
        }

        /// <summary>
        /// Runs when the view's control loads and requires CurrentDevice to be set. The alert shows
        /// only if this serial has no true entry in the static map, the version is not marked to
        /// skip, an update exists and no alert is open. Because the map is static, a camera already
        /// alerted by one instance is not alerted again by another.
        /// </summary>
        void OnControlLoadedCommand(object arg)
        {
            if (!_firmwareUpdateAlertShown.ContainsKey(CurrentDevice.SerialNumber) || !_firmwareUpdateAlertShown[CurrentDevice.SerialNumber])
            {
                if (!_appModel.ShouldSkipVersion(CurrentDevice.SerialNumber, CurrentDevice.FirmwareUpdateVersion) && CurrentDevice.FirmwareUpdateAvailable && !_showingFirmwareAlert)
                {
                    ShowFWAlert();
                }
            }
        }


        void OnCheckSoftwareCommand(object arg)
        {
            NGSoftwareUpdater.RunUpdateWizard();
        }

        /// <summary>
        /// Delegates to the injected library provider and does nothing when no device is set.
        /// </summary>
        void OnUpdateFirmwareCommand(object arg)
        {
            if (_currentDevice != null)
            {
                _libraryProvider.UpdateCameraFirmware(_currentDevice);
            }
        }

        /// <summary>
        /// Firmware update is blocked while the device is in the transfer state. That is why every
        /// State change calls RaiseCanExecuteChanged on this command.
        /// </summary>
        bool CanUpdateFirmwareCommand(object arg)
        {
            return _currentDevice != null && _currentDevice.State != NGUsbCameraState.NGUsbCameraStateTransfer;
        }

        private bool _isImporting = false;
        /// <summary>
        /// Import is disabled when no pictures are shown, and during the two-second window after an
        /// import starts.
        /// </summary>
        bool CanImportPictures(object args)
        {
            return CurrentPictures != null && CurrentPictures.Count > 0 && !_isImporting;
        }

        /// <summary>
        /// Asks for Yes/No confirmation before deleting. Multiple-picture resource strings are used
        /// when more than one picture is selected. Only a true SelectResult leads to
        /// DeleteSelections, and a null or empty selection does nothing at all.
        /// </summary>
        void OnDeleteCommand(object args)
        {
            if (_selections != null && _selections.Count > 0)
            {
                bool okToDelete = true;
                bool hitYes = true;
                if (okToDelete)
                {
                    // hitYes will be false here if the user hits No.
                    hitYes = true;
                    // ask if they're sure - its a destructive action
                    var alert = _container.Resolve<IAlertViewModel>();
                    alert.MyContext = MyContext;
                    alert.AlertButtons = AlertButton.YesNo;
                    alert.Caption = Resources.DeleteCaption;
                    if (_selections.Count > 1)
                    {
                        string multiPicString = Resources.MultiplePictures;
                        alert.Message = String.Format(Resources.DeleteCameraMultiPictureMessage, multiPicString);
                        alert.SubMessage = String.Format(Resources.DeleteCameraMultiPictureSubMessage, multiPicString);
                    }
                    else
                    {
                        string onePicString = Resources.SinglePicture;
                        alert.Message = String.Format(Resources.DeleteCameraPictureMessage, onePicString);
                        alert.SubMessage = String.Format(Resources.DeleteCameraPictureSubMessage, onePicString);
                    }
                    alert.ShowAlert();
                    hitYes = alert.SelectResult;
                }

                // if they ask to delete it...
                if (hitYes)
                {
                    DeleteSelections();
                }
            }
        }

        /// <summary>
        /// Imports into the shell's current library and does nothing when MyContext is not the
        /// shell view model. The album name comes from args, cast to string, when it is given, and
        /// from ImportAlbumName otherwise. An existing album with the same name, compared ignoring
        /// case, is reused. Otherwise a new album is created under a unique name. A blank name
        /// means no album is used.
        /// </summary>
        async void OnImportPicturesCommand(object args)
        {            
            // get the current library (the mac library), and create a new album with the current date and the device name.

            IShellViewModel shellModel = MyContext as IShellViewModel;
            if (shellModel != null)
            {
                // first, try to get an album name from the arguments
                IAlbum newAlbum = null;
                // The name lookup is skipped only when ImportAlbumName is blank and args is null.
                // For example, args "Trip" with an empty name field still names the album "Trip".
                // A whitespace name from args is searched for but never created.
                if (!(string.IsNullOrWhiteSpace(ImportAlbumName) && args == null))
                {
                    string albumName;
                    if (args != null)
                    {
                        albumName = (string)args;
                    }
                    else
                    {
                        albumName = ImportAlbumName;
                    }

                    // do you already have an album with this name? search all albums
                    foreach (IAlbum album in shellModel.CurrentLibrary.Albums)
                    {
                        if (album.Name.Equals(albumName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // found it
                            newAlbum = album;
                            break;
                        }
                    }

                    // if album is null, then we didn't find a match for the name we need to use,
                    // so create a new album
                    if (newAlbum == null && !String.IsNullOrWhiteSpace(albumName))
                    {
                        // get the current library (mac library), and create a new album from the picture ids
                        string newName = shellModel.CurrentLibrary.GetUniqueAlbumName(albumName);
                        newAlbum = shellModel.CurrentLibrary.CreateAlbum(newName);
                    }
                }

                // An empty selection is passed on as an empty collection. The count recorded below
                // then uses every displayed picture; for example, no selection with 12 pictures
                // shown records 12.
                if (_selections == null || _selections.Count == 0)
                {
                    _selections = new ObservableCollection<IPicture>();
                }

                CurrentDevice.ImportSelectedInto(shellModel.CurrentLibrary, newAlbum, _selections, IsNewFilterOn,
                                                 DeletePicturesAfterImport);

                LFWrapper.NGAnalyticsSession.GetInstance().AddCameraImportEvent(true, CurrentDevice, _selections.Count == 0 ? _currentPictures.Count: _selections.Count, true);

                // Clears both the bound name and the view's text field so the next import starts
                // without a name.
                ImportAlbumName = null;
                View.ClearAlbumField();

                // this button is pretty slow, so having it update right away doesn't help - have it wait a couple seconds to give
                // the import account of time to get done before updating the command (and thus the button visibility)
                _isImporting = true;
                // The delay starts after ImportSelectedInto returns. Meanwhile CanImportPictures
                // sees _isImporting and returns false. Because the method is async void, the
                // command caller gets control back at the await.
                ImportPicturesCommand.RaiseCanExecuteChanged();
                await Task.Delay(2000);
                _isImporting = false;
                ImportPicturesCommand.RaiseCanExecuteChanged();

                // SwitchToAlbumEvent is published in both cases, with a null payload when no album
                // was named or found.
                if (newAlbum != null)
                {
                    // now tell the rest of the app to switch to that album
                    EventAggregator.GetEvent<SwitchToAlbumEvent>().Publish(new AlsarelUINewAlbumEventArgs() { Context = MyContext, Payload = newAlbum, ShouldEditName = false });
                }
                else
                {
                    EventAggregator.GetEvent<SwitchToAlbumEvent>().Publish(new AlsarelUINewAlbumEventArgs() { Context = MyContext, Payload = null, ShouldEditName = false }); 
                }

                DeletePicturesAfterImport = false;
            }
        }

        /// <summary>
        /// Copies the view's selected items into a new collection. The argument must be an
        /// IEnumerable&lt;object&gt; whose items are all IPicture, or the foreach throws. A null
        /// argument keeps the old selection, but the import command is still refreshed and
        /// UpdateSelectedCameraPicturesEvent is still published.
        /// </summary>
        void OnUpdateSelectionCommand(object selections)
        {
            // set the new list of selections.  
            if (selections != null)
            {
                System.Collections.Generic.IEnumerable<object> items = selections as System.Collections.Generic.IEnumerable<object>;
                // create a new list
                SelectedPics = new ObservableCollection<IPicture>();
                foreach (IPicture curPicture in items)
                {
                    SelectedPics.Add(curPicture);
                }
                OnPropertyChanged("SelectedPics");
            }

            // refresh can import pictures
            ImportPicturesCommand.RaiseCanExecuteChanged();

            // hit this event
            EventAggregator.GetEvent<UpdateSelectedCameraPicturesEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext });
        }

        /// <summary>
        /// Publishes ShowPictureEvent for the picture last set in CurrentPicture. Nothing happens
        /// when none is set.
        /// </summary>
        void OnShowPictureCommand(object arg)
        {
            if (_currentPicture != null)
            {
                EventAggregator.GetEvent<ShowPictureEvent>().Publish(new AlsarelUIEventArgs() { Context = MyContext, Payload = _currentPicture });
            }
        }

        /// <summary>
        /// The event handler for collection changed event.
        /// </summary>
        public void Activities_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Any add, remove or reset of the device's operation statuses picks the first entry
            // again.
            SetCurrentActivity();
        }


        /// <summary>
        /// Unused in this controller.
        /// </summary>
        public void RemoveItems(object dataToMove)
        {
        }

        /// <summary>
        /// Unused method in this control.
        /// </summary>
        /// <param name="targetContext"></param>
        /// <returns></returns>
        public bool IsSameContext(object targetContext)
        {
            return false;
        }

        public void SelectAll()
        {
            this.View.SelectAll();
        }

        public void UnSelectAll()
        {
            this.View.UnSelectAll();
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the base MyContext. GetMyLibrary, the
        /// alerts and every published event read that value.
        /// </summary>
        object IDeviceViewModel.MyContext
        {
            get
            {
                return this.MyContext;
            }
            set
            {
                this.MyContext = value;
            }
        }


        #endregion

        #region Instance Vars

        private bool _isNewFilterOn;
        private IUsbCamera _currentDevice;
        private IUnityContainer _container;
        private IPicture _currentPicture;
        private ILibrary _currentLibrary;
        private IPictureList _pictureList;
        private bool _deletePicturesAfterImport;
        /// <summary>
        /// Kept as a field so the same delegate instance can later be removed from the old device's
        /// collection.
        /// </summary>
        private System.Collections.Specialized.NotifyCollectionChangedEventHandler _activityAddedHandler;
        private IOperationStatus _currentActivity;
        private IObservableNativeCollection<IPicture> _currentPictures;
        private IAppModel _appModel;
        /// <summary>
        /// Both of these fields are static, so every DeviceViewModel shares them. Only one firmware
        /// alert is open at a time across all instances, and the per-serial record of alerts
        /// already shown lasts as long as the process.
        /// </summary>
        private static bool _showingFirmwareAlert = false;
        private static Dictionary<string, bool> _firmwareUpdateAlertShown = new Dictionary<string, bool>();

        /// <summary>
        /// Injected provider used for firmware updates. DeleteSelections resolves its own provider
        /// from _container instead.
        /// </summary>
        ILibraryProvider _libraryProvider;

        #endregion
    }
}
