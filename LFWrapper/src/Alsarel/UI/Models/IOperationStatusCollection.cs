/*
 * An observable list of operation statuses with a count, enumeration and indexed access. IPicture
 * exposes one of these as its Operations collection.
 */
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using LFWrapper;

namespace Alsarel.UI.Models {
    public interface IOperationStatusCollection : INotifyPropertyChanged {
        int OperationStatusCount { get;  }
        IObservableNativeCollection<IOperationStatus> OperationStatuses { get;  }
        IEnumerator<IOperationStatus> GetOperationStatusesEnumerator();
        IOperationStatus GetItemAt(int index);
    }
}
