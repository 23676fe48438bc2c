// Stands in for the native layouts that the wrapper only holds pointers to: the model records of
// the Native*Base classes, the boost and container types their pointers are cast to, the private
// blocks of the histogram, renderer, flash and export wrappers, the white-balance info with its
// light-source presets, the NitroCore settings block, and the Direct3D, DXGI and surface-queue
// interfaces of SurfaceSwapper.

namespace LFWrapper
{
    internal struct NativeModelRecord { }
    internal struct NativeWrapperRecord { }
    internal struct NativeSessionRecord { }
    internal struct NativeLibraryRecord { }
    internal struct NativeRequestRecord { }
    internal struct NativeOperationRecord { }
    internal struct NativeStatusRecord { }
    internal struct NativePictureEnumeratorRecord { }
    internal struct NativePictureRecord { }
}

namespace boost
{
    internal struct SceneBase { }
    internal struct ImageBase { }
    internal struct CameraBase { }
    internal struct LensBase { }
    internal struct SensorBase { }
    internal struct FrameBase { }
    internal struct StreamBase { }
}

namespace NativeLayouts
{
    /// <summary>
    /// Histogram data: count bins, owned by the block that holds it.
    /// </summary>
    internal unsafe struct HistogramBins
    {
        public int* bins;
        public int count;
    }

    internal struct SurfaceMap { }
    internal struct SurfaceResourceMap { }
    internal struct TimerMap { }
}

namespace NG
{
    internal unsafe struct WhiteBalanceInfo
    {
        public int temperature;
        public int tint;
        public bool valid;

        /// <summary>
        /// The preset temperature (kelvin) and tint of a light source; the other modes have none.
        /// </summary>
        internal static WhiteBalanceInfo* FromMode(Alsarel.UI.Models.NGWhiteBalanceMode mode)
        {
            WhiteBalanceInfo* info = (WhiteBalanceInfo*)NativeEntryPoints.@new((ulong)sizeof(WhiteBalanceInfo));
            switch (mode)
            {
                case Alsarel.UI.Models.NGWhiteBalanceMode.Daylight: info->temperature = 5500; info->tint = 10; break;
                case Alsarel.UI.Models.NGWhiteBalanceMode.Cloudy: info->temperature = 6500; info->tint = 10; break;
                case Alsarel.UI.Models.NGWhiteBalanceMode.Shade: info->temperature = 7500; info->tint = 10; break;
                case Alsarel.UI.Models.NGWhiteBalanceMode.Tungsten: info->temperature = 2850; info->tint = 0; break;
                case Alsarel.UI.Models.NGWhiteBalanceMode.Fluorescent: info->temperature = 3800; info->tint = 21; break;
                case Alsarel.UI.Models.NGWhiteBalanceMode.Flash: info->temperature = 5500; info->tint = 0; break;
                default: return info;
            }
            info->valid = true;
            return info;
        }
    }
}

internal struct NitroCoreConfig
{
    public bool autoProcess;
    public bool autoCheckForFirmwareUpdates;
    public bool fixupBadLfpsOnUpload;
}

internal struct NGHistogramPrivate
{
    public NativeLayouts.HistogramBins data;
}

internal struct NGHistogramCollectionPrivate
{
    public NativeLayouts.HistogramBins data;
}

internal struct NitroRendererPrivate { }

internal struct NGLfpFlashMetadataPrivate
{
    public int mode;
    public int curtainTriggerSync;
}

internal struct NGExportMovieParametersPrivate
{
    public int compression;
    public int fileType;
    public float fps;
    public int outputSize;
    public int renderQuality;
    public int stereoMode;
}

internal struct NGExportLenticularAssetsParametersPrivate
{
    public bool antiAlias;
    public int numberOfImages;
}

internal struct HWND__ { }
internal struct IDirect3D9Ex { }
internal struct IDirect3DDevice9Ex { }
internal struct IDirect3DTexture9 { }
internal struct IDXGIDevice { }
internal struct IDXGIAdapter { }
internal struct ID3D11Device { }
internal struct ID3D11DeviceContext { }
internal struct ID3D11Texture2D { }
internal struct ID3D11Query { }
internal struct ISurfaceQueue { }
internal struct ISurfaceProducer { }
internal struct ISurfaceConsumer { }
