/*
 * Holds the observable notification collection with count, enumeration, membership tests and
 * removal. No member here adds notifications.
 */
using System.Collections.Generic;
using System.ComponentModel;
using LFWrapper;
using System.Collections;

namespace Alsarel.UI.Models {
    public interface INotificationManager : INotifyPropertyChanged {
        int NotificationCount { get;  }
        IObservableNativeCollection<INotification> Notifications { get; }

        IEnumerator<INotification> GetEnumerator();

        bool ContainsNotification(INotification notification);
        /// <summary>
        /// Returns a bool so callers can tell whether the notification was removed.
        /// </summary>
        bool RemoveNotification(INotification notification);
        void RemoveAllNotifications();
    }
}
