/*
 * A named preset that loads into or saves from a list of IDepthFxContainer items at a given recipe
 * version. Results come back as nested error enums, with a separate save error for read-only
 * presets.
 */
using System.Collections.Generic;

namespace Alsarel.UI.Models
{
    public interface IDepthFxPreset
    {
        public enum LoadError
        {
            /// <summary>
            /// None is the first member and so has value zero, which makes a default LoadError mean
            /// no error.
            /// </summary>
            None,
            VersionNotSupported,
            InvalidPresetFile,
        }

        public enum SaveError
        {
            None,
            CannotSaveReadOnlyPreset,
            UnableToSave,
        }

        public enum RenameError
        {
            None,
            FileAlreadyExists,
            RenameFailed,
        }

        RenameError Rename(string name);

        string Name { get; }
        bool ReadOnly { get; }

        LoadError Load(IList<IDepthFxContainer> dfx, int recipeVersion);
        SaveError Save(IList<IDepthFxContainer> dfx, int recipeVersion);
    }
}
