/*
 * Managed wrappers over native objects, where all of the real work runs through NativeEntryPoints.
 * NGNitroCoreConfig turns each of its three bool settings into a get or set call on the native
 * config object. NGExportMovieParameters, NGHistogramCollection, NGHistogram and NitroRenderer
 * each keep a pointer m to native private state and share one dispose pattern: Dispose() runs
 * Dispose(true), which ends in ReleaseNative or Shutdown, and then suppresses finalization.
 * NitroRenderer also holds optional callbacks and raises PropertyChanged for named properties, and
 * HistogramData is a fixed 24-byte layout that native code copies and frees.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using LFWrapper;
using msclr.interop;
using NativeLayouts;
using System.Runtime.Versioning;

using Alsarel.UI;
using Alsarel.UI.Models;
using NG;
using System.ComponentModel;
using System.Runtime.CompilerServices;

#pragma warning disable 1591

namespace Alsarel.UI
{
	public partial class NGCalibrationDataImportExport
	{
	}

	/// <summary>
	/// Each property reads or writes through the object returned by GetNitroCoreConfig, so the
	/// values live on the native side and every access goes to native code.
	/// </summary>
	public class NGNitroCoreConfig : INitroCoreConfig
	{
		/// <summary>
		/// The getter and setter must use the same GetNitroCoreConfig result; GetAutoProcess reads
		/// this flag and SetAutoProcess writes it.
		/// </summary>
		public virtual unsafe bool AutoProcessEnabled
		{
			// U1 makes the bool cross the native boundary as a single byte, as on the other bool
			// members here.
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NativeEntryPoints.GetAutoProcess(NativeEntryPoints.GetNitroCoreConfig());
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				NativeEntryPoints.SetAutoProcess(NativeEntryPoints.GetNitroCoreConfig(), value);
			}
		}

		public virtual unsafe bool AutoCheckForFirmwareUpdatesEnabled
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				// Reads through GetAutoCheckForFirmwareUpdates and writes through
				// SetAutoCheckForFirmwareUpdates.
				return NativeEntryPoints.GetAutoCheckForFirmwareUpdates(NativeEntryPoints.GetNitroCoreConfig());
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				NativeEntryPoints.SetAutoCheckForFirmwareUpdates(NativeEntryPoints.GetNitroCoreConfig(), value);
			}
		}

		public virtual unsafe bool FixupBadLfpsOnUploadEnabled
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				// Reads through GetFixupBadLfpsOnUpload and writes through SetFixupBadLfpsOnUpload.
				return NativeEntryPoints.GetFixupBadLfpsOnUpload(NativeEntryPoints.GetNitroCoreConfig());
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				NativeEntryPoints.SetFixupBadLfpsOnUpload(NativeEntryPoints.GetNitroCoreConfig(), value);
			}
		}
	}

	public partial class NGLenticularAssetsExporter
	{
	}

	public partial class NGExportMovieParameters : IDisposable
	{
		/// <summary>
		/// Members take the implicit values 0 and 1 in declared order, and the enums below number
		/// their members the same way.
		/// </summary>
		public enum ColorSpace	{
			ColorSpaceDefault,
			ColorSpaceLog
		}
		public enum FileType	{
			FileTypePng,
			FileTypeH264,
			FileTypeGif,
			FileTypeJpg,
			FileTypeTiff
		}
		public enum MovieCompression	{
			H264Quality,
			H264Balanced,
			H264Size,
			PNGSeries,
			AnimatedGIF,
			Jpeg,
			Tiff
		}
		/// <summary>
		/// X1440 is declared last, so its value is 7 while X1080 is 0; the values follow
		/// declaration order rather than size, and adding a member anywhere but the end renumbers
		/// the ones after it.
		/// </summary>
		public enum MovieOutputSize	{
			X1080,
			X720,
			X480,
			X360,
			X240,
			X144,
			X100,
			X1440
		}
		public enum MovieRenderQuality	{
			Fast,
			Best
		}
		public enum StereoMode	{
			StereoMode2D,
			StereoModeAnaglyph,
			StereoModeSideBySide
		}

		/// <summary>
		/// Native private state; Dispose hands it to ReleaseNative in both the disposing and the
		/// non-disposing path.
		/// </summary>
		private unsafe NGExportMovieParametersPrivate* m;

		private void Destruct()
		{
			ReleaseNative();
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				ReleaseNative();
				return;
			}

			ReleaseNative();
		}

		/// <summary>
		/// SuppressFinalize stops the runtime from finalizing an object whose native state
		/// Dispose(true) has already released.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	public partial class NGMovieExporter
	{
	}

	/// <summary>
	/// Reports whether an image can be sent to Photoshop, using IsPhotoshopInstalled.
	/// </summary>
	public partial class NGSendToPhotoshop
	{
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool CanSendToPhotoshop()
		{
			return NativeEntryPoints.IsPhotoshopInstalled();
		}
	}
}

namespace Alsarel.UI
{
	public class VoidDelegateCollection
	{
		#region Public Delegates, Events

		public delegate void VoidDelegate();

		#endregion

		#region Private

		private IList<VoidDelegate> m_delegates = new List<VoidDelegate>();

		#endregion
	}
}

namespace NG.Player
{
	public partial class NitroRenderer : INitroRenderer, IDisposable
	{
		/// <summary>
		/// Raised through raise_PropertyChanged whenever NotifyPropertyChanged is called with a
		/// property name.
		/// </summary>
		public virtual event PropertyChangedEventHandler PropertyChanged;

		private unsafe NitroRendererPrivate* m;

		private VoidDelegateCollection m_delegates;
		private bool m_firstTime;
		private bool m_isFullScreenOn;

		private unsafe void* m_copySurface;
		private int m_copySurfaceWidth;
		private int m_copySurfaceHeight;

		private bool m_isFrameRenderDone;
		/// <summary>
		/// These callbacks may stay null; GetCopyScreenGpuTime null-checks
		/// m_copyScreenGpuTimeGetterFunc before calling it.
		/// </summary>
		private CopyImageFunc m_copyImageFunc;
		private QueryFocusCompleted m_queryFocusCompleted;
		private GetDoubleValueFunc m_copyScreenGpuTimeGetterFunc;

		/// <summary>
		/// Destruct, ReleaseNative and both Dispose paths all end in Shutdown, so the renderer's
		/// cleanup is whatever Shutdown does.
		/// </summary>
		private void Destruct()
		{
			Shutdown();
		}

		private void ReleaseNative()
		{
			Shutdown();
		}

		public virtual void SetCopyImageFunc(CopyImageFunc func)
		{
			m_copyImageFunc = func;
		}

		public virtual void SetCopyScreenGpuTimeGetterFunc(GetDoubleValueFunc func)
		{
			m_copyScreenGpuTimeGetterFunc = func;
		}

		/// <summary>
		/// Returns 0.0 when no getter is set, so a zero result cannot tell a missing getter from a
		/// getter that measured zero; passing null to SetCopyScreenGpuTimeGetterFunc brings back
		/// that default.
		/// </summary>
		public virtual double GetCopyScreenGpuTime()
		{
			if (m_copyScreenGpuTimeGetterFunc != null)
			{
				return m_copyScreenGpuTimeGetterFunc();
			}

			return 0.0;
		}

		public virtual float StereoBaselineLength
		{
			get
			{
				return 0;
			}
			set
			{
				
			}
		}

		/// <summary>
		/// Reads ViewParameters, lets the delegate change it, then assigns it back so the change
		/// goes through the ViewParameters setter, whatever the getter handed out. A null delegate
		/// throws NullReferenceException before anything is written back.
		/// </summary>
		public virtual void UpdateViewProperty(SetViewParameterPropertyDelegate setPropertyOnViewParameters)
		{
			IViewParameters viewParameters = ViewParameters;
			setPropertyOnViewParameters(viewParameters);
			ViewParameters = viewParameters;
		}

		protected virtual void raise_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Copying the event to a local means a handler removed on another thread between the
			// null check and the call cannot leave a null to invoke; with no subscribers nothing
			// happens.
			PropertyChangedEventHandler handler= this.PropertyChanged;
			handler?.Invoke(sender, e);
		}
        
		public virtual void NotifyPropertyChanged(string propertyName)
		{
			// The sender is always this renderer, and the name is passed through as given.
			raise_PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
        
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool IsFullScreenOn()
		{
			return m_isFullScreenOn;
		}

	    [HandleProcessCorruptedStateExceptions]
	    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	    {
	      if (disposing)
	      {
	        Shutdown();
	      }
	      else
	      {
	        Shutdown();
	      }
	    }

	    public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}

namespace Alsarel.UI
{
	public partial class NGHistogramCollection : IHistogramCollection, IDisposable
	{
		/// <summary>
		/// Owned native block; ReleaseNative sets it to null.
		/// </summary>
		private unsafe NGHistogramCollectionPrivate* m;

		private void Destruct()
		{
			ReleaseNative();
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Disposing goes through Destruct, which itself calls ReleaseNative, so both branches
			// release in the same way.
			if (disposing)
			{
				Destruct();
				return;
			}

			ReleaseNative();
		}

		/// <summary>
		/// The histogram data is destroyed with FreeHistogramData before the storage is deleted. m
		/// is then set to null, so later calls do nothing.
		/// </summary>
		private unsafe void ReleaseNative()
		{
			NGHistogramCollectionPrivate* ptr = m;
			if (ptr != null)
			{
				// The cast treats the start of the private block as the histogram bins that
				// FreeHistogramData releases.
				NativeEntryPoints.FreeHistogramData((NativeLayouts.HistogramBins*)ptr);
				NativeEntryPoints.delete(ptr);
			}
			m = null;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}

namespace NG
{
	[NativeCppClass]
	[StructLayout(LayoutKind.Sequential, Size = 24)]
	public struct HistogramData
	{
		/// <summary>
		/// Only 8 bytes are declared; the StructLayout Size reserves the full 24 bytes the native
		/// layout uses, so the managed struct must keep that size.
		/// </summary>
		private long m_storage;

		/// <summary>
		/// Copies the histogram in source into destination with native code. Both pointers must
		/// refer to valid 24-byte blocks.
		/// </summary>
		public static unsafe void CopyFrom(HistogramData* destination, HistogramData* source)
		{
			NativeEntryPoints.CopyHistogramData((NativeLayouts.HistogramBins*)destination, (NativeLayouts.HistogramBins*)source);
		}

		/// <summary>
		/// Passes the block to FreeHistogramData, the same call NGHistogramCollection makes before
		/// it deletes its storage.
		/// </summary>
		public static unsafe void Destroy(HistogramData* data)
		{
			NativeEntryPoints.FreeHistogramData((NativeLayouts.HistogramBins*)data);
		}
	}
}

namespace Alsarel.UI
{
	public partial class NGHistogram : IHistogram, IDisposable
	{
		private unsafe NGHistogramPrivate* m;

		private void Destruct()
		{
			ReleaseNative();
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				ReleaseNative();
				return;
			}

			ReleaseNative();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}

#pragma warning restore 1591
