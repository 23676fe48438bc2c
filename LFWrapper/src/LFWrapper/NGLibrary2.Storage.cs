using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Alsarel.UI.Models;

namespace LFWrapper
{
    /// <summary>
    /// A library is a folder: library.json holds its pictures and albums, and Pictures/id holds
    /// each picture's file (copied in at import), preview, thumbnail and depth map. Every change is
    /// written to library.json at once. A library made by ForFolder shows the picture files of a
    /// folder where they are and writes nothing there.
    /// </summary>
    public abstract partial class NGLibrary2
    {
        internal const string PicturesFolder = "Pictures";
        internal const string BackupsFolder = "Backups";
        internal const int PreviewSize = 1024;
        static readonly string[] s_imageExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".tif", ".tiff" };

        /// <summary>
        /// Guards the records; nothing that raises an event runs while it is held.
        /// </summary>
        internal readonly object m_sync = new object();
        readonly LibraryFile m_file;
        readonly bool m_persistent;
        readonly string m_picturesRoot;
        readonly ObservableNativeCollection<IAlbum> m_albumList;
        readonly List<NGPicture> m_pictures = new List<NGPicture>();
        readonly Dictionary<string, NGPicture> m_pictureIndex = new Dictionary<string, NGPicture>();
        readonly List<WeakReference> m_lists = new List<WeakReference>();
        readonly Dictionary<NGPictureListFilter, NGFilteredPictureList> m_specialAlbums = new Dictionary<NGPictureListFilter, NGFilteredPictureList>();

        internal NGLibrary2(string path, LibraryFile file, bool persistent, string picturesRoot)
        {
            Id = file.Id;
            Path = path;
            m_file = file;
            m_persistent = persistent;
            m_picturesRoot = picturesRoot;
            foreach (PictureRecord record in file.Pictures ?? new List<PictureRecord>())
            {
                NGPicture picture = new NGPicture(this, record);
                m_pictures.Add(picture);
                m_pictureIndex[record.Id] = picture;
            }
            List<IAlbum> albums = new List<IAlbum>();
            foreach (AlbumRecord record in file.Albums ?? new List<AlbumRecord>())
            {
                albums.Add(new NGAlbum(this, record));
            }
            m_albums = m_albumList = new ObservableNativeCollection<IAlbum>(albums);
            RegisterObservableCollection("Albums", m_albumList);
            m_albumList.CollectionChanged += (sender, e) => this.Raise("AlbumCount");
        }

        internal static bool IsPictureFile(string path)
        {
            return NGPicture.IsLightFieldFile(path) || Array.IndexOf(s_imageExtensions, System.IO.Path.GetExtension(path).ToLowerInvariant()) >= 0;
        }

        internal static string NewId()
        {
            return Guid.NewGuid().ToString("N");
        }

        internal string PictureFolder(string id)
        {
            return System.IO.Path.Combine(m_picturesRoot, id);
        }

        /// <summary>
        /// A path as the library file keeps it: relative to the library folder when inside it.
        /// </summary>
        internal string RelativePath(string fullPath)
        {
            string root = System.IO.Path.GetFullPath(Path).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase) ? fullPath.Substring(root.Length) : fullPath;
        }

        internal IList<NGPicture> AllPictures()
        {
            lock (m_sync)
            {
                return m_pictures.ToList();
            }
        }

        internal NGPicture FindPicture(string id)
        {
            lock (m_sync)
            {
                NGPicture picture;
                return m_pictureIndex.TryGetValue(id, out picture) ? picture : null;
            }
        }

        internal void AddList(PictureListBase list)
        {
            lock (m_lists)
            {
                m_lists.RemoveAll(reference => !reference.IsAlive);
                m_lists.Add(new WeakReference(list));
            }
        }

        /// <summary>
        /// Lets every list of the library follow a change.
        /// </summary>
        internal void RefreshLists()
        {
            List<PictureListBase> lists;
            lock (m_lists)
            {
                lists = m_lists.Select(reference => reference.Target as PictureListBase).Where(list => list != null).ToList();
            }
            foreach (PictureListBase list in lists)
            {
                list.Refresh();
            }
        }

        /// <summary>
        /// Writes library.json; a failure is reported as a LibraryWriteFailure notification.
        /// </summary>
        internal void Save()
        {
            if (!m_persistent)
            {
                return;
            }
            try
            {
                lock (m_sync)
                {
                    m_file.Albums = m_albumList.OfType<NGAlbum>().Select(album => album.m_record).ToList();
                    m_file.Pictures = m_pictures.Select(picture => picture.m_record).ToList();
                    LibraryFile.Write(LibraryFile.PathIn(Path), m_file);
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                NGLoader.Notify(NGNotificationTypeId.LibraryWriteFailure, NGNotificationDataKey.Count, "1");
            }
        }

        /// <summary>
        /// Adds a picture for the file: a library copies the file into the picture's folder, a
        /// library made by ForFolder uses it where it is. The picture is then processed; a file the
        /// engine cannot read leaves nothing behind and throws an IOException.
        /// </summary>
        internal NGPicture AddPicture(string file, DateTime importDate)
        {
            string id = NewId();
            string fileName = System.IO.Path.GetFileName(file);
            PictureRecord record = new PictureRecord
            {
                Id = id,
                Name = System.IO.Path.GetFileNameWithoutExtension(file),
                OriginalName = fileName,
                Caption = string.Empty,
                File = m_persistent ? System.IO.Path.Combine(PicturesFolder, id, fileName) : System.IO.Path.GetFullPath(file),
                CaptureDate = File.GetLastWriteTime(file),
                ImportDate = importDate,
                Camera = new CameraRecord(),
                Animation = new List<AnimationFrameRecord>()
            };
            Directory.CreateDirectory(PictureFolder(id));
            if (m_persistent)
            {
                File.Copy(file, System.IO.Path.Combine(Path, record.File));
            }
            NGPicture picture = new NGPicture(this, record);
            Process(picture);
            if (!record.Processed)
            {
                Directory.Delete(PictureFolder(id), true);
                throw new IOException("The engine cannot read " + file);
            }
            lock (m_sync)
            {
                m_pictures.Add(picture);
                m_pictureIndex[id] = picture;
            }
            return picture;
        }

        /// <summary>
        /// Reads what the picture's file says about it (a new picture's view starts at the file's
        /// orientation) and draws its preview and thumbnail; the picture counts as processed when
        /// both could be drawn.
        /// </summary>
        internal void Process(NGPicture picture)
        {
            PictureRecord record = picture.m_record;
            DateTime? captured = ImageIO.ReadMetadata(picture.Path, record.Camera);
            if (captured.HasValue)
            {
                record.CaptureDate = captured.Value;
            }
            if (record.ViewParameters == null)
            {
                NGViewParameters view = new NGViewParameters();
                view.orientation = record.Camera.Orientation;
                record.ViewParameters = ViewParameterValues.From(view);
            }
            Directory.CreateDirectory(picture.Folder);
            record.Processed = ImageIO.WriteView(picture.Path, new NGViewParameters(), picture.EDOFPreview, PreviewSize)
                && ImageIO.WriteView(picture.Path, picture.ViewParameters, picture.ThumbName, NGPicture.ThumbnailSize);
        }

        /// <summary>
        /// Takes the picture out of the library and its albums and deletes its folder.
        /// </summary>
        internal bool RemovePicture(NGPicture picture)
        {
            lock (m_sync)
            {
                if (!m_pictures.Remove(picture))
                {
                    return false;
                }
                m_pictureIndex.Remove(picture.Id);
                foreach (NGAlbum album in m_albumList.OfType<NGAlbum>())
                {
                    album.m_record.PictureIds.Remove(picture.Id);
                }
            }
            try
            {
                Directory.Delete(picture.Folder, true);
            }
            catch (IOException)
            {
            }
            Save();
            RefreshLists();
            return true;
        }

        /// <summary>
        /// A copy of the picture with its own folder (holding copies of the original's files).
        /// </summary>
        internal NGPicture DuplicatePicture(NGPicture original)
        {
            PictureRecord record;
            lock (m_sync)
            {
                record = LibraryFile.Clone(original.m_record);
            }
            record.Id = NewId();
            record.DuplicateOf = original.Id;
            string folder = PictureFolder(record.Id);
            Directory.CreateDirectory(folder);
            if (Directory.Exists(original.Folder))
            {
                foreach (string file in Directory.GetFiles(original.Folder))
                {
                    File.Copy(file, System.IO.Path.Combine(folder, System.IO.Path.GetFileName(file)));
                }
            }
            if (m_persistent)
            {
                record.File = System.IO.Path.Combine(PicturesFolder, record.Id, System.IO.Path.GetFileName(record.File));
            }
            if (record.DepthMapFile != null)
            {
                record.DepthMapFile = RelativePath(System.IO.Path.Combine(folder, System.IO.Path.GetFileName(record.DepthMapFile)));
            }
            NGPicture copy = new NGPicture(this, record);
            lock (m_sync)
            {
                m_pictures.Add(copy);
                m_pictureIndex[record.Id] = copy;
            }
            Save();
            RefreshLists();
            return copy;
        }

        bool AlbumNameInUse(string name)
        {
            return m_albumList.Any(album => string.Equals(album.Name, name, StringComparison.CurrentCultureIgnoreCase));
        }

        public virtual IEnumerator<IAlbum> GetAlbumsEnumerator()
        {
            return m_albumList.GetEnumerator();
        }

        public virtual bool ContainsAlbum(IAlbum item)
        {
            return m_albumList.Contains(item);
        }

        public virtual void AddAlbum(IAlbum item)
        {
            InsertAlbum(-1, item);
        }

        /// <summary>
        /// Takes back an album of this library (one removed before); -1 appends.
        /// </summary>
        public virtual void InsertAlbum(int index, IAlbum item)
        {
            NGAlbum album = item as NGAlbum;
            if (album == null || album.m_library != this || m_albumList.Contains(album))
            {
                return;
            }
            m_albumList.Insert(index, album);
            Save();
        }

        /// <summary>
        /// The new album's name is the one given, made unique as GetUniqueAlbumName does.
        /// </summary>
        public virtual IAlbum CreateAlbum(string name)
        {
            AlbumRecord record = new AlbumRecord
            {
                Id = NewId(),
                Name = GetUniqueAlbumName(name),
                CreationDate = DateTime.Now,
                SortOrder = NGPictureListSortOrder.Manual,
                PictureIds = new List<string>()
            };
            NGAlbum album = new NGAlbum(this, record);
            m_albumList.Add(album);
            Save();
            return album;
        }

        /// <summary>
        /// Takes the album out of the library; its pictures stay.
        /// </summary>
        public virtual bool RemoveAlbum(IAlbum item)
        {
            bool removed = m_albumList.Remove(item);
            if (removed)
            {
                Save();
            }
            return removed;
        }

        /// <summary>
        /// The library's list for the filter; the same list on every call.
        /// </summary>
        public virtual IPictureList GetSpecialAlbum(NGPictureListFilter filter)
        {
            lock (m_specialAlbums)
            {
                NGFilteredPictureList list;
                if (!m_specialAlbums.TryGetValue(filter, out list))
                {
                    list = new NGFilteredPictureList(this, null, filter, null);
                    m_specialAlbums[filter] = list;
                }
                return list;
            }
        }

        /// <summary>
        /// The name itself when no album has it (in any case), else name-copy, then name-copy2,
        /// name-copy3 ...
        /// </summary>
        public virtual string GetUniqueAlbumName(string suggestedName)
        {
            string name = suggestedName ?? string.Empty;
            if (!AlbumNameInUse(name))
            {
                return name;
            }
            string copy = name + "-copy";
            for (int number = 2; AlbumNameInUse(copy); number++)
            {
                copy = name + "-copy" + number;
            }
            return copy;
        }

        /// <summary>
        /// Drops pictures whose file is gone and album entries of pictures that are gone, and
        /// deletes picture folders no picture owns (left by an import that did not finish).
        /// </summary>
        public virtual void PerformConsistencyCheck()
        {
            if (!m_persistent)
            {
                return;
            }
            lock (m_sync)
            {
                foreach (NGPicture torn in m_pictures.Where(picture => !File.Exists(picture.Path)).ToList())
                {
                    m_pictures.Remove(torn);
                    m_pictureIndex.Remove(torn.Id);
                }
                foreach (NGAlbum album in m_albumList.OfType<NGAlbum>())
                {
                    album.m_record.PictureIds.RemoveAll(id => !m_pictureIndex.ContainsKey(id));
                }
                if (Directory.Exists(m_picturesRoot))
                {
                    foreach (string folder in Directory.GetDirectories(m_picturesRoot))
                    {
                        if (!m_pictureIndex.ContainsKey(System.IO.Path.GetFileName(folder)))
                        {
                            Directory.Delete(folder, true);
                        }
                    }
                }
            }
            Save();
            RefreshLists();
        }
    }

    /// <summary>
    /// The library the library manager opens and creates.
    /// </summary>
    public class NGLibrary : NGLibrary2
    {
        internal NGLibrary(string path, LibraryFile file, bool persistent, string picturesRoot)
            : base(path, file, persistent, picturesRoot)
        {
        }

        public override int AlbumCount { get { return Albums.Count; } }

        /// <summary>
        /// A library of the picture files in the folder, shown where they are; nothing is written
        /// to the folder (previews and thumbnails go to the engine's temporary folder).
        /// </summary>
        internal static NGLibrary ForFolder(string folder)
        {
            LibraryFile file = new LibraryFile { Id = NewId() };
            string picturesRoot = System.IO.Path.Combine(NGLoader.TempPath, file.Id);
            NGLibrary library = new NGLibrary(folder, file, false, picturesRoot);
            DateTime now = DateTime.Now;
            foreach (string path in Directory.GetFiles(folder).Where(IsPictureFile).OrderBy(path => path))
            {
                try
                {
                    library.AddPicture(path, now);
                }
                catch (IOException)
                {
                    // A file the engine cannot read is not shown.
                }
            }
            return library;
        }
    }
}
