/*
 * An observable notification with an Id, a type, and string data looked up by key.
 */
using System.ComponentModel;

namespace Alsarel.UI.Models {
    public interface INotification : INotifyPropertyChanged {
        string Id { get; }
        NGNotificationTypeId TypeId { get; }
        string GetData(NGNotificationDataKey key);
    }
}
