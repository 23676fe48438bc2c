using System;
using System.Collections.Generic;

namespace Alsarel.UI.Models
{
    /// <summary>
    /// The depth-effect presets kept as files: loading them, adding one from containers, removing
    /// one, and importing or exporting preset files.
    /// </summary>
    public static class NGDepthFxPresetCollection
    {
        public enum ImportError
        {
            None,
            VersionNotSupported,
            InvalidPresetFile
        }

        public enum ExportError
        {
            None,
            UnableToSave
        }

        public enum RemoveError
        {
            Success,
            CannotRemoveReadOnlyPreset,
            RemoveFailed
        }

        public static IList<IDepthFxPreset> LoadPresets()
        {
            throw new NotImplementedException();
        }

        public static IDepthFxPreset AddPreset(IList<IDepthFxContainer> containers, int recipeVersion)
        {
            throw new NotImplementedException();
        }

        public static RemoveError RemovePreset(IDepthFxPreset preset)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Adds the presets read from the file to presetsToFill.
        /// </summary>
        public static ImportError ImportPresets(string fileName, IList<IDepthFxPreset> presetsToFill)
        {
            throw new NotImplementedException();
        }

        public static ExportError ExportPreset(IDepthFxPreset preset, string fileName)
        {
            throw new NotImplementedException();
        }
    }
}
