/*
 * Gives library models one owned native record, a PropertyChanged event and a name-keyed
 * collection registry. Dispose runs ReleaseNative, which clears the pointer and then destroys and
 * frees the record, while DetachChild only clears the pointer so this object no longer frees it.
 * NGLibrary2 derives from it.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Collections.Generic;
using System.ComponentModel;
using Alsarel.UI.Models;

namespace LFWrapper
{
    /// <summary>
    /// Library base class; it owns a NativeLibraryRecord, raises change notifications and keeps a
    /// registry of named native collections.
    /// </summary>
    public unsafe abstract partial class NativeLibraryBase : IModelNotifier, IDisposable
    {
        /// <summary>
        /// Backing delegate for PropertyChanged; the add and remove accessors are Synchronized, so
        /// they lock on this instance while combining or removing.
        /// </summary>
        event PropertyChangedEventHandler m_propertyChanged;
        readonly Dictionary<string, IObservableNativeCollectionNotifier> m_collections = new Dictionary<string, IObservableNativeCollectionNotifier>();
        NativeLibraryRecord* m_impl;
        public virtual event PropertyChangedEventHandler PropertyChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_propertyChanged = (PropertyChangedEventHandler)Delegate.Combine(this.m_propertyChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_propertyChanged = (PropertyChangedEventHandler)Delegate.Remove(this.m_propertyChanged, value);
            }
        }
        protected virtual void raise_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            // Copying to a local first means a remove on another thread between the null check and
            // the call cannot make the invocation hit null.
            PropertyChangedEventHandler handler = this.m_propertyChanged;
            if (handler != null) {
                handler(sender, e);
            }
        }
        void ReleaseNative()
        {
            // Native cleanup through NativeEntryPoints.DestroyLibraryRecord runs before the memory
            // is freed, and nothing happens when no record is attached.
            NativeLibraryRecord* impl = m_impl;
            // The field is cleared before the native calls, so a second Dispose finds null and
            // frees nothing twice.
            m_impl = null;
            if (impl != null) {
                NativeEntryPoints.DestroyLibraryRecord((boost.CameraBase*)impl);
                NativeEntryPoints.delete(impl);
            }
        }
        public virtual void NotifyPropertyChanged(string propertyName)
        {
            raise_PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Only drops the pointer: the record is neither destroyed nor freed, and a later Dispose
        /// then does nothing to native memory.
        /// </summary>
        public virtual void DetachChild()
        {
            m_impl = null;
        }
        [
            HandleProcessCorruptedStateExceptions
        ]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            this.ReleaseNative();
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected void RegisterObservableCollection(string collectionName, IObservableNativeCollectionNotifier collection)
        {
            this.m_collections[collectionName] = collection;
        }
    }
}
