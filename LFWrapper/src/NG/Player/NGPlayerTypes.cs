namespace NG.Player
{
    public enum NGStereoMode
    {
        kOff,
        kAnaglyph,
        kSXS
    }

    public enum NGDepthMapMode
    {
        DepthMapOff,
        DepthMapAsGuides
    }

    public enum NGPlayerMode
    {
        kNormal,
        kAnimation
    }

    public enum NGPlayerQuality
    {
        NGQualityPreview,
        High
    }

    public enum NGPlayerRegionOfInterestMode
    {
        Off,
        NGPlayerRegionOfInterestModeAuto
    }

    /// <summary>
    /// What the player shows while a depth effect is edited: the colour or the depth of the
    /// effect alone, without the rest composited over it.
    /// </summary>
    public enum NGPlayerDepthFxOutputMode
    {
        kNonCompositedColor,
        kNonCompositedDepth
    }

    public enum NGAutoTiltMode
    {
        OffAddPerspective
    }

    public delegate void CopyImageFunc();
    public delegate void QueryFocusCompleted();
    public delegate double GetDoubleValueFunc();
}
