/*
 * Owners of unmanaged memory made while marshalling strings, each freeing its memory on Dispose.
 * marshal_context disposes every IDisposable in its clean-up list. UnicodeStringPointer allocates
 * a UTF-16 copy of a string on the global heap, and NativeBufferHandle frees a native buffer
 * through FreeMarshalledBuffer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace msclr.interop
{
	internal class context_node_base
	{
		public static bool _Needs_Context = true;
	}

	internal class marshal_context : IDisposable
	{
		internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

		/// <summary>
		/// Disposes the entries in list order and skips any that are not IDisposable.
		/// </summary>
		private void CleanUp()
		{
			foreach (object node in this._clean_up_list)
			{
				IDisposable disposable = node as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// With disposing false, nothing is released here.
			if (disposing)
			{
				this.CleanUp();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	internal class NativeBufferHandle : context_node_base, IDisposable
	{
		/// <summary>
		/// Native buffer handed to FreeMarshalledBuffer and cleared to null once released.
		/// </summary>
		private unsafe System.SByte* _ptr;

		private unsafe void Destruct()
		{
			NativeEntryPoints.FreeMarshalledBuffer(this._ptr);
		}

		private unsafe void ReleaseBuffer()
		{
			NativeEntryPoints.FreeMarshalledBuffer(this._ptr);
		}

		/// <summary>
		/// Both branches pass the same pointer to FreeMarshalledBuffer, so explicit dispose and the
		/// false path release the buffer the same way.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				NativeEntryPoints.FreeMarshalledBuffer(this._ptr);
				this._ptr = null;
				return;
			}

			this.ReleaseBuffer();
			this._ptr = null;
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	internal class UnicodeStringPointer : context_node_base, IDisposable
	{
		/// <summary>
		/// IntPtr.Zero means there is nothing to free.
		/// </summary>
		private IntPtr _ip;

		/// <summary>
		/// Copies the string as UTF-16 with a terminating null into global memory and stores the
		/// address through _to_object; that pointer stays valid until this object frees it. A null
		/// string yields IntPtr.Zero, so nothing is freed later.
		/// </summary>
		public unsafe UnicodeStringPointer(char** _to_object, string _from_object)
		{
			IntPtr ptr = Marshal.StringToHGlobalUni(_from_object);
			this._ip = ptr;
			*_to_object = (char*)ptr.ToPointer();
		}

		private void Destruct()
		{
			this.FreeString();
		}

		private void FreeString()
		{
			if (this._ip != IntPtr.Zero)
			{
				// _ip is reset after freeing, so a second dispose skips the release.
				Marshal.FreeHGlobal(this._ip);
				this._ip = IntPtr.Zero;
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.FreeString();
				return;
			}

			this.FreeString();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
