/*
 * Base for picture-list models such as PictureListBase: it owns one native record released through
 * ReleaseNative on Dispose, raises PropertyChanged for subclasses via NotifyPropertyChanged, and
 * keeps collections registered by name. PictureListBase registers its pictures here under
 * "Pictures". DetachChild lets the record be given up without being destroyed.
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
    public unsafe abstract partial class NativeModelBase : IModelNotifier, IDisposable
    {
        event 
        PropertyChangedEventHandler m_propertyChanged;
        readonly Dictionary<string, IObservableNativeCollectionNotifier> 
        m_collections = new Dictionary<string, IObservableNativeCollectionNotifier>();
        /// <summary>
        /// Owned native record; null means there is nothing to free, because none was attached, it
        /// was already released, or DetachChild dropped it.
        /// </summary>
        NativeModelRecord* m_impl;
        public virtual 
        event PropertyChangedEventHandler PropertyChanged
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
            PropertyChangedEventHandler handler = this.m_propertyChanged;
            if (handler != null) {
                handler(sender, e);
            }
        }
        void ReleaseNative()
        {
            // The native record is first passed to NativeEntryPoints.DestroyModelRecord and then
            // its memory is freed; this order must be kept, since the record cannot be used once it
            // is deleted.
            NativeModelRecord* impl = m_impl;
            // Clearing the field before destroying makes ReleaseNative repeatable: a second
            // Dispose skips the null pointer.
            m_impl = null;
            if (impl != null) {
                NativeEntryPoints.DestroyModelRecord((boost.SceneBase*)impl);
                NativeEntryPoints.delete(impl);
            }
        }
        public virtual void NotifyPropertyChanged(string propertyName)
        {
            raise_PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public virtual void DetachChild()
        {
            m_impl = null;
        }
        [
            HandleProcessCorruptedStateExceptions
        ]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The disposing argument is ignored, so the native release runs the same way whichever
            // caller arrives here.
            this.ReleaseNative();
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected void RegisterObservableCollection(string collectionName, IObservableNativeCollectionNotifier collection)
        {
            // Assigning through the indexer replaces any collection already stored under
            // collectionName instead of throwing as Dictionary.Add would.
            this.m_collections[collectionName] = collection;
        }
    }
}
