namespace Alsarel.UI.Common
{
    /// <summary>
    /// Where pictures are shared; the names are parsed from command parameters.
    /// </summary>
    public enum ShareType
    {
        Unknown,
        Email,
        ShareAlsarel,
        ShareFacebook,
        Share500Px
    }

    /// <summary>
    /// The colouring of the depth map in the depth editor; the names are parsed from command
    /// parameters.
    /// </summary>
    public enum DepthViewMode
    {
        GrayScale,
        RedScale,
        BlueScale,
        BlueRedScale
    }

    /// <summary>
    /// The brush of the depth editor; the names are parsed from command parameters.
    /// </summary>
    public enum DepthBrush
    {
        Default,
        Paint,
        Blur,
        Revert,
        Pencil,
        Brush,
        Marker
    }

    /// <summary>
    /// How a filter container is blended; stored by name in the container's colorCombineMode.
    /// </summary>
    public enum BlendMode
    {
        on,
        sum,
        screen,
        colorDodge,
        product,
        linearBurn,
        colorBurn,
        overlay,
        hardLight,
        linearLight,
        vividLight
    }

    public enum CombineMode
    {
        off,
        on,
        sum,
        diff,
        product,
        max,
        min
    }

    public enum FilterMaskType
    {
        Depth,
        Shape2D,
        Shape3D
    }

    public enum FilterEffectType
    {
        Exposure,
        Saturation,
        Color,
        Contrast,
        Hue,
        Colorize,
        ImageInsert
    }

    /// <summary>
    /// The channel an effect reads; stored as its number in the filter's channel property.
    /// </summary>
    public enum InputChannelOption
    {
        Luminance,
        Red,
        Green,
        Blue
    }

    /// <summary>
    /// The answer to an export whose files already exist; the names are parsed from command
    /// parameters.
    /// </summary>
    public enum ExportWarningOption
    {
        NoSelection,
        OverwriteExistingFiles,
        RenameWithSuffix,
        CancelExport
    }

    /// <summary>
    /// The answer to editing read-only pictures: edit them as they are, edit copies of them, or
    /// give up the edit.
    /// </summary>
    public enum EditCopyOption
    {
        Copy,
        CopyWithEdit,
        Cancel
    }

    /// <summary>
    /// Whether an upload stays within the service's limit, stops at it or goes beyond it.
    /// </summary>
    public enum UploadLimitMode
    {
        none,
        stop,
        exceed
    }
}
