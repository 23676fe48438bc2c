/*
 * An album is a PictureListBase with a visibility flag that raises change notification, plus two
 * add calls that forward to InsertPicture and InsertPictures with an index of -1.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Alsarel.UI.Models;

namespace LFWrapper
{
    public partial class NGAlbum : PictureListBase, IAlbum
    {
        private bool m_isVisible;
        public virtual bool IsVisible
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_isVisible;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_isVisible = value;
                // Raised after the store, so handlers read the new value; it fires even when the
                // value did not change.
                base.NotifyPropertyChanged("IsVisible");
            }
        }
        public virtual void AddPicture(IPicture item)
        {
            this.InsertPicture(-1, item);
        }
        public virtual void AddPictures(IList<IPicture> pictures)
        {
            this.InsertPictures(-1, pictures);
        }
    }
}
