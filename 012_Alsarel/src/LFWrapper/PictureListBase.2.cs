using System;
using System.Collections.Generic;
using Alsarel.UI.Models;

namespace LFWrapper
{
    public abstract partial class PictureListBase
    {
        public virtual IEnumerator<IPicture> GetPicturesEnumerator() { throw new NotImplementedException(); }
        public virtual IPicture GetPicture(int index) { throw new NotImplementedException(); }
        public virtual bool ContainsPicture(IPicture item) { throw new NotImplementedException(); }
        public virtual bool RemovePicture(IPicture item) { throw new NotImplementedException(); }
        public virtual IPictureList FilterBy(NGPictureListFilter filter) { throw new NotImplementedException(); }
        public virtual IPictureList FilterByPictureSha1(ILibrary destinationLibrary) { throw new NotImplementedException(); }
    }
}
