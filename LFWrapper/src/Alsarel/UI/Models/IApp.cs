/*
 * Root application model: version, build type, user agent and path roots, plus the library,
 * operation status, USB camera and notification managers, with property-change notification.
 */
using System;
using System.ComponentModel;
using LFWrapper;

namespace Alsarel.UI.Models {
    public interface IApp : INotifyPropertyChanged {
        AlsarelVersion Version { get; set; }
        NGBuildType BuildType { get; set; }
        string UserAgent { get; }
        string ApplicationPathRoot { get; set; }
        string UserTempPathRoot { get; set; }
        ILibraryManager LibraryManager { get; }
        IOperationStatusCollection OperationStatusCollection { get; }
        IUsbCameraManager UsbCameraManager { get; }
        INotificationManager NotificationManager { get; }
    }
}
