/*
 * Session models derive from this class, which owns one native record, raises PropertyChanged on
 * request through NotifyPropertyChanged, and releases the record in Dispose by way of
 * ReleaseNative. Clearing the pointer first, in ReleaseNative or in DetachChild, is what keeps the
 * record from being freed twice or freed after it was handed off.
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
    /// Session base class; it owns a NativeSessionRecord and raises change notifications.
    /// </summary>
    public unsafe abstract partial class NativeSessionBase : IModelNotifier, IDisposable
    {
        event PropertyChangedEventHandler m_propertyChanged;
        readonly Dictionary<string, IObservableNativeCollectionNotifier> m_collections = new Dictionary<string, IObservableNativeCollectionNotifier>();
        /// <summary>
        /// Null once released or detached; ReleaseNative checks for it before any native call.
        /// </summary>
        NativeSessionRecord* m_impl;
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
            PropertyChangedEventHandler handler = this.m_propertyChanged;
            // Snapshotting the delegate keeps a concurrent unsubscribe from leaving a null between
            // check and call.
            if (handler != null) {
                handler(sender, e);
            }
        }
        void ReleaseNative()
        {
            // The record is passed to NativeEntryPoints.DestroySessionRecord and then freed; a
            // missing record skips both steps.
            NativeSessionRecord* impl = m_impl;
            // Taking the pointer and clearing the field before destroying means a repeated Dispose
            // has nothing to release.
            m_impl = null;
            if (impl != null) {
                NativeEntryPoints.DestroySessionRecord((boost.FrameBase*)impl);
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
            // Both paths run the same release, since disposing is never read.
            this.ReleaseNative();
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
