using System;
using System.Collections.Generic;
using Alsarel.UI.Models;

namespace LFWrapper
{
    public abstract partial class NGOperationStatus
    {
        public virtual string GetDescriptionData(NGOperationDataKey key) { throw new NotImplementedException(); }
        public virtual void Cancel() { throw new NotImplementedException(); }
        public virtual void Pause() { throw new NotImplementedException(); }
        public virtual void Resume() { throw new NotImplementedException(); }
    }
}
