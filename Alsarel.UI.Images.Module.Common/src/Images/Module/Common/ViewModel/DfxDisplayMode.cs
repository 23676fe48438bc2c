namespace Alsarel.UI.Images.Module.Common.ViewModel
{
    /// <summary>
    /// What the picture view shows while a depth effect is edited: chosen from the selection
    /// (Auto), the effect alone (NonComposited), or by the kind of item selected (Custom); the
    /// names are parsed from command parameters.
    /// </summary>
    public enum DfxDisplayMode
    {
        Auto,
        NonComposited,
        Custom
    }

    /// <summary>
    /// The unit in which the picture view shows depth values.
    /// </summary>
    public enum DepthMode
    {
        Mm
    }
}
