using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using NG;

namespace Alsarel.UI.Models
{
    /// <summary>
    /// Owns a native WhiteBalanceInfo allocation, which is released by Dispose.
    /// </summary>
    public unsafe partial class NGWhiteBalanceInfo : IDisposable
    {
        WhiteBalanceInfo* m_data;
        void ReleaseData()
        {
            // m_data is set to null after the delete, so a later Dispose hands a null pointer to
            // NativeEntryPoints.delete rather than the freed address.
            NativeEntryPoints.delete(m_data);
            m_data = null;
        }
        public int temperature
        {
            get
            {
                // Reads the first int of the native struct; after disposal m_data is null and this
                // dereference fails.
                return *(int*)m_data;
            }
            set
            {
                *(int*)m_data = value;
            }
        }
        public bool IsValid
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Validity is determined on the native side by
                // NativeEntryPoints.IsWhiteBalanceInfoValid.
                return NativeEntryPoints.IsWhiteBalanceInfoValid(m_data);
            }
        }
        [
            HandleProcessCorruptedStateExceptions
        ]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            this.ReleaseData();
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
