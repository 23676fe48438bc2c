using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;

namespace LFWrapper
{
    /// <summary>
    /// The list a model hands out: every change, made through the list or by the engine, raises
    /// CollectionChanged. Changes run on the thread that started the engine (see NGLoader.Init),
    /// so views bound to the list see them there.
    /// </summary>
    public class ObservableNativeCollection<T> : IObservableNativeCollection<T>
    {
        readonly List<T> m_items = new List<T>();
        /// <summary>
        /// The model that keeps the list up to date, kept alive as long as the list is.
        /// </summary>
        internal object m_owner;

        public ObservableNativeCollection()
        {
        }

        public ObservableNativeCollection(IEnumerable<T> items)
        {
            m_items.AddRange(items);
        }

        public virtual event NotifyCollectionChangedEventHandler CollectionChanged;

        public virtual int Count
        {
            get { lock (m_items) { return m_items.Count; } }
        }

        public virtual bool IsReadOnly
        {
            get { return false; }
        }

        public virtual T this[int index]
        {
            get { lock (m_items) { return m_items[index]; } }
            set
            {
                EngineThread.Run(() =>
                {
                    T old;
                    lock (m_items)
                    {
                        old = m_items[index];
                        m_items[index] = value;
                    }
                    NotifyCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, old, index));
                });
            }
        }

        public virtual int IndexOf(T item)
        {
            lock (m_items) { return m_items.IndexOf(item); }
        }

        public virtual bool Contains(T item)
        {
            lock (m_items) { return m_items.Contains(item); }
        }

        public virtual void Add(T item)
        {
            Insert(-1, item);
        }

        /// <summary>
        /// An index of -1 (or past the end) appends.
        /// </summary>
        public virtual void Insert(int index, T item)
        {
            EngineThread.Run(() =>
            {
                int at;
                lock (m_items)
                {
                    at = index < 0 || index > m_items.Count ? m_items.Count : index;
                    m_items.Insert(at, item);
                }
                NotifyCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, at));
            });
        }

        public virtual bool Remove(T item)
        {
            bool removed = false;
            EngineThread.Run(() =>
            {
                int at;
                lock (m_items)
                {
                    at = m_items.IndexOf(item);
                    if (at >= 0)
                    {
                        m_items.RemoveAt(at);
                    }
                }
                if (at >= 0)
                {
                    removed = true;
                    NotifyCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, at));
                }
            });
            return removed;
        }

        public virtual void RemoveAt(int index)
        {
            T item;
            lock (m_items) { item = m_items[index]; }
            Remove(item);
        }

        public virtual void Clear()
        {
            Reset(new T[0]);
        }

        /// <summary>
        /// Moves an item to a new index, reporting one Move.
        /// </summary>
        public virtual void Move(int oldIndex, int newIndex)
        {
            EngineThread.Run(() =>
            {
                T item;
                lock (m_items)
                {
                    item = m_items[oldIndex];
                    m_items.RemoveAt(oldIndex);
                    m_items.Insert(newIndex, item);
                }
                NotifyCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, item, newIndex, oldIndex));
            });
        }

        /// <summary>
        /// Replaces the whole content with one Reset, and only when it differs from the present one.
        /// </summary>
        public virtual void Reset(IEnumerable<T> items)
        {
            List<T> newItems = new List<T>(items);
            EngineThread.Run(() =>
            {
                lock (m_items)
                {
                    if (newItems.Count == m_items.Count && IndexOfDifference(newItems) < 0)
                    {
                        return;
                    }
                    m_items.Clear();
                    m_items.AddRange(newItems);
                }
                NotifyCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            });
        }

        int IndexOfDifference(List<T> items)
        {
            EqualityComparer<T> comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < items.Count; i++)
            {
                if (!comparer.Equals(items[i], m_items[i]))
                {
                    return i;
                }
            }
            return -1;
        }

        public virtual void CopyTo(T[] array, int arrayIndex)
        {
            lock (m_items) { m_items.CopyTo(array, arrayIndex); }
        }

        /// <summary>
        /// Enumerates a snapshot, so the list may change while a caller walks it.
        /// </summary>
        public virtual IEnumerator<T> GetEnumerator()
        {
            lock (m_items) { return new List<T>(m_items).GetEnumerator(); }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public virtual void NotifyCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            NotifyCollectionChangedEventHandler handler = CollectionChanged;
            if (handler != null)
            {
                EngineThread.Run(() => handler(this, e));
            }
        }
    }

    /// <summary>
    /// The thread that started the engine. Collection changes and the engine's property changes
    /// run there, as views and the view models bound to them expect; from other threads they wait
    /// until it has run them.
    /// </summary>
    internal static class EngineThread
    {
        static SynchronizationContext s_context;
        static int s_threadId;

        internal static void Capture()
        {
            s_context = SynchronizationContext.Current;
            s_threadId = Thread.CurrentThread.ManagedThreadId;
        }

        internal static void Run(Action action)
        {
            SynchronizationContext context = s_context;
            if (context == null || Thread.CurrentThread.ManagedThreadId == s_threadId)
            {
                action();
            }
            else
            {
                context.Send(state => action(), null);
            }
        }

        internal static void Raise(this IModelNotifier model, string propertyName)
        {
            Run(() => model.NotifyPropertyChanged(propertyName));
        }
    }
}
