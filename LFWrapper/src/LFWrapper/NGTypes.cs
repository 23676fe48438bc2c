using System;

namespace LFWrapper
{
    /// <summary>
    /// The program's version and build id, handed to the engine when it starts.
    /// </summary>
    public class AlsarelVersion
    {
        public Version m_version = new Version(0, 0);
        public string m_buildId = string.Empty;
    }

    public enum NGBuildType
    {
        NGBUILDTYPE_DEV
    }

    /// <summary>
    /// User actions counted by the UserInteraction analytics event.
    /// </summary>
    public enum NGUserInteraction : uint
    {
        ImportDepthInit
    }
}
