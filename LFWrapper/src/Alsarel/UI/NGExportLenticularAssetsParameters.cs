/*
 * Holds a pointer to native private state and releases it through ReleaseNative, which
 * Dispose(bool) calls whether disposing is true or false; the public Dispose runs that path and
 * then suppresses finalization.
 */
#pragma warning disable 1591

namespace Alsarel.UI
{

    
    using global::System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    
    public unsafe partial class NGExportLenticularAssetsParameters : IDisposable
    {
        private unsafe NGExportLenticularAssetsParametersPrivate* m;

        private void Destroy()
        {
            ReleaseNative();
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([MarshalAsAttribute(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                ReleaseNative();
            }
            else
            {
                ReleaseNative();
            }
        }
        
        public void Dispose()
        {
            Dispose(true);
            // Runs after the release so the runtime won't call a finalizer for an object already
            // cleaned up.
            GC.SuppressFinalize(this);
        }
    }

    #pragma warning restore 1591
}
