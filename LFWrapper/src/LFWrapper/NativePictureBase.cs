/*
 * Underlies picture models such as NGPicture: it owns one native record, forwards
 * NotifyPropertyChanged to PropertyChanged, and on Dispose clears its pointer and releases the
 * record through ReleaseNative. DetachChild is the other way out, dropping the pointer so this
 * object never frees the record.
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
    /// Base for picture models; it owns a NativePictureRecord and does no collection registry work
    /// of its own.
    /// </summary>
    public unsafe abstract partial class NativePictureBase : IModelNotifier, IDisposable
    {
        /// <summary>
        /// Backing delegate; Synchronized on the add and remove accessors takes a lock on this
        /// instance, so concurrent subscribers do not lose each other's updates.
        /// </summary>
        event 
        PropertyChangedEventHandler m_propertyChanged;
        readonly Dictionary<string, IObservableNativeCollectionNotifier> 
        m_collections = new Dictionary<string, IObservableNativeCollectionNotifier>();
        NativePictureRecord* m_impl;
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
            PropertyChangedEventHandler handler = this.m_propertyChanged;
            if (handler != null) {
                handler(sender, e);
            }
        }
        void ReleaseNative()
        {
            // Native teardown through NativeEntryPoints.DestroyPictureRecord must come before the
            // delete; a null record is skipped.
            NativePictureRecord* impl = m_impl;
            // Because the field is cleared first, any later ReleaseNative, as from a repeated
            // Dispose, finds null and does nothing.
            m_impl = null;
            if (impl != null) {
                NativeEntryPoints.DestroyPictureRecord((boost.LensBase*)impl);
                NativeEntryPoints.delete(impl);
            }
        }
        public virtual void NotifyPropertyChanged(string propertyName)
        {
            // Always reports this object as the sender, whichever subclass raises the change.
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
            // disposing is not consulted; the release is identical on every call path.
            this.ReleaseNative();
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
