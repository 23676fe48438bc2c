using System;
using Alsarel.UI.Models;

namespace LFWrapper
{
    public partial class PictureEnumerator
    {
        public virtual IPicture Current { get { throw new NotImplementedException(); } }
        public virtual bool MoveNext() { throw new NotImplementedException(); }
        public virtual void Reset() { throw new NotImplementedException(); }
    }
}
