/*
 * Base for PictureEnumerator: one owned native record, a PropertyChanged event with Synchronized
 * accessors, and a Dispose that hands the release to ReleaseNative. DetachChild clears the record
 * pointer without releasing it, after which the record is no longer reachable from this object.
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
    public unsafe abstract partial class NativePictureEnumeratorBase : IModelNotifier, IDisposable
    {
        event PropertyChangedEventHandler m_propertyChanged;
        readonly Dictionary<string, IObservableNativeCollectionNotifier> m_collections = new Dictionary<string, IObservableNativeCollectionNotifier>();
        /// <summary>
        /// DetachChild sets this to null without freeing what it pointed to.
        /// </summary>
        NativePictureEnumeratorRecord* m_impl;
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
            // The local copy guards against an unsubscribe on another thread nulling the field
            // between the check and the call.
            PropertyChangedEventHandler handler = this.m_propertyChanged;
            if (handler != null) {
                handler(sender, e);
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
            // The disposing flag is not used; both Dispose paths do the same release.
            this.ReleaseNative();
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
