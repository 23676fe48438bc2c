/*
 * Lists export targets: raw and stack LFP files, JPEG and stereo images, depth maps, TIFF, movies,
 * GIFs, bundles, diagnostics and calibration data.
 */
namespace Alsarel.UI.Models
{
    public enum UIExportType
    {
        /// <summary>
        /// Members carry explicit values 0 through 24 with no gaps, and changing one changes the
        /// integer every caller sees for that member.
        /// </summary>
        RawLfp = 0,
        CompressedRawLfp = 1,
        StackLfp = 2,
        RefocusedJpeg = 3,
        ExtendedFocusJpeg = 4,
        RedCyanExtendedFocusJpeg = 5,
        Jps3dJpegStereo = 6,
        Mpo3dExtendedFocusJpeg = 7,
        RawLfpWithCameraSerial = 8,
        DepthMap = 9,
        ExplodedTiffStackFolder = 10,
        PackagedStackForUpload = 11,
        StillTiff = 12,
        Bundle = 13,
        LibraryDiagnostics = 14,
        AdjustableWarpStackLfp = 15,
        SideBySideStereoJpeg = 16,
        CalibrationData = 17,
        StillImageGpu = 18,
        XRawLfp = 19,
        AdjustableXRawLfp = 20,
        PNGMovie = 21,
        H264Movie = 22,
        AnimatedGIF = 23,
        Lenticular = 24,
    }

}
