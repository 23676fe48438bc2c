/*
 * Declares value types whose total byte size is fixed by StructLayout rather than by their fields,
 * plus an enum of numbered view parameter properties. Each struct has one private field at offset
 * zero; the rest of its bytes up to the declared Size are unnamed, so managed code cannot reach
 * them and only native code that receives a pointer gives them meaning. Only ViewParameters has
 * behavior, and its Copy method passes its two pointers straight to
 * NativeModule.CopyViewParameters.
 */
namespace BelsaTia
{
    /// <summary>
    /// The block is 176 bytes: nativeData covers the first 8 and the other 168 exist only through
    /// the declared Size.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 176)]
    [System.Runtime.CompilerServices.NativeCppClass]
    [Microsoft.VisualC.DebugInfoInPDB]
    [Microsoft.VisualC.MiscellaneousBits(65)]
    internal struct ViewParameters
    {
        // Fields
        private long nativeData;

        // Methods
        [System.Runtime.CompilerServices.SpecialName]
        public static unsafe void Copy(ViewParameters* a, ViewParameters* b)
        {
            // Both pointers are passed on unchanged with no null check, so each must point to a
            // live 176-byte ViewParameters. Which pointer is read and which is written is decided
            // inside NativeModule.CopyViewParameters, not here.
            NativeModule.CopyViewParameters(a, b);
        }
    }
}
namespace Alsarel.UI.Models
{
    /// <summary>
    /// The values run without gaps from 0 to 33, one per member for 34 members, so each value names
    /// exactly one property. A new member needs an unused value, and the next free one is 34.
    /// </summary>
    public enum NGViewParameterProperty : int
    {
        /// <summary>
        /// Declaration order does not set the values: orientation is listed first but equals 1, and
        /// the rest fall from 33 down to 0.
        /// </summary>
        orientation = 1,
        /// <summary>
        /// Hex and decimal literals are mixed, so compare values and not spellings: zoom 0x21 is 33
        /// and the highest, panY 0x20 is 32 and panX 0x1f is 31, while vibrance is written as 30.
        /// </summary>
        zoom = 0x21,
        panY = 0x20,
        panX = 0x1f,
        vibrance = 30,
        saturation = 0x1d,
        contrast = 0x1c,
        sharpenRadius = 0x1b,
        sharpness = 0x1a,
        chromaNoiseReduction = 0x19,
        luminanceNoiseReduction = 0x18,
        shadows = 0x17,
        highlights = 0x16,
        whites = 0x15,
        blacks = 20,
        tint = 19,
        temperature = 0x12,
        exposure = 0x11,
        stereoAngle = 0x10,
        stereoBaseline = 15,
        stereoPivot = 14,
        pivot = 13,
        perspectiveV = 12,
        perspectiveU = 11,
        aperture = 10,
        tiltAngle = 9,
        tiltRotation = 8,
        focus = 7,
        cropRight = 6,
        cropBottom = 5,
        cropLeft = 4,
        cropTop = 3,
        cropAng = 2,
        /// <summary>
        /// Zero is the enum's default, so a field or default(NGViewParameterProperty) that is never
        /// assigned reads as whiteBalanceMode.
        /// </summary>
        whiteBalanceMode = 0
    }
}
namespace BelsaTia
{
    /// <summary>
    /// Size 8 matches the single long field, so this struct has no unnamed trailing bytes.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
    [Microsoft.VisualC.MiscellaneousBits(0x40)]
    [System.Runtime.CompilerServices.NativeCppClass]
    [Microsoft.VisualC.DebugInfoInPDB]
    internal struct ImportableCamera
    {
        // Fields
        private long nativeData;
    }

    /// <summary>
    /// 0x3e0 is 992 bytes; nativeData holds the first 8 and the remaining 984 are unnamed.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 0x3e0)]
    [System.Runtime.CompilerServices.UnsafeValueType]
    [Microsoft.VisualC.DebugInfoInPDB]
    [Microsoft.VisualC.MiscellaneousBits(0x40)]
    [System.Runtime.CompilerServices.NativeCppClass]
    internal struct ParallelAggregateOperation
    {
        // Fields
        private long nativeData;
    }
    /// <summary>
    /// 0x10 is 16 bytes, but nativeData is a single 8-byte double, so the second 8 bytes can't be
    /// reached from managed code.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 0x10)]
    [System.Runtime.CompilerServices.NativeCppClass]
    [Microsoft.VisualC.DebugInfoInPDB]
    [Microsoft.VisualC.MiscellaneousBits(0x40)]
    internal struct Point
    {
        // Fields
        private double nativeData;
    }

    /// <summary>
    /// 0x398 is 920 bytes, the same Size declared for ServerContentProviderCopyPicturesOperation.
    /// </summary>
    [Microsoft.VisualC.MiscellaneousBits(0x40)]
    [System.Runtime.CompilerServices.NativeCppClass]
    [System.Runtime.CompilerServices.UnsafeValueType]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 0x398)]
    [Microsoft.VisualC.DebugInfoInPDB]
    internal struct SerialAggregateOperation
    {
        // Fields
        private long nativeData;
    }

    /// <summary>
    /// 0x360 is 864 bytes, the smallest of the operation structs here.
    /// </summary>
    [System.Runtime.CompilerServices.UnsafeValueType]
    [Microsoft.VisualC.DebugInfoInPDB]
    [Microsoft.VisualC.MiscellaneousBits(0x40)]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 0x360)]
    [System.Runtime.CompilerServices.NativeCppClass]
    internal struct ServerContentProviderCleanupUploadOperation
    {
        // Fields
        private long nativeData;
    }
    /// <summary>
    /// 0x398 is 920 bytes; only the leading 8 are exposed as nativeData.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 0x398)]
    [System.Runtime.CompilerServices.NativeCppClass]
    [System.Runtime.CompilerServices.UnsafeValueType]
    [Microsoft.VisualC.MiscellaneousBits(0x40)]
    [Microsoft.VisualC.DebugInfoInPDB]
    internal struct ServerContentProviderCopyPicturesOperation
    {
        // Fields
        private long nativeData;
    }

    /// <summary>
    /// 0x378 is 888 bytes, of which nativeData covers the first 8.
    /// </summary>
    [Microsoft.VisualC.DebugInfoInPDB]
    [System.Runtime.CompilerServices.UnsafeValueType]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 0x378)]
    [Microsoft.VisualC.MiscellaneousBits(0x40)]
    [System.Runtime.CompilerServices.NativeCppClass]
    internal struct ServerContentProviderCreateStoryOperation
    {
        // Fields
        private long nativeData;
    }

    /// <summary>
    /// 0x3d0 is 976 bytes, leaving 968 unnamed after nativeData.
    /// </summary>
    [Microsoft.VisualC.MiscellaneousBits(0x40)]
    [Microsoft.VisualC.DebugInfoInPDB]
    [System.Runtime.CompilerServices.NativeCppClass]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 0x3d0)]
    [System.Runtime.CompilerServices.UnsafeValueType]
    internal struct ServerContentProviderGenAccPicturesOperation
    {
        // Fields
        private long nativeData;
    }

    /// <summary>
    /// 0x380 is 896 bytes, the same Size as ServerContentProviderUploadPictureOperation.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 0x380)]
    [System.Runtime.CompilerServices.NativeCppClass]
    [System.Runtime.CompilerServices.UnsafeValueType]
    [Microsoft.VisualC.MiscellaneousBits(0x40)]
    [Microsoft.VisualC.DebugInfoInPDB]
    internal struct ServerContentProviderGetPictureUploadIdOperation
    {
        // Fields
        private long nativeData;
    }

    /// <summary>
    /// 0x390 is 912 bytes, 8 of them exposed through nativeData.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 0x390)]
    [Microsoft.VisualC.DebugInfoInPDB]
    [Microsoft.VisualC.MiscellaneousBits(0x40)]
    [System.Runtime.CompilerServices.NativeCppClass]
    [System.Runtime.CompilerServices.UnsafeValueType]
    internal struct ServerContentProviderProcessPictureOperation
    {
        // Fields
        private long nativeData;
    }

    /// <summary>
    /// 0x448 is 1096 bytes, 184 more than ServerContentProviderProcessPictureOperation's 912.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 0x448)]
    [System.Runtime.CompilerServices.UnsafeValueType]
    [Microsoft.VisualC.MiscellaneousBits(0x40)]
    [Microsoft.VisualC.DebugInfoInPDB]
    [System.Runtime.CompilerServices.NativeCppClass]
    internal struct ServerContentProviderProcessPicturesBatchOperation
    {
        // Fields
        private long nativeData;
    }

    /// <summary>
    /// 0x380 is 896 bytes; nativeData holds the first 8.
    /// </summary>
    [Microsoft.VisualC.DebugInfoInPDB]
    [System.Runtime.CompilerServices.NativeCppClass]
    [Microsoft.VisualC.MiscellaneousBits(0x40)]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 0x380)]
    [System.Runtime.CompilerServices.UnsafeValueType]
    internal struct ServerContentProviderUploadPictureOperation
    {
        // Fields
        private long nativeData;
    }

    /// <summary>
    /// 0x568 is 1384 bytes, the largest block declared here and 488 more than
    /// ServerContentProviderUploadPictureOperation's 896.
    /// </summary>
    [System.Runtime.CompilerServices.UnsafeValueType]
    [System.Runtime.CompilerServices.NativeCppClass]
    [Microsoft.VisualC.DebugInfoInPDB]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 0x568)]
    [Microsoft.VisualC.MiscellaneousBits(0x40)]
    internal struct ServerContentProviderUploadPicturesBatchOperation
    {
        // Fields
        private long nativeData;
    }
}
namespace NG
{
    /// <summary>
    /// As with ImportableCamera, Size 8 equals the single long field, so the whole block is
    /// reachable as nativeData.
    /// </summary>
    [Microsoft.VisualC.MiscellaneousBits(0x40)]
    [Microsoft.VisualC.DebugInfoInPDB]
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8)]
    [System.Runtime.CompilerServices.NativeCppClass]
    internal struct AngleRenderer
    {
        // Fields
        private long nativeData;
    }
}
