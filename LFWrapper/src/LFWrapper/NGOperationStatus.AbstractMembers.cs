using System;
using System.Collections.Generic;
using Alsarel.UI.Models;

namespace LFWrapper
{
    /// <summary>
    /// The engine's operations derive from OperationStatusBase (see NGOperation); a status built on
    /// this class supplies these itself.
    /// </summary>
    public abstract partial class NGOperationStatus
    {
        public abstract string GetDescriptionData(NGOperationDataKey key);
        public abstract void Cancel();
        public abstract void Pause();
        public abstract void Resume();
    }
}
