/*
 * Request models build on this class: it owns one native record, publishes PropertyChanged through
 * NotifyPropertyChanged, and on Dispose runs ReleaseNative, which clears the pointer before
 * tearing the record down. DetachChild instead forgets the record without tearing it down. It
 * keeps a collection dictionary but declares no method that adds to it.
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
    /// Request base class; it owns a NativeRequestRecord and raises change notifications.
    /// </summary>
    public unsafe abstract partial class NativeRequestBase : IModelNotifier, IDisposable
    {
        /// <summary>
        /// Add and remove are Synchronized, which locks this instance, so the delegate is updated
        /// one subscriber at a time.
        /// </summary>
        event PropertyChangedEventHandler m_propertyChanged;
        readonly Dictionary<string, IObservableNativeCollectionNotifier> m_collections = new Dictionary<string, IObservableNativeCollectionNotifier>();
        NativeRequestRecord* m_impl;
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
            if (handler != null) {
                handler(sender, e);
            }
        }
        void ReleaseNative()
        {
            // NativeEntryPoints.DestroyRequestRecord tears down the record before its memory is
            // freed; nothing happens when no record is attached.
            NativeRequestRecord* impl = m_impl;
            // Cleared before the native calls so that a second Dispose finds null and does not
            // free the record again.
            m_impl = null;
            if (impl != null) {
                NativeEntryPoints.DestroyRequestRecord((boost.StreamBase*)impl);
                NativeEntryPoints.delete(impl);
            }
        }
        public virtual void NotifyPropertyChanged(string propertyName)
        {
            raise_PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public virtual void DetachChild()
        {
            // The record is not destroyed here, so this object stops being responsible for freeing
            // it.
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
            // Tells the garbage collector not to finalize this object after an explicit Dispose.
            GC.SuppressFinalize(this);
        }
    }
}
