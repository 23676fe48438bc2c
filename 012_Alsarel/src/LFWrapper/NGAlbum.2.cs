using System;
using System.Collections.Generic;
using Alsarel.UI.Models;

namespace LFWrapper
{
    public partial class NGAlbum
    {
        public virtual string UserId { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public virtual string Name { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public virtual string Description { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public virtual DateTime CreationDate { get { throw new NotImplementedException(); } }
        public virtual bool IsPublic { get { throw new NotImplementedException(); } }
        public virtual bool IsFlagged { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        /// <summary>
        /// An index of -1 appends, as AddPicture and AddPictures rely on.
        /// </summary>
        public virtual void InsertPicture(int index, IPicture item) { throw new NotImplementedException(); }
        public virtual void MovePicture(IPicture item, int index) { throw new NotImplementedException(); }
        public virtual IPicture DuplicatePicture(IPicture item) { throw new NotImplementedException(); }
        public virtual void MovePictures(IList<IPicture> pictures, int index) { throw new NotImplementedException(); }
        public virtual void InsertPictures(int index, IList<IPicture> pictures) { throw new NotImplementedException(); }
        public virtual ILibrary GetLibrary() { throw new NotImplementedException(); }
        public virtual void RemovePictures(IList<IPicture> pictures) { throw new NotImplementedException(); }
    }
}
