/*
 * Enums for export formats and movie encoding options. Members without explicit values are
 * numbered from zero in declaration order, so inserting or reordering members changes the integer
 * each one carries.
 */
namespace LFWrapper
{
    public enum NGExportType
    {
        RawLfp,
        CompressedRawLfp,
        StackLfp,
        RefocusedJpeg,
        ExtendedFocusJpeg,
        RedCyanExtendedFocusJpeg,
        Jps3dJpegStereo,
        Mpo3dExtendedFocusJpeg,
        RawLfpWithCameraSerial,
        DepthMap,
        ExplodedTiffStackFolder,
        PackagedStackForUpload,
        StillTiff,
        Bundle,
        LibraryDiagnostics,
        AdjustableWarpStackLfp,
        SideBySideStereoJpeg,
        CalibrationData,
        StillImageGpu,
        XRawLfp,
        AdjustableXRawLfp,
        PNGMovie,
        H264Movie,
    };
    public enum NGMovieCompression
    {
        H264Quality,
        H264Balanced,
        H264Size,
        PNGSeries,
    };
    public enum NGMovieOutputSize
    {
        /// <summary>
        /// By declaration order X1080 is 0 and X720 is 1.
        /// </summary>
        X1080,
        X720,
    };
    public enum NGMovieRenderQuality
    {
        Fast,
        Best
    };
}
