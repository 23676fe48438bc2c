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
    /// Same ownership pattern as NativeModelBase, but it holds a NativeWrapperRecord and has no
    /// method for registering collections.
    /// </summary>
    public unsafe abstract partial class NativeWrapperBase : IModelNotifier, IDisposable
    {
        event PropertyChangedEventHandler m_propertyChanged;
        readonly Dictionary<string, IObservableNativeCollectionNotifier> m_collections = new Dictionary<string, IObservableNativeCollectionNotifier>();
        NativeWrapperRecord* m_impl;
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
            // NativeEntryPoints.DestroyWrapperRecord receives the record before its memory is
            // freed; reversing the two calls would hand freed memory to native code.
            NativeWrapperRecord* impl = m_impl;
            m_impl = null;
            if (impl != null) {
                NativeEntryPoints.DestroyWrapperRecord((boost.ImageBase*)impl);
                NativeEntryPoints.delete(impl);
            }
        }
        public virtual void NotifyPropertyChanged(string propertyName)
        {
            raise_PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Clearing m_impl turns the next Dispose into a no-op for the native side, which avoids a
        /// double free when another owner deletes the record.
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
            // Dispose is not guarded against repeat calls, but ReleaseNative clears
            // m_impl, so a second Dispose does not free the same record again.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
