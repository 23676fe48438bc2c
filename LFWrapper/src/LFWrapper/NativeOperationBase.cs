/*
 * Base for operation models such as OperationStatusBase: it holds one native record, raises
 * PropertyChanged through Synchronized add and remove accessors, and frees the record on Dispose
 * via ReleaseNative. Unlike the library and model bases it declares no method that registers
 * collections. DetachChild gives up the record without destroying it.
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
    /// Base for long-running operation models, owning a NativeOperationRecord.
    /// </summary>
    public unsafe abstract partial class NativeOperationBase : IModelNotifier, IDisposable
    {
        event 
        PropertyChangedEventHandler m_propertyChanged;
        readonly Dictionary<string, IObservableNativeCollectionNotifier> 
        m_collections = new Dictionary<string, IObservableNativeCollectionNotifier>();
        /// <summary>
        /// Owned record pointer; DetachChild and ReleaseNative both leave it null.
        /// </summary>
        NativeOperationRecord* m_impl;
        public virtual event 
        PropertyChangedEventHandler PropertyChanged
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
            // Reading the delegate once into a local keeps a concurrent unsubscribe from turning
            // it null between the check and the call.
            PropertyChangedEventHandler handler = this.m_propertyChanged;
            if (handler != null) {
                handler(sender, e);
            }
        }
        void ReleaseNative()
        {
            // NativeEntryPoints.DestroyOperationRecord runs before the memory is freed; when no
            // record is held, neither call is made.
            NativeOperationRecord* impl = m_impl;
            // Nulling the field first means a second Dispose sees no record and makes no native
            // call.
            m_impl = null;
            if (impl != null) {
                NativeEntryPoints.DestroyOperationRecord((boost.SensorBase*)impl);
                NativeEntryPoints.delete(impl);
            }
        }
        public virtual void NotifyPropertyChanged(string propertyName)
        {
            raise_PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public virtual void DetachChild()
        {
            // After this the record is no longer freed by this object, so Dispose releases
            // nothing.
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
    }
}
