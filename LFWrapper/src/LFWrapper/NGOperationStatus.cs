/*
 * Declares the read-only status of an operation as virtual get-only auto-properties over
 * NativeStatusBase: name and description type, progress, min, max and current value, state, error
 * flag and code, and the pause and cancel flags. OperationStatusBase declares the same fourteen
 * members over NativeOperationBase instead, so keeping the two alike means changing both.
 */
using System;
using System.Runtime.InteropServices;
using Alsarel.UI.Models;

namespace LFWrapper
{
    public abstract partial class NGOperationStatus : NativeStatusBase, IOperationStatus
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
        /// MarshalAs U1 makes each bool getter cross to native code as one byte rather than the
        /// four-byte Win32 BOOL default.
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
