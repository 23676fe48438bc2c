// Stands in for the native entry points of the engine that the wrapper calls: operator new and
// delete, the model record destructors, the NitroCore settings, the Photoshop check, histogram data
// copy and release, the white-balance check, the release of marshalled buffers and the WinSparkle
// updater calls (the check compares the program's version with the one the update feed on this
// machine offers). Native memory is taken from the process heap here and given back here.
using System;
using System.Configuration;
using System.IO;
using System.Runtime.InteropServices;
using Alsarel.UI.Models;
using Microsoft.Win32;

internal unsafe partial class NativeEntryPoints
{
    /// <summary>
    /// Allocates a zero-filled block that delete releases.
    /// </summary>
    internal static void* @new(ulong size)
    {
        IntPtr memory = Marshal.AllocHGlobal((IntPtr)(long)size);
        byte* bytes = (byte*)memory;
        for (ulong i = 0; i < size; i++)
        {
            bytes[i] = 0;
        }
        return (void*)memory;
    }

    internal static void delete(void* memory)
    {
        if (memory != null)
        {
            Marshal.FreeHGlobal((IntPtr)memory);
        }
    }

    /// <summary>
    /// Releases a buffer that marshalling allocated.
    /// </summary>
    internal static void FreeMarshalledBuffer(void* memory)
    {
        delete(memory);
    }

    // The model records hold nothing of their own to release before delete frees them.
    internal static void DestroyModelRecord(boost.SceneBase* record) { }
    internal static void DestroyWrapperRecord(boost.ImageBase* record) { }
    internal static void DestroyLibraryRecord(boost.CameraBase* record) { }
    internal static void DestroyPictureRecord(boost.LensBase* record) { }
    internal static void DestroyOperationRecord(boost.SensorBase* record) { }
    internal static void DestroySessionRecord(boost.FrameBase* record) { }
    internal static void DestroyRequestRecord(boost.StreamBase* record) { }

    static NitroCoreConfig* s_nitroCoreConfig;

    /// <summary>
    /// The NitroCore settings of the process, created on first use and kept until it exits.
    /// </summary>
    internal static NitroCoreConfig* GetNitroCoreConfig()
    {
        if (s_nitroCoreConfig == null)
        {
            s_nitroCoreConfig = (NitroCoreConfig*)@new((ulong)sizeof(NitroCoreConfig));
        }
        return s_nitroCoreConfig;
    }

    internal static void SetAutoProcess(NitroCoreConfig* config, bool value) { config->autoProcess = value; }
    internal static bool GetAutoProcess(NitroCoreConfig* config) { return config->autoProcess; }
    internal static void SetAutoCheckForFirmwareUpdates(NitroCoreConfig* config, bool value) { config->autoCheckForFirmwareUpdates = value; }
    internal static bool GetAutoCheckForFirmwareUpdates(NitroCoreConfig* config) { return config->autoCheckForFirmwareUpdates; }
    internal static void SetFixupBadLfpsOnUpload(NitroCoreConfig* config, bool value) { config->fixupBadLfpsOnUpload = value; }
    internal static bool GetFixupBadLfpsOnUpload(NitroCoreConfig* config) { return config->fixupBadLfpsOnUpload; }

    /// <summary>
    /// Photoshop can take pictures only where it is installed.
    /// </summary>
    internal static bool IsPhotoshopInstalled()
    {
        try
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Adobe\Photoshop"))
            {
                return key != null;
            }
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Frees the bins that histogram data owns.
    /// </summary>
    internal static void FreeHistogramData(NativeLayouts.HistogramBins* data)
    {
        if (data->bins != null)
        {
            delete(data->bins);
            data->bins = null;
        }
        data->count = 0;
    }

    /// <summary>
    /// Makes destination an independent copy of source.
    /// </summary>
    internal static void CopyHistogramData(NativeLayouts.HistogramBins* destination, NativeLayouts.HistogramBins* source)
    {
        FreeHistogramData(destination);
        if (source->bins != null)
        {
            destination->bins = (int*)@new((ulong)source->count * sizeof(int));
            for (int i = 0; i < source->count; i++)
            {
                destination->bins[i] = source->bins[i];
            }
        }
        destination->count = source->count;
    }

    internal static bool IsWhiteBalanceInfoValid(NG.WhiteBalanceInfo* info)
    {
        return info != null && info->valid;
    }

    internal static void win_sparkle_cleanup()
    {
    }

    /// <summary>
    /// The updater's check with its window: compares the running program's version with the one
    /// the update feed offers (the file App.config's "UpdateFeed" names, relative to the program's
    /// folder, holding a version) and says what it found, in a window where a user can see it. A
    /// newer version is also posted as the engine's SoftwareUpdateAvailable notification.
    /// </summary>
    internal static void win_sparkle_check_update_with_ui()
    {
        System.Reflection.AssemblyName program = (System.Reflection.Assembly.GetEntryAssembly() ?? typeof(NativeEntryPoints).Assembly).GetName();
        string feed = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["UpdateFeed"] ?? string.Empty);
        Version offered = File.Exists(feed) ? new Version(File.ReadAllText(feed).Trim()) : null;
        string message = string.Format("{0} {1} is up to date: no update is available.", program.Name, program.Version);
        if (offered == null)
        {
            message = string.Format("No update information: the update feed {0} was not found.", feed);
        }
        else if (offered > program.Version)
        {
            message = string.Format("{0} {1} is available: you have {2}.", program.Name, offered, program.Version);
            LFWrapper.NGLoader.Notify(NGNotificationTypeId.SoftwareUpdateAvailable, NGNotificationDataKey.WebUrl, feed);
        }
        if (Environment.UserInteractive)
        {
            System.Windows.Forms.MessageBox.Show(message, program.Name);
        }
    }
}
