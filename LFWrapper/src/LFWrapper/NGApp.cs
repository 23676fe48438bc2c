/*
 * Holds the engine-wide state: version and paths that raise a change when set, a library manager,
 * an operation-status list, a camera manager passed in, and a notification list. Both collection
 * classes expose an observable list and raise their count property whenever that list changes.
 * Engine code adds notifications through the internal Add, which makes an NGNotification with a
 * fresh id and one data entry. The program reads that data by key and can remove one notification
 * or all of them.
 */
using System.Collections.Generic;
using Alsarel.UI.Models;

namespace LFWrapper
{
    /// <summary>
    /// The engine as the program sees it, made by NGLoader.Init: its version and paths, and the
    /// managers of libraries, operations, cameras and notifications.
    /// </summary>
    public class NGApp : NativeModelBase, IApp
    {
        AlsarelVersion m_version;
        NGBuildType m_buildType;
        string m_applicationPathRoot;
        string m_userTempPathRoot;
        readonly NGLibraryManager m_libraryManager;
        readonly NGOperationStatusCollection m_operationStatusCollection = new NGOperationStatusCollection();
        readonly IUsbCameraManager m_usbCameraManager;
        readonly NGNotificationManager m_notificationManager = new NGNotificationManager();

        internal NGApp(AlsarelVersion version, NGBuildType buildType, string applicationPathRoot, string userTempPathRoot, IUsbCameraManager usbCameraManager)
        {
            m_version = version;
            m_buildType = buildType;
            m_applicationPathRoot = applicationPathRoot;
            m_userTempPathRoot = userTempPathRoot;
            // The library manager is given this app and is built only after the version and paths
            // are assigned.
            m_libraryManager = new NGLibraryManager(this);
            m_usbCameraManager = usbCameraManager;
        }

        public virtual AlsarelVersion Version
        {
            get { return m_version; }
            // Each setter raises its property by name with no equality check, so assigning the
            // same value still raises a change.
            set { m_version = value; this.Raise("Version"); }
        }

        public virtual NGBuildType BuildType
        {
            get { return m_buildType; }
            set { m_buildType = value; this.Raise("BuildType"); }
        }

        /// <summary>
        /// Product/version (build id) as a web request names its sender.
        /// </summary>
        public virtual string UserAgent
        {
            // Version 2.1 with build id 345 gives "Alsarel/2.1 (345)", and with a null or empty
            // build id gives "Alsarel/2.1". Setting Version does not raise UserAgent.
            get { return "Alsarel/" + m_version.m_version + (string.IsNullOrEmpty(m_version.m_buildId) ? string.Empty : " (" + m_version.m_buildId + ")"); }
        }

        public virtual string ApplicationPathRoot
        {
            get { return m_applicationPathRoot; }
            set { m_applicationPathRoot = value; this.Raise("ApplicationPathRoot"); }
        }

        public virtual string UserTempPathRoot
        {
            get { return m_userTempPathRoot; }
            set { m_userTempPathRoot = value; this.Raise("UserTempPathRoot"); }
        }

        public virtual ILibraryManager LibraryManager { get { return m_libraryManager; } }
        public virtual IOperationStatusCollection OperationStatusCollection { get { return m_operationStatusCollection; } }
        public virtual IUsbCameraManager UsbCameraManager { get { return m_usbCameraManager; } }
        public virtual INotificationManager NotificationManager { get { return m_notificationManager; } }

        /// <summary>
        /// The concrete collection types are exposed so engine code can reach their internal
        /// members.
        /// </summary>
        internal NGOperationStatusCollection Operations { get { return m_operationStatusCollection; } }
        internal NGNotificationManager Notifications { get { return m_notificationManager; } }
    }

    /// <summary>
    /// The operations running now; an operation leaves the list when it is Done.
    /// </summary>
    public class NGOperationStatusCollection : NativeModelBase, IOperationStatusCollection
    {
        readonly ObservableNativeCollection<IOperationStatus> m_operationStatuses = new ObservableNativeCollection<IOperationStatus>();

        public NGOperationStatusCollection()
        {
            RegisterObservableCollection("OperationStatuses", m_operationStatuses);
            // OperationStatusCount is raised on every list change, even one that leaves the count
            // the same.
            m_operationStatuses.CollectionChanged += (sender, e) => this.Raise("OperationStatusCount");
        }

        public virtual int OperationStatusCount { get { return m_operationStatuses.Count; } }
        public virtual IObservableNativeCollection<IOperationStatus> OperationStatuses { get { return m_operationStatuses; } }

        public virtual IEnumerator<IOperationStatus> GetOperationStatusesEnumerator()
        {
            return m_operationStatuses.GetEnumerator();
        }

        public virtual IOperationStatus GetItemAt(int index)
        {
            return m_operationStatuses[index];
        }
    }

    /// <summary>
    /// The notifications the engine has raised and the user has not dismissed.
    /// </summary>
    public class NGNotificationManager : NativeModelBase, INotificationManager
    {
        readonly ObservableNativeCollection<INotification> m_notifications = new ObservableNativeCollection<INotification>();

        public NGNotificationManager()
        {
            RegisterObservableCollection("Notifications", m_notifications);
            // As for operations, any change to the list raises NotificationCount.
            m_notifications.CollectionChanged += (sender, e) => this.Raise("NotificationCount");
        }

        public virtual int NotificationCount { get { return m_notifications.Count; } }
        public virtual IObservableNativeCollection<INotification> Notifications { get { return m_notifications; } }

        public virtual IEnumerator<INotification> GetEnumerator()
        {
            return m_notifications.GetEnumerator();
        }

        public virtual bool ContainsNotification(INotification notification)
        {
            return m_notifications.Contains(notification);
        }

        public virtual bool RemoveNotification(INotification notification)
        {
            // Returns false when the notification is not in the list, and nothing is raised then.
            return m_notifications.Remove(notification);
        }

        public virtual void RemoveAllNotifications()
        {
            m_notifications.Clear();
        }

        /// <summary>
        /// Every call adds a new notification, even when one of the same type is already listed.
        /// The notification carries exactly one key and its value.
        /// </summary>
        internal void Add(NGNotificationTypeId typeId, NGNotificationDataKey key, string data)
        {
            NGNotification notification = new NGNotification(typeId);
            notification.m_data[key] = data;
            m_notifications.Add(notification);
        }
    }

    public class NGNotification : NativeModelBase, INotification
    {
        /// <summary>
        /// Each instance gets its own 32-hex-digit id, so two notifications of the same type and
        /// data still differ.
        /// </summary>
        readonly string m_id = System.Guid.NewGuid().ToString("N");
        readonly NGNotificationTypeId m_typeId;
        /// <summary>
        /// Internal so the manager's Add can fill the data after construction.
        /// </summary>
        internal readonly Dictionary<NGNotificationDataKey, string> m_data = new Dictionary<NGNotificationDataKey, string>();

        internal NGNotification(NGNotificationTypeId typeId)
        {
            m_typeId = typeId;
        }

        public virtual string Id { get { return m_id; } }
        public virtual NGNotificationTypeId TypeId { get { return m_typeId; } }

        /// <summary>
        /// An empty string where the notification carries nothing under the key.
        /// </summary>
        public virtual string GetData(NGNotificationDataKey key)
        {
            string data;
            // A key that is not present reads as an empty string rather than throwing.
            return m_data.TryGetValue(key, out data) ? data : string.Empty;
        }
    }
}
