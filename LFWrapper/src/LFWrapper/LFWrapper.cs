/*
 * Static calls that forward update cleanup and the interactive update check to NativeEntryPoints,
 * and send error messages to Trace.
 */
using NativeLayouts;
using msclr.interop;

namespace LFWrapper
{
	public class NGSoftwareUpdater
	{
		public static void Shutdown()
		{
			NativeEntryPoints.win_sparkle_cleanup();
		}

		public static void RunUpdateWizard()
		{
			NativeEntryPoints.win_sparkle_check_update_with_ui();
		}
	}

	public class NGLog
	{
		public static void Debug(string message)
		{
		}

		public static void Error(string message)
		{
			System.Diagnostics.Trace.TraceError(message);
		}
	}
}
