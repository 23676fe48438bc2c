/*
 * Owns a native function holder. Call invokes it through the native module, and disposal destroys
 * the function, frees the holder and sets the pointer to null. Both Dispose paths release the same
 * way.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace NG
{
    internal class FunctionWrapper : IDisposable
    {
        unsafe public FunctionHolder* Pointer;

        private void Destroy()
        {
            ReleaseNative();
        }

        private unsafe void ReleaseNative()
        {
            FunctionHolder* native = Pointer;
            if (native != null)
            {
                // The holder is cast to FunctionBase for destruction and then deleted as its own
                // type.
                NativeModule.DestroyFunction((FunctionBase*)native);
                NativeModule.Delete(native);
            }
            // After the pointer is cleared, a second release skips both native calls.
            Pointer = null;
        }

        unsafe public void Call()
        {
            NativeModule.InvokeFunction((FunctionBase*)Pointer);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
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
            GC.SuppressFinalize(this);
        }
    }
}
