using System.Collections.Specialized;

namespace LFWrapper
{
    // Each native base class passes a collection change on to the collection registered under
    // that name; a name that was never registered is ignored.

    public unsafe abstract partial class NativeModelBase
    {
        /// <summary>
        /// The name must match the one the collection was registered under, for example
        /// "Notifications". An unknown name drops the change with no error.
        /// </summary>
        public virtual void NotifyCollectionChanged(string collectionName, NotifyCollectionChangedEventArgs e)
        {
            IObservableNativeCollectionNotifier collection;
            if (m_collections.TryGetValue(collectionName, out collection)) {
                // This only forwards the change; raising it to listeners is left to the registered
                // collection.
                collection.NotifyCollectionChanged(e);
            }
        }
    }

    public unsafe abstract partial class NativeLibraryBase
    {
        /// <summary>
        /// This is the same lookup as in NativeModelBase, against this class's own m_collections;
        /// each base class below repeats it.
        /// </summary>
        public virtual void NotifyCollectionChanged(string collectionName, NotifyCollectionChangedEventArgs e)
        {
            IObservableNativeCollectionNotifier collection;
            if (m_collections.TryGetValue(collectionName, out collection)) {
                collection.NotifyCollectionChanged(e);
            }
        }
    }

    public unsafe abstract partial class NativePictureBase
    {
        public virtual void NotifyCollectionChanged(string collectionName, NotifyCollectionChangedEventArgs e)
        {
            IObservableNativeCollectionNotifier collection;
            if (m_collections.TryGetValue(collectionName, out collection)) {
                collection.NotifyCollectionChanged(e);
            }
        }
    }

    public unsafe abstract partial class NativeOperationBase
    {
        public virtual void NotifyCollectionChanged(string collectionName, NotifyCollectionChangedEventArgs e)
        {
            IObservableNativeCollectionNotifier collection;
            if (m_collections.TryGetValue(collectionName, out collection)) {
                collection.NotifyCollectionChanged(e);
            }
        }
    }

    public unsafe abstract partial class NativeWrapperBase
    {
        public virtual void NotifyCollectionChanged(string collectionName, NotifyCollectionChangedEventArgs e)
        {
            IObservableNativeCollectionNotifier collection;
            if (m_collections.TryGetValue(collectionName, out collection)) {
                collection.NotifyCollectionChanged(e);
            }
        }
    }

    public unsafe abstract partial class NativeSessionBase
    {
        public virtual void NotifyCollectionChanged(string collectionName, NotifyCollectionChangedEventArgs e)
        {
            IObservableNativeCollectionNotifier collection;
            if (m_collections.TryGetValue(collectionName, out collection)) {
                collection.NotifyCollectionChanged(e);
            }
        }
    }

    public unsafe abstract partial class NativeRequestBase
    {
        public virtual void NotifyCollectionChanged(string collectionName, NotifyCollectionChangedEventArgs e)
        {
            IObservableNativeCollectionNotifier collection;
            if (m_collections.TryGetValue(collectionName, out collection)) {
                collection.NotifyCollectionChanged(e);
            }
        }
    }

    public unsafe abstract partial class NativeStatusBase
    {
        public virtual void NotifyCollectionChanged(string collectionName, NotifyCollectionChangedEventArgs e)
        {
            IObservableNativeCollectionNotifier collection;
            if (m_collections.TryGetValue(collectionName, out collection)) {
                collection.NotifyCollectionChanged(e);
            }
        }

        void ReleaseNative()
        {
            // m_impl is cleared before delete, so a second call, or one made while delete runs,
            // finds null and frees nothing.
            NativeStatusRecord* impl = m_impl;
            m_impl = null;
            if (impl != null) {
                NativeEntryPoints.delete(impl);
            }
        }
    }

    public unsafe abstract partial class NativePictureEnumeratorBase
    {
        public virtual void NotifyCollectionChanged(string collectionName, NotifyCollectionChangedEventArgs e)
        {
            IObservableNativeCollectionNotifier collection;
            if (m_collections.TryGetValue(collectionName, out collection)) {
                collection.NotifyCollectionChanged(e);
            }
        }

        void ReleaseNative()
        {
            // As in NativeStatusBase, clearing m_impl first keeps the record from being freed
            // twice.
            NativePictureEnumeratorRecord* impl = m_impl;
            m_impl = null;
            if (impl != null) {
                NativeEntryPoints.delete(impl);
            }
        }
    }
}
