using System;
using System.Collections.Generic;
using System.Linq;
using Alsarel.UI.Models;

namespace LFWrapper
{
    /// <summary>
    /// An album of a library: its pictures in the order the user gave them (its manual order), its
    /// name and other settings, kept in the library file.
    /// </summary>
    public partial class NGAlbum
    {
        internal readonly AlbumRecord m_record;

        internal NGAlbum(NGLibrary2 library, AlbumRecord record)
            : base(library, record.Id, NGPictureListFilter.All, true)
        {
            m_record = record;
            m_isVisible = record.Visible;
            base.SortOrder = record.SortOrder;
            Refresh();
        }

        void Changed(string propertyName)
        {
            m_library.Save();
            this.Raise(propertyName);
        }

        public virtual string UserId { get { return m_record.UserId; } set { m_record.UserId = value; Changed("UserId"); } }
        public virtual string Name { get { return m_record.Name; } set { m_record.Name = value; Changed("Name"); } }
        public virtual string Description { get { return m_record.Description; } set { m_record.Description = value; Changed("Description"); } }
        public virtual DateTime CreationDate { get { return m_record.CreationDate; } }
        /// <summary>
        /// Albums of a library are local; web albums are the server library's.
        /// </summary>
        public virtual bool IsPublic { get { return false; } }
        public virtual bool IsFlagged { get { return m_record.Flagged; } set { m_record.Flagged = value; Changed("IsFlagged"); } }

        public override NGPictureListSortOrder SortOrder
        {
            get { return base.SortOrder; }
            set
            {
                base.SortOrder = value;
                m_record.SortOrder = value;
                Changed("SortOrder");
                m_library.RefreshLists();
            }
        }

        public override DateTime StartDate { get { return FirstCaptureDate(); } }
        public override DateTime EndDate { get { return LastCaptureDate(); } }
        public override int PictureCount { get { return Pictures.Count; } }

        internal override IEnumerable<NGPicture> Members()
        {
            return m_record.PictureIds.Select(id => m_library.FindPicture(id)).Where(p => p != null).ToList();
        }

        /// <summary>
        /// An index of -1 appends, as AddPicture and AddPictures rely on.
        /// </summary>
        public virtual void InsertPicture(int index, IPicture item)
        {
            InsertPictures(index, new[] { item });
        }

        public virtual void MovePicture(IPicture item, int index)
        {
            MovePictures(new[] { item }, index);
        }

        /// <summary>
        /// The copy is placed right after the picture.
        /// </summary>
        public virtual IPicture DuplicatePicture(IPicture item)
        {
            NGPicture copy = m_library.DuplicatePicture((NGPicture)item);
            int at = m_record.PictureIds.IndexOf(item.Id);
            lock (m_library.m_sync)
            {
                m_record.PictureIds.Insert(at < 0 ? m_record.PictureIds.Count : at + 1, copy.Id);
            }
            Stored();
            return copy;
        }

        /// <summary>
        /// Moves the pictures, in the order given, to stand at index of the list shown with them
        /// taken out (to the end for an index past the last).
        /// </summary>
        public virtual void MovePictures(IList<IPicture> pictures, int index)
        {
            HashSet<string> moving = new HashSet<string>(pictures.Select(p => p.Id));
            string anchor = Pictures.Select(p => p.Id).Where(id => !moving.Contains(id)).Skip(Math.Max(index, 0)).FirstOrDefault();
            lock (m_library.m_sync)
            {
                List<string> ids = pictures.Select(p => p.Id).Where(m_record.PictureIds.Contains).Distinct().ToList();
                m_record.PictureIds.RemoveAll(moving.Contains);
                int at = anchor == null ? m_record.PictureIds.Count : m_record.PictureIds.IndexOf(anchor);
                m_record.PictureIds.InsertRange(at, ids);
            }
            Stored();
        }

        /// <summary>
        /// Adds the library's pictures that are not in the album yet before the picture now shown
        /// at index (-1 appends).
        /// </summary>
        public virtual void InsertPictures(int index, IList<IPicture> pictures)
        {
            string anchor = index < 0 ? null : Pictures.Skip(index).Select(p => p.Id).FirstOrDefault();
            lock (m_library.m_sync)
            {
                List<string> ids = pictures.OfType<NGPicture>()
                    .Where(p => p.m_library == m_library && !m_record.PictureIds.Contains(p.Id))
                    .Select(p => p.Id).Distinct().ToList();
                int at = anchor == null ? m_record.PictureIds.Count : m_record.PictureIds.IndexOf(anchor);
                m_record.PictureIds.InsertRange(at, ids);
            }
            Stored();
        }

        public virtual ILibrary GetLibrary()
        {
            return m_library;
        }

        /// <summary>
        /// Takes the picture out of the album; it stays in the library.
        /// </summary>
        public override bool RemovePicture(IPicture item)
        {
            bool removed;
            lock (m_library.m_sync)
            {
                removed = m_record.PictureIds.Remove(item.Id);
            }
            Stored();
            return removed;
        }

        public virtual void RemovePictures(IList<IPicture> pictures)
        {
            HashSet<string> ids = new HashSet<string>(pictures.Select(p => p.Id));
            lock (m_library.m_sync)
            {
                m_record.PictureIds.RemoveAll(ids.Contains);
            }
            Stored();
        }

        void Stored()
        {
            m_library.Save();
            m_library.RefreshLists();
        }
    }
}
