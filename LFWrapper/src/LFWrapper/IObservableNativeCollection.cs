using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace LFWrapper
{
    /// <summary>
    /// Lets a model raise a change event for one of its registered collections.
    /// </summary>
    public interface IObservableNativeCollectionNotifier
    {
        void NotifyCollectionChanged(NotifyCollectionChangedEventArgs e);
    }

    /// <summary>
    /// A list owned by a model; CollectionChanged reports every change to bound views.
    /// </summary>
    public interface IObservableNativeCollection<T> : IList<T>, INotifyCollectionChanged, IObservableNativeCollectionNotifier
    {
    }

    /// <summary>
    /// Raises property and collection change events on a model from outside it; the collection is
    /// named as it was registered.
    /// </summary>
    public interface IModelNotifier : INotifyPropertyChanged
    {
        void NotifyPropertyChanged(string propertyName);
        void NotifyCollectionChanged(string collectionName, NotifyCollectionChangedEventArgs e);
    }

    /// <summary>
    /// List-style access to a model's items, forwarded to the model that owns them.
    /// </summary>
    public interface ICollectionMarshaler<T>
    {
        int Count { get; }
        bool IsReadOnly { get; }
        T this[int index] { get; set; }
        void Add(T item);
        void Clear();
        bool Contains(T item);
        bool Remove(T item);
        int IndexOf(T item);
        void Insert(int index, T item);
        void RemoveAt(int index);
        IEnumerator<T> GetEnumerator();
    }
}
