namespace Alsarel.UI.Common
{
    /// <summary>
    /// The mode of the picture view. Normal is the resting mode that going back returns to.
    /// </summary>
    public enum PictureMode
    {
        Normal,
        Interactive,
        AlbumMode,
        Crop,
        ColorPicker,
        ZoomPicker,
        DepthMapEditor,
        DepthFX,
        EditAnimation,
        FilterZdPicture,
        FullScreen,
        Video,
        VirtualCamera
    }

    /// <summary>
    /// What a depth pick sets; the names are parsed from command parameters.
    /// </summary>
    public enum PickerMode
    {
        None,
        Start,
        End,
        NearMode,
        FarMode,
        Brush
    }
}
