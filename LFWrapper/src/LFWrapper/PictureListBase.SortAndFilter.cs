using System;
using System.Collections.Generic;
using System.Linq;
using Alsarel.UI.Models;

namespace LFWrapper
{
    /// <summary>
    /// A list of a library's pictures: Pictures holds the members in the list's sort order and
    /// follows every change of the library (membership, ratings, flags, dates ...).
    /// </summary>
    public abstract partial class PictureListBase
    {
        internal readonly NGLibrary2 m_library;
        readonly ObservableNativeCollection<IPicture> m_sorted = new ObservableNativeCollection<IPicture>();
        bool m_registered;

        protected PictureListBase(NGLibrary2 library, string id, NGPictureListFilter filter, bool showRejectedPictures)
        {
            m_library = library;
            Id = id;
            Filter = filter;
            ShowRejectedPictures = showRejectedPictures;
            m_sorted.m_owner = this;
            RegisterPicturesCollection(m_sorted);
        }

        /// <summary>
        /// The members before sorting.
        /// </summary>
        internal abstract IEnumerable<NGPicture> Members();

        /// <summary>
        /// Brings Pictures up to date with the library; the first call (at the end of a subclass's
        /// constructor) makes the library refresh the list from then on. Pictures that leave or
        /// join the list are reported one by one (album covers follow those); a change of order
        /// alone is one Reset.
        /// </summary>
        internal void Refresh()
        {
            if (!m_registered)
            {
                m_registered = true;
                m_library.AddList(this);
            }
            int count = m_sorted.Count;
            List<IPicture> pictures = Sort(Members(), SortOrder).Cast<IPicture>().ToList();
            EngineThread.Run(() =>
            {
                HashSet<IPicture> kept = new HashSet<IPicture>(pictures);
                foreach (IPicture gone in m_sorted.Where(p => !kept.Contains(p)).ToList())
                {
                    m_sorted.Remove(gone);
                }
                HashSet<IPicture> present = new HashSet<IPicture>(m_sorted);
                for (int i = 0; i < pictures.Count; i++)
                {
                    if (!present.Contains(pictures[i]))
                    {
                        m_sorted.Insert(i, pictures[i]);
                    }
                }
                m_sorted.Reset(pictures);
            });
            if (count != m_sorted.Count)
            {
                this.Raise("PictureCount");
            }
            this.Raise("StartDate");
            this.Raise("EndDate");
        }

        internal static IEnumerable<NGPicture> Sort(IEnumerable<NGPicture> pictures, NGPictureListSortOrder sortOrder)
        {
            switch (sortOrder)
            {
                case NGPictureListSortOrder.CaptureDateAscending:
                    return pictures.OrderBy(p => p.m_record.CaptureDate);
                case NGPictureListSortOrder.CaptureDateDescending:
                case NGPictureListSortOrder.DateDescending:
                    return pictures.OrderByDescending(p => p.m_record.CaptureDate);
                case NGPictureListSortOrder.RatingAscending:
                    return pictures.OrderBy(p => p.m_record.Rating);
                case NGPictureListSortOrder.RatingDescending:
                    return pictures.OrderByDescending(p => p.m_record.Rating);
                case NGPictureListSortOrder.ImportDateDescending:
                case NGPictureListSortOrder.ByCreationDateDescending:
                    return pictures.OrderByDescending(p => p.m_record.ImportDate);
                case NGPictureListSortOrder.ByCreationDateAcending:
                    return pictures.OrderBy(p => p.m_record.ImportDate);
                case NGPictureListSortOrder.ByTitleAcending:
                    return pictures.OrderBy(p => p.m_record.Name, StringComparer.CurrentCultureIgnoreCase);
                case NGPictureListSortOrder.ByTitleDescending:
                    return pictures.OrderByDescending(p => p.m_record.Name, StringComparer.CurrentCultureIgnoreCase);
                default:
                    return pictures;
            }
        }

        internal DateTime FirstCaptureDate()
        {
            return Members().Select(p => p.m_record.CaptureDate).DefaultIfEmpty().Min();
        }

        internal DateTime LastCaptureDate()
        {
            return Members().Select(p => p.m_record.CaptureDate).DefaultIfEmpty().Max();
        }

        public virtual IEnumerator<IPicture> GetPicturesEnumerator()
        {
            return new PictureEnumerator(m_sorted.ToList());
        }

        public virtual IPicture GetPicture(int index)
        {
            return m_sorted[index];
        }

        public virtual bool ContainsPicture(IPicture item)
        {
            return m_sorted.Contains(item);
        }

        /// <summary>
        /// A list made by a filter takes no picture out; an album does (NGAlbum).
        /// </summary>
        public virtual bool RemovePicture(IPicture item)
        {
            return false;
        }

        /// <summary>
        /// A new list of this list's pictures that pass the filter, in this list's order.
        /// </summary>
        public virtual IPictureList FilterBy(NGPictureListFilter filter)
        {
            return new NGFilteredPictureList(m_library, this, filter, null);
        }

        /// <summary>
        /// This list's pictures whose file is not already in the destination library (compared by
        /// SHA-1); null without a destination.
        /// </summary>
        public virtual IPictureList FilterByPictureSha1(ILibrary destinationLibrary)
        {
            NGLibrary2 destination = destinationLibrary as NGLibrary2;
            if (destination == null)
            {
                return null;
            }
            NGFilteredPictureList list = new NGFilteredPictureList(m_library, this, NGPictureListFilter.All, p => !destination.AllPictures().Any(d => string.Equals(d.Sha1, p.Sha1, StringComparison.OrdinalIgnoreCase)));
            destination.AddList(list);
            return list;
        }
    }

    /// <summary>
    /// The pictures of a library, or of another list, that a filter lets through: the special
    /// lists of a library (NGLibrary2.GetSpecialAlbum) and the lists FilterBy makes.
    /// </summary>
    public class NGFilteredPictureList : PictureListBase
    {
        readonly PictureListBase m_source;
        readonly Func<NGPicture, bool> m_test;

        internal NGFilteredPictureList(NGLibrary2 library, PictureListBase source, NGPictureListFilter filter, Func<NGPicture, bool> test)
            : base(library, filter.ToString(), filter, filter != NGPictureListFilter.Approved)
        {
            m_source = source;
            m_test = test;
            base.SortOrder = source == null ? NGPictureListSortOrder.CaptureDateDescending : NGPictureListSortOrder.Manual;
            Refresh();
        }

        public override NGPictureListSortOrder SortOrder
        {
            get { return base.SortOrder; }
            set { base.SortOrder = value; this.Raise("SortOrder"); m_library.RefreshLists(); }
        }

        public override DateTime StartDate { get { return FirstCaptureDate(); } }
        public override DateTime EndDate { get { return LastCaptureDate(); } }
        public override int PictureCount { get { return Pictures.Count; } }

        internal override IEnumerable<NGPicture> Members()
        {
            IEnumerable<NGPicture> pictures = m_source == null ? m_library.AllPictures() : Sort(m_source.Members(), m_source.SortOrder);
            DateTime lastImport = Filter == NGPictureListFilter.LastImported ? m_library.AllPictures().Select(p => p.m_record.ImportDate).DefaultIfEmpty().Max() : DateTime.MinValue;
            pictures = pictures.Where(p => Passes(p, Filter, lastImport) && (m_test == null || m_test(p))).ToList();
            if (Filter == NGPictureListFilter.NGPictureListFilterOriginalsFirst)
            {
                pictures = pictures.OrderBy(p => p.m_record.DuplicateOf != null).ToList();
            }
            return pictures;
        }

        /// <summary>
        /// What each filter lets through; LastImported means the pictures of the latest import.
        /// </summary>
        static bool Passes(NGPicture picture, NGPictureListFilter filter, DateTime lastImport)
        {
            PictureRecord record = picture.m_record;
            switch (filter)
            {
                case NGPictureListFilter.PerspectiveShiftExists: return record.HasPerspectiveStack;
                case NGPictureListFilter.LastImported: return record.ImportDate == lastImport;
                case NGPictureListFilter.Flagged: return record.Flagged;
                case NGPictureListFilter.Rejected: return record.Rating == -1;
                case NGPictureListFilter.Approved: return record.Rating != -1;
                case NGPictureListFilter.LastWeek: return record.CaptureDate >= DateTime.Now.AddDays(-7);
                case NGPictureListFilter.LastMonth: return record.CaptureDate >= DateTime.Now.AddMonths(-1);
                case NGPictureListFilter.Unprocessed: return !record.Processed;
                default: return true;
            }
        }
    }
}
