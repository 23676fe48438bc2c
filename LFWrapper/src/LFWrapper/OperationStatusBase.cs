/*
 * Mirrors NGOperationStatus member for member as virtual get-only auto-properties, but over
 * NativeOperationBase instead of NativeStatusBase, so operation-backed and status-backed objects
 * both satisfy IOperationStatus. Adding or changing a member here means matching it there to keep
 * the two identical.
 */
using System;
using System.Runtime.InteropServices;
using Alsarel.UI.Models;

namespace LFWrapper
{
    public abstract partial class OperationStatusBase : NativeOperationBase, IOperationStatus
    {
        public virtual string Name
        {
            get;
        }
        public virtual NGOperationDescriptionType DescriptionType
        {
            get;
        }
        public virtual float Progress
        {
            get;
        }
        /// <summary>
        /// Each bool getter returns with MarshalAs U1, a one-byte bool across the native boundary.
        /// </summary>
        public virtual bool IsPaused
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }
        public virtual bool IsCanceled
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }
        public virtual int MinValue
        {
            get;
        }
        public virtual int MaxValue
        {
            get;
        }
        public virtual int Value
        {
            get;
        }
        public virtual NGOperationState State
        {
            get;
        }
        public virtual bool IsIndeterminate
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }
        public virtual bool Error
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }
        public virtual NGOperationError ErrorCode
        {
            get;
        }
        /// <summary>
        /// CanBeCanceled and CanBePaused are separate from IsCanceled and IsPaused; nothing here
        /// ties a capability to the current state.
        /// </summary>
        public virtual bool CanBeCanceled
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }
        public virtual bool CanBePaused
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }
    }
}
