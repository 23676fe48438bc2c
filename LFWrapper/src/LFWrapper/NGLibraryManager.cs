using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Alsarel.UI.Models;

namespace LFWrapper
{
    /// <summary>
    /// The libraries open in the engine, by path. A folder is a library when it holds
    /// library.json; an empty folder (or one that does not exist yet) can become one.
    /// </summary>
    public class NGLibraryManager : NativeModelBase, ILibraryManager
    {
        readonly NGApp m_app;
        readonly string m_id = NGLibrary2.NewId();
        readonly ObservableNativeCollection<ILibrary> m_libraries = new ObservableNativeCollection<ILibrary>();
        readonly List<string> m_serverEndpoints = new List<string> { "production" };

        internal NGLibraryManager(NGApp app)
        {
            m_app = app;
            RegisterObservableCollection("Libraries", m_libraries);
            m_libraries.CollectionChanged += (sender, e) => this.Raise("LibraryCount");
        }

        public virtual string Id { get { return m_id; } }
        public virtual int LibraryCount { get { return m_libraries.Count; } }
        public virtual IObservableNativeCollection<ILibrary> Libraries { get { return m_libraries; } }

        /// <summary>
        /// The names of the web service endpoints the engine knows.
        /// </summary>
        public virtual IList<string> ServerEndpointList { get { return m_serverEndpoints; } }

        public virtual IEnumerator<ILibrary> GetLibrariesEnumerator()
        {
            return m_libraries.GetEnumerator();
        }

        static string FullPath(string path)
        {
            return System.IO.Path.GetFullPath(path).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
        }

        public virtual ILibrary GetLibrary(string path)
        {
            string fullPath = FullPath(path);
            return m_libraries.FirstOrDefault(library => string.Equals(FullPath(library.Path), fullPath, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The web service account of the endpoint; null for an endpoint the engine does not know.
        /// </summary>
        public virtual IServerLibrary GetServerLibrary(string endpointName)
        {
            return m_serverEndpoints.Contains(endpointName) ? new NGServerLibrary(endpointName) : null;
        }

        public virtual void AddLibrary(ILibrary item)
        {
            if (item != null && !m_libraries.Contains(item))
            {
                m_libraries.Add(item);
            }
        }

        public virtual bool RemoveLibrary(string path)
        {
            ILibrary library = GetLibrary(path);
            return library != null && m_libraries.Remove(library);
        }

        /// <summary>
        /// Opens the library at path (the open one, if it is open). An empty folder becomes a new
        /// library. Throws when the folder does not exist, holds other files but no library, or
        /// holds a library this engine cannot read; an unreadable library.json with a readable
        /// backup is restored from the backup.
        /// </summary>
        public virtual ILibrary LoadExistingLibrary(string path)
        {
            ILibrary open = GetLibrary(path);
            if (open != null)
            {
                return open;
            }
            if (!Directory.Exists(path))
            {
                throw new DirectoryNotFoundException("No library at " + path);
            }
            LibraryFile file;
            switch (GetVersionState(path))
            {
                case NGVersionCompatibility.kLibCompatible:
                case NGVersionCompatibility.kLibInvalidLibrary:
                    file = File.Exists(LibraryFile.PathIn(path)) ? LibraryFile.Read<LibraryFile>(LibraryFile.PathIn(path)) : new LibraryFile { Id = NGLibrary2.NewId() };
                    break;
                case NGVersionCompatibility.kLibRecoverable:
                    file = LibraryFile.Read<LibraryFile>(NewestReadableBackup(path));
                    break;
                case NGVersionCompatibility.kLibSoftwareUpdateRequired:
                    throw new InvalidDataException(path + " holds a library of a newer version");
                case NGVersionCompatibility.kLibNotALibrary:
                    throw new InvalidDataException(path + " is not a library");
                default:
                    throw new InvalidDataException("The library at " + path + " cannot be read");
            }
            return Open(path, file);
        }

        /// <summary>
        /// Makes a new, empty library at path (creating the folder); throws where a library is.
        /// </summary>
        public virtual ILibrary CreateNewLibrary(string path)
        {
            if (LibraryExists(path))
            {
                throw new IOException("A library already exists at " + path);
            }
            Directory.CreateDirectory(path);
            return Open(path, new LibraryFile { Id = NGLibrary2.NewId() });
        }

        ILibrary Open(string path, LibraryFile file)
        {
            file.Version = LibraryFile.CurrentVersion;
            NGLibrary library = new NGLibrary(path, file, true, System.IO.Path.Combine(path, NGLibrary2.PicturesFolder));
            library.Save();
            m_libraries.Add(library);
            return library;
        }

        /// <summary>
        /// The pictures of the old library's folder (and its subfolders) are imported into the
        /// destination library, as one operation.
        /// </summary>
        public virtual IOperationStatus MigrateGlycerineDataToLibrary(ILibrary destinationLibrary, string glycerineLibraryPath)
        {
            string[] files = Directory.GetFiles(glycerineLibraryPath, "*", SearchOption.AllDirectories).Where(NGLibrary2.IsPictureFile).ToArray();
            return NGLoader.Import(files, destinationLibrary, null, NGOperationDescriptionType._GlycerineLibraryMigration, glycerineLibraryPath);
        }

        public virtual bool LibraryExists(string libraryPath)
        {
            return !string.IsNullOrWhiteSpace(libraryPath) && File.Exists(LibraryFile.PathIn(libraryPath));
        }

        /// <summary>
        /// kLibCompatible for a library of this version and for a folder that is empty or not there
        /// (a library can be made there); kLibInvalidLibrary for an older library (it is upgraded
        /// when opened) and an old library (IsGlycerineLibrary: it is converted with the user's
        /// permission); kLibSoftwareUpdateRequired for a newer one; kLibNotALibrary for a folder of
        /// other files or loose pictures; kLibRecoverable when library.json cannot be read but a
        /// backup can; kLibCorrupt when neither can.
        /// </summary>
        public virtual NGVersionCompatibility GetVersionState(string libraryPath)
        {
            if (!LibraryExists(libraryPath))
            {
                return !Directory.Exists(libraryPath) || !Directory.EnumerateFileSystemEntries(libraryPath).Any() ? NGVersionCompatibility.kLibCompatible
                    : IsGlycerineLibrary(libraryPath) ? NGVersionCompatibility.kLibInvalidLibrary : NGVersionCompatibility.kLibNotALibrary;
            }
            int version = GetDatabaseVersion(libraryPath);
            if (version == 0)
            {
                return NewestReadableBackup(libraryPath) != null ? NGVersionCompatibility.kLibRecoverable : NGVersionCompatibility.kLibCorrupt;
            }
            if (version > LibraryFile.CurrentVersion)
            {
                return NGVersionCompatibility.kLibSoftwareUpdateRequired;
            }
            return version < LibraryFile.CurrentVersion ? NGVersionCompatibility.kLibInvalidLibrary : NGVersionCompatibility.kLibCompatible;
        }

        /// <summary>
        /// The version library.json records; 0 when there is none or it cannot be read.
        /// </summary>
        public virtual int GetDatabaseVersion(string libraryPath)
        {
            return ReadVersion(LibraryFile.PathIn(libraryPath));
        }

        static int ReadVersion(string file)
        {
            try
            {
                return File.Exists(file) ? LibraryFile.Read<LibraryFile>(file).Version : 0;
            }
            catch (Exception e) when (e is SerializationException || e is IOException)
            {
                return 0;
            }
        }

        static string NewestReadableBackup(string libraryPath)
        {
            string backups = System.IO.Path.Combine(libraryPath, NGLibrary2.BackupsFolder);
            if (!Directory.Exists(backups))
            {
                return null;
            }
            return Directory.GetFiles(backups, "*.json").OrderByDescending(file => file).FirstOrDefault(file => ReadVersion(file) > 0);
        }

        /// <summary>
        /// A folder that is no library of this engine but holds the earlier program's catalogue
        /// file is an old library; a folder of loose pictures is not.
        /// </summary>
        public virtual bool IsGlycerineLibrary(string libraryPath)
        {
            return !LibraryExists(libraryPath) && File.Exists(System.IO.Path.Combine(libraryPath, LibraryFile.OldLibraryFileName));
        }
    }
}
