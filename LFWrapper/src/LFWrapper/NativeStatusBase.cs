/*
 * Underlies status models such as NGOperationStatus with one owned native record, a
 * PropertyChanged event whose add and remove lock this instance, and a Dispose that hands the
 * release to ReleaseNative. DetachChild clears the record pointer without releasing anything.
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
    public unsafe abstract partial class NativeStatusBase : IModelNotifier, IDisposable
    {
        event PropertyChangedEventHandler m_propertyChanged;
        readonly Dictionary<string, IObservableNativeCollectionNotifier> m_collections = new Dictionary<string, IObservableNativeCollectionNotifier>();
        NativeStatusRecord* m_impl;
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
            // Read once into a local so a concurrent unsubscribe cannot null it between the check
            // and the invocation.
            PropertyChangedEventHandler handler = this.m_propertyChanged;
            if (handler != null) {
                handler(sender, e);
            }
        }
        public virtual void NotifyPropertyChanged(string propertyName)
        {
            // The sender is always this object, so handlers cannot tell which subclass level
            // raised the change.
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
            // disposing is ignored; the same release runs on every path.
            this.ReleaseNative();
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
