/*
 * Holds a pointer to a native object and frees it through the standard dispose pattern, where both
 * dispose paths end in one native delete.
 */
namespace NG
{
    using System;
    unsafe public partial class NGLfpFlashMetadata : IDisposable
    {
        private NGLfpFlashMetadataPrivate* m;
        private void DisposeManaged()
        {
            this.ReleaseNative();
        }
        private void ReleaseNative()
        {
            NativeEntryPoints.delete(this.m);
            // Clearing the field after the delete keeps no dangling pointer in this object.
            this.m = null;
        }
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // Both branches release the native object; the flag only picks whether it goes through
            // DisposeManaged.
            if (disposing)
            {
                this.DisposeManaged();
            }
            else
            {
                this.ReleaseNative();
            }
        }
        public void Dispose()
        {
            this.Dispose(true);
            // Tells the garbage collector to skip any finalizer, since the native object is
            // already released.
            System.GC.SuppressFinalize(this);
        }
        public enum CurtainTriggerSync : int
        {
            Front = 0,
            Rear = 1
        }
        public enum Mode : int
        {
            Off = 0,
            On = 1,
            Manual = 2,
            Ttl = 3,
            Multi = 4
        }
    }
}
