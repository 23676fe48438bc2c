/*
 * Tracks the notifications of the current app instance. Each change to its collection updates
 * HasActivity and the NewNotices count, and an added notification of an alerting type is published
 * as a ShowAlertEvent to the active shell window. The handler is attached to the instance known at
 * construction, and AppUpdatedEvent moves it to the app model's new current instance. Close and
 * Cancel publish ShowNotificationsEvent with a false payload to the active shell, and Clear
 * empties the collection.
 */
using Alsarel.UI.App.Module.Common.View;
using Alsarel.UI.Common;
using Alsarel.UI.Common.Events;
using Alsarel.UI.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System.Collections.Specialized;
using System.Windows;

namespace Alsarel.UI.App.Module.Common.ViewModel
{
  public class NotificationsViewModel : ViewModelBase, INotificationsViewModel
  {
    #region fields
    private bool _hasNotices;
    IApp _appInstance;
    IAppModel _appModel;
    /// <summary>
    /// Held in a field so the same delegate can be detached from one instance's collection and
    /// attached to the next.
    /// </summary>
    NotifyCollectionChangedEventHandler _noticesAddedHandler;

    int _newNotices;
    #endregion
    #region Properties
    public AppCommand<object> CloseCommand { get; set; }
    public AppCommand<object> CancelCommand { get; set; }
    public AppCommand<object> ClearCommand { get; set; }

    public INotificationsView View { get; set; }

    /// <summary>
    /// True when the collection holds at least one notification.
    /// </summary>
    public bool HasActivity
    {
      get
      {
        return _hasNotices;
      }
      set
      {
        if (_hasNotices != value)
        {
          _hasNotices = value;
          OnPropertyChanged("HasActivity");
        }
      }
    }
    public IApp CurrentApp
    {
      get
      {
        return _appInstance;
      }
      set
      {
        if (_appInstance != value)
        {
          _appInstance = value;
          OnPropertyChanged("CurrentApp");
        }
      }
    }

    /// <summary>
    /// Set to the collection's full count on every change, so it also drops after removals or a
    /// clear.
    /// </summary>
    public int NewNotices
    {
      get
      {
        return _newNotices;
      }
      set
      {
        if (_newNotices != value)
        {
          _newNotices = value;
          OnPropertyChanged("NewNotices");
        }
      }
    }
    #endregion
    #region Constructor
    public NotificationsViewModel(IEventAggregator eventAggr, IRegionManager regMgr, INotificationsView view, IAppModel appModel)
      : base(eventAggr, regMgr)
    {
      View = view;
      View.ViewModel = this;

      _appModel = appModel;
      // The instance may be null here, in which case no handler is attached until AppUpdatedEvent
      // arrives.
      _appInstance = appModel.CurrentAppInstance;

      CloseCommand = new AppCommand<object>(OnCloseCommand);
      CancelCommand = new AppCommand<object>(OnCancelCommand);
      ClearCommand = new AppCommand<object>(OnClearCommand);

      EventAggregator.GetEvent<AppUpdatedEvent>().Subscribe(OnAppUpdated, ThreadOption.UIThread);
      _noticesAddedHandler = new NotifyCollectionChangedEventHandler(Activities_CollectionChanged);
      if (_appInstance != null)
      {
        _appInstance.NotificationManager.Notifications.CollectionChanged += _noticesAddedHandler;
      }
    }
    #endregion

    #region Event Handlers
    private void Activities_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // Both counters are recomputed from the whole collection on any action, so removals and
      // resets lower them too; for example, three notices followed by a clear give 0 and false.
      HasActivity = _appInstance.NotificationManager.Notifications.Count > 0;
      NewNotices = _appInstance.NotificationManager.Notifications.Count;

      if(e.Action == NotifyCollectionChangedAction.Add)
      {
        // Only the first new item of an Add is checked, so when one event adds several
        // notifications only the first can raise an alert.
        bool requiresAlert = RequiresAlert(e.NewItems[0] as INotification);
        if(requiresAlert)
        {
          // The alert's context is the active shell window's view model. No alert is raised if
          // the active window is not an IShellView.
          IShellView shellView = _appModel.ActiveWindow as IShellView;
          if (shellView != null)
          {
            EventAggregator.GetEvent<ShowAlertEvent>().Publish(new AlsarelUIEventArgs() 
            {Context = shellView.ViewModel, Payload = e.NewItems[0]});
          }
        }
      }
    }

    /// <summary>
    /// The types that alert are those the alert view model has a caption and message for. Any value
    /// that is not listed gives false.
    /// </summary>
    bool RequiresAlert(INotification notification)
    {
      bool ret = false;
      switch(notification.TypeId)
      {
        case NGNotificationTypeId.CameraConnectionFailure:
          ret = true;
          break;
        case NGNotificationTypeId.FirmwareUpdateFailureLowBattery:
          ret = true;
          break;
        case NGNotificationTypeId.FirmwareUpdateFailureNoInternet:
          ret = true;
          break;
        case NGNotificationTypeId.ImportFailedInsufficientDiskSpace:
          ret = true;
          break;
        case NGNotificationTypeId.AlsarelDesktopInitInsufficientDiskSpace:
          ret = true;
          break;
        case NGNotificationTypeId.LibraryCorruption:
          ret = true;
          break;
        case NGNotificationTypeId.LibraryWriteFailure:
          ret = true;
          break;
        case NGNotificationTypeId.PictureImportFailure:
          ret = true;
          break;
        case NGNotificationTypeId.ProcessingFailure:
          ret = true;
          break;
        case NGNotificationTypeId.SoftwareUpdateFailureNoInternet:
          ret = true;
          break;
        case NGNotificationTypeId.SoftwareUpdateRequiredGeneral:
          ret = true;
          break;
        case NGNotificationTypeId.SoftwareUpdateRequiredNewerLibrary:
          ret = true;
          break;
        case NGNotificationTypeId.ExportRawLfpFailure:
          ret = true;
          break;
        case NGNotificationTypeId.ExportStackLfpFailure:
          ret = true;
          break;
        case NGNotificationTypeId.ExportRefocusSliceToJpegFailure:
          ret = true;
          break;
        case NGNotificationTypeId.FirmwareUpdateGeneralFailure:
          ret = true;
          break;
        case NGNotificationTypeId.FirmwareUpdateDownloadFailed:
          ret = true;
          break;
        case NGNotificationTypeId.Upload4kProxyContentCompleted:
          ret = true;
          break;
        case NGNotificationTypeId.Upload4kProxyContentCompleted3rdParty:
          ret = true;
          break;
        case NGNotificationTypeId.GeneralError:
          ret = true;
          break;
        case NGNotificationTypeId.ExportStillImageFailure:
          ret = true;
          break;
        case NGNotificationTypeId.ExportDepthMapFailure:
          ret = true;
          break;
        case NGNotificationTypeId.ImportPerspectiveMapFailure:
          ret = true;
          break;
        case NGNotificationTypeId.ExportAnimationMovieFailure:
          ret = true;
          break;
        case NGNotificationTypeId.ImportFailedStackNotDecodable:
          ret = true;
          break;
        case NGNotificationTypeId.UnsupportedFirmware:
          ret = true;
          break;
        // These two types are listed but leave ret false, so a completed import or share never
        // alerts.
        case NGNotificationTypeId.PictureImportComplete:
          break;
        case NGNotificationTypeId.SharePictureComplete:
          break;
      }
      return ret;
    }

    public void OnAppUpdated(object arg)
    {
      if (_appInstance != null)
      {
        // Detaching from the old instance first keeps the handler from staying on a collection
        // that is no longer current.
        _appInstance.NotificationManager.Notifications.CollectionChanged -= _noticesAddedHandler;
      }
      // CurrentApp raises its change notification only when the instance actually differs.
      CurrentApp = _appModel.CurrentAppInstance;
      _appInstance.NotificationManager.Notifications.CollectionChanged += _noticesAddedHandler;
    }

    /// <summary>
    /// Closes the notifications popup of the active shell window, the one it is used from (the view
    /// model is one for the app).
    /// </summary>
    void OnCloseCommand(object param)
    {
      EventAggregator.GetEvent<ShowNotificationsEvent>().Publish(new AlsarelUIEventArgs()
      {Context = (_appModel.ActiveWindow as IShellView).ViewModel, Payload = false});
    }

    void OnCancelCommand(object param)
    {
      // Cancel behaves exactly as Close.
      OnCloseCommand(param);
    }

    void OnClearCommand(object param)
    {
      // The counters are not reset here; they follow from the CollectionChanged handler.
      _appInstance.NotificationManager.Notifications.Clear();
    }
    #endregion
    #region INotificationsViewModel Members

    object INotificationsViewModel.MyContext
    {
      get { return this.MyContext; }
      set { this.MyContext = value; }
    }
    #endregion
  }
}
