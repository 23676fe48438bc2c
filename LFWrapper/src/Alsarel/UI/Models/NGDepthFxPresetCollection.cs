using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using LFWrapper;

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

        internal const string Extension = ".dfx";

        /// <summary>
        /// The presets that come with the program (read-only), then the user's, each by name.
        /// </summary>
        public static IList<IDepthFxPreset> LoadPresets()
        {
            List<IDepthFxPreset> presets = new List<IDepthFxPreset>();
            foreach (string folder in new[] { NGLoader.SystemPresetsPath, NGLoader.PresetsPath })
            {
                if (folder != null && Directory.Exists(folder))
                {
                    presets.AddRange(Directory.GetFiles(folder, "*" + Extension).OrderBy(file => file)
                        .Select(file => new NGDepthFxPreset(file, folder != NGLoader.PresetsPath)));
                }
            }
            return presets;
        }

        /// <summary>
        /// A new user preset of the containers, named Preset (then Preset 1, Preset 2 ...).
        /// </summary>
        public static IDepthFxPreset AddPreset(IList<IDepthFxContainer> containers, int recipeVersion)
        {
            NGDepthFxPreset preset = new NGDepthFxPreset(UniquePath("Preset"), false);
            preset.Save(containers, recipeVersion);
            return preset;
        }

        public static RemoveError RemovePreset(IDepthFxPreset preset)
        {
            if (preset.ReadOnly)
            {
                return RemoveError.CannotRemoveReadOnlyPreset;
            }
            try
            {
                File.Delete(((NGDepthFxPreset)preset).FilePath);
                return RemoveError.Success;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return RemoveError.RemoveFailed;
            }
        }

        /// <summary>
        /// Adds the presets read from the file to presetsToFill, each kept as a user preset.
        /// </summary>
        public static ImportError ImportPresets(string fileName, IList<IDepthFxPreset> presetsToFill)
        {
            PresetFile file = NGDepthFxPreset.Read(fileName);
            if (file == null)
            {
                return ImportError.InvalidPresetFile;
            }
            if (file.RecipeVersion > NGVersionIDMetadata.LatestVersion())
            {
                return ImportError.VersionNotSupported;
            }
            string path = UniquePath(Path.GetFileNameWithoutExtension(fileName));
            File.Copy(fileName, path);
            presetsToFill.Add(new NGDepthFxPreset(path, false));
            return ImportError.None;
        }

        public static ExportError ExportPreset(IDepthFxPreset preset, string fileName)
        {
            try
            {
                File.Copy(((NGDepthFxPreset)preset).FilePath, fileName, true);
                return ExportError.None;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return ExportError.UnableToSave;
            }
        }

        /// <summary>
        /// A free file name in the user's presets folder: the name, else the name and a number.
        /// </summary>
        static string UniquePath(string name)
        {
            Directory.CreateDirectory(NGLoader.PresetsPath);
            string path = Path.Combine(NGLoader.PresetsPath, name + Extension);
            for (int number = 1; File.Exists(path); number++)
            {
                path = Path.Combine(NGLoader.PresetsPath, name + " " + number + Extension);
            }
            return path;
        }
    }

    /// <summary>
    /// A depth-effect preset: a file (JSON) of containers and the recipe version they were made
    /// for, named by its file name. The presets that come with the program are read-only.
    /// </summary>
    public class NGDepthFxPreset : IDepthFxPreset
    {
        string m_path;
        readonly bool m_readOnly;

        internal NGDepthFxPreset(string path, bool readOnly)
        {
            m_path = path;
            m_readOnly = readOnly;
        }

        internal string FilePath { get { return m_path; } }
        public string Name { get { return Path.GetFileNameWithoutExtension(m_path); } }
        public bool ReadOnly { get { return m_readOnly; } }

        internal static PresetFile Read(string path)
        {
            try
            {
                PresetFile file = LibraryFile.Read<PresetFile>(path);
                return file == null || file.Containers == null ? null : file;
            }
            catch (Exception e) when (e is SerializationException || e is IOException || e is UnauthorizedAccessException)
            {
                return null;
            }
        }

        public IDepthFxPreset.RenameError Rename(string name)
        {
            if (m_readOnly)
            {
                return IDepthFxPreset.RenameError.RenameFailed;
            }
            string path = Path.Combine(Path.GetDirectoryName(m_path), name + NGDepthFxPresetCollection.Extension);
            if (File.Exists(path))
            {
                return IDepthFxPreset.RenameError.FileAlreadyExists;
            }
            try
            {
                File.Move(m_path, path);
                m_path = path;
                return IDepthFxPreset.RenameError.None;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
            {
                return IDepthFxPreset.RenameError.RenameFailed;
            }
        }

        /// <summary>
        /// Adds the preset's containers to dfx; a preset made for a later recipe version than the
        /// one given cannot be read.
        /// </summary>
        public IDepthFxPreset.LoadError Load(IList<IDepthFxContainer> dfx, int recipeVersion)
        {
            PresetFile file = Read(m_path);
            if (file == null)
            {
                return IDepthFxPreset.LoadError.InvalidPresetFile;
            }
            if (file.RecipeVersion > recipeVersion)
            {
                return IDepthFxPreset.LoadError.VersionNotSupported;
            }
            foreach (IDepthFxContainer container in DepthFxContainerRecord.ToContainers(file.Containers))
            {
                dfx.Add(container);
            }
            return IDepthFxPreset.LoadError.None;
        }

        public IDepthFxPreset.SaveError Save(IList<IDepthFxContainer> dfx, int recipeVersion)
        {
            if (m_readOnly)
            {
                return IDepthFxPreset.SaveError.CannotSaveReadOnlyPreset;
            }
            try
            {
                LibraryFile.Write(m_path, new PresetFile { RecipeVersion = recipeVersion, Containers = DepthFxContainerRecord.From(dfx) });
                return IDepthFxPreset.SaveError.None;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return IDepthFxPreset.SaveError.UnableToSave;
            }
        }
    }
}
