/*
 * Moves an index over a list held by reference; GetPicturesEnumerator passes it a copy of
 * Pictures, so later changes to the list don't reach it.
 */
using System;
using System.Collections.Generic;
using Alsarel.UI.Models;

namespace LFWrapper
{
    /// <summary>
    /// Walks the pictures a list held when the enumerator was made.
    /// </summary>
    public partial class PictureEnumerator
    {
        readonly IList<IPicture> m_items;
        int m_index = -1;

        internal PictureEnumerator(IList<IPicture> items)
        {
            m_items = items;
        }

        /// <summary>
        /// Gives null before the first MoveNext and once past the end, instead of throwing.
        /// </summary>
        public virtual IPicture Current { get { return m_index >= 0 && m_index < m_items.Count ? m_items[m_index] : null; } }

        public virtual bool MoveNext()
        {
            return ++m_index < m_items.Count;
        }

        public virtual void Reset()
        {
            m_index = -1;
        }
    }
}
